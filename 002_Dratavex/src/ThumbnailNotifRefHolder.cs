using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds a reference to a notification object for other code.
/// </summary>
public class ThumbnailNotifRefHolder : MonoBehaviour
{
    public GameObject Notification;
}
