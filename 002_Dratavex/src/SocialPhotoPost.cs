/*
 * Holds references to a post's name text, photo and avatar image, with no behaviour.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class SocialPhotoPost : MonoBehaviour
{
    public TextMeshProUGUI nameField;
    public RawImage photoField;
    public Image AvatarContainer;

}
