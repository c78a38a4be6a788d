using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows a photo once it is collected, along with a badge when the photo has not yet been viewed.
/// </summary>
public class Thumbnail : MonoBehaviour
{
    public GameObject Notification;
    public Image image;
    public CollectablePhoto photo;

    private bool unseen = false;
    private bool collected = false;

    /// <summary>
    ///     this one looks at the 'unseen' bool, which tells us whether or not it has been seen
    ///     If set false, it is automatically removed from the list of unviewed
    /// </summary>
    public bool Unseen {
        get {
            return unseen;
        }
        set {
            // An ID leaves the unviewed list only on a change from true to false.
            if (unseen && !value) {
                Mgr_Collectables.Instance.UnviewedPhotos.Remove(photo.ID);
            }

            Notification.SetActive(value);
            unseen = value;
        }
    }

    public bool Collected {
        get {
            return collected;
        }
        set {
            // Setting false leaves the sprite as it was.
            if (value) {
                //Set image if unlocked!
                image.sprite = photo.Photo;
                image.color = Color.white;
            }

            collected = value;
        }
    }
    
}
