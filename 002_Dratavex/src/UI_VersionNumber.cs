/*
 * On Start, writes the build version from the scene's Mgr_Build into this object's Text, doing
 * nothing if either is missing.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_VersionNumber : MonoBehaviour
{
    void Start()
    {
        var buildMngr = GameObject.FindObjectOfType<Mgr_Build>();

        if(buildMngr)
        {
            var text = GetComponent<Text>();   

            if(text)
            {
                text.text = buildMngr.BuildVersion();
            }
        }
    }
}
