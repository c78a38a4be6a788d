using Ink.Runtime;
using TMPro;
using UnityEngine;
using Dratavex;

/// <summary>
/// Holds no logic; appears only as a marker component on message containers.
/// </summary>
public class Scr_MsgContainer : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
