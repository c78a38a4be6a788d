/*
 * Clip data for the debug text track: the message to show.
 */
using UnityEngine;
using UnityEngine.Playables;

[System.Serializable]
public class DebugTextBehaviour : ClipAwareBehaviour
{
    public string message;
}
