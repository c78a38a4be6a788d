using System;
using TMPro;
using UnityEngine;

/// <summary>
/// One entry of the pause menu's flashback list: the flashback's name once it is collected, the
/// selected colours, and a badge while the flashback has not been viewed.
/// </summary>
public class FlashbackLabel : MonoBehaviour
{
    public GameObject Notification;
    public TextMeshProUGUI title;
    public RoundRectAuto myRoundRect;

    public Color FillColorNeutral, OutlineColorNeutral;
    public Color FillColorSelected, OutlineColorSelected;

    [NonSerialized] public SO_Flashback SO;

    private bool selected = false;
    private bool unseen = false;
    private bool collected = false;

    public bool Selected {
        get {
            return selected;
        }
        set {
            if (value) {
                myRoundRect.fillColor = FillColorSelected;
                myRoundRect.outlineColor = OutlineColorSelected;
            }
            else {
                myRoundRect.fillColor = FillColorNeutral;
                myRoundRect.outlineColor = OutlineColorNeutral;
            }

            selected = value;
        }
    }

    /// <summary>
    ///     Whether the flashback has not been viewed yet.
    ///     If set false, it is removed from the list of unviewed flashbacks
    /// </summary>
    public bool Unseen {
        get {
            return unseen;
        }
        set {
            // An ID leaves the unviewed list only on a change from true to false. IDs match the
            // flashback's name regardless of case, as in FlashbacksCollectionList.GetFlashback.
            if (unseen && !value) {
                Mgr_Collectables.Instance.UnviewedFlashbacks.RemoveAll(
                    x => String.Equals(x, SO.name, StringComparison.CurrentCultureIgnoreCase));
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
            // Setting false leaves the title as it was.
            if (value) {
                title.text = SO.FlashbackName;
            }

            collected = value;
        }
    }
}
