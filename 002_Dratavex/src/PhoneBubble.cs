using UnityEngine;

/// <summary>
/// Per-message data that the phone saves and reads back.
/// </summary>
public class PhoneBubble : MonoBehaviour
{
    public string xTag;
    public float PreviousYPos;
    public string Speaker;
}
