using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// Script for prefab that makes a single chat bubble.
///
/// Configures user name, avatar, dialogue box etc. and the actual text bubble segments that appear under a single user.
/// </summary>
public class Scr_ForumBubble : MonoBehaviour
{

    public Image avatar;

    public TextMeshProUGUI displayName;
    
    /// <summary>
    /// Scr_ForumBox that sizes this bubble's text to its content.
    /// </summary>
    public Scr_ForumBox textBubble;
}
