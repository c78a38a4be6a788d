/*
 * Static UpdateText is the entry the debug text mixer calls; in Start the component destroys its
 * GameObject when Mgr_Build reports a build that is not a debug build.
 */
using UnityEngine;
using TMPro;
using UnityEngine.Timeline;
using UnityEngine.Playables;

[ExecuteInEditMode]
public class DebugTextVisualiser : MonoBehaviour
{
    public static void UpdateText(string msg)
    {
    }

    void Start()
    {
        if (!Mgr_Build.Instance.IsDebugBuild) 
        {
            Debug.LogError("NOT A DEB BUILD");
            Destroy(this.gameObject);
            return;
        }
    }
}
