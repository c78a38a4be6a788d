/*
 * Sends messages to the Unity console, as errors when flagged, and optionally to an on-screen text
 * that shows the six most recent lines.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using GalmeTor;

public class AudioLogger : MonoBehaviour
{
    [SerializeField] public TextMeshProUGUI log = null;

    private List<string> _logLines = new List<string>();

    public void Awake()
    {
        // The whole logger object is switched off at startup unless BeatCatcherTweaks.ShowLog is
        // set.
        this.gameObject.SetActive(BeatCatcherTweaks.ShowLog);
    }

    public void Log(object message, bool onScreen = true, bool error = false)
    {
        if( error == false )
        {
            Debug.Log(message);
        }
        else
        {
            Debug.LogError(message);
        }

        if( onScreen == true )
        {
            _logLines.Add(message.ToString());
            log.text = string.Join("\n", _logLines.TakeLast(6));
        }
    }
}
