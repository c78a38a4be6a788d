/*
 * Phone message bubble whose content is a Resources path to a sprite, shown at a fixed height.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class MediaBubble : PhoneBubble
{
    [Header("References")]
    [SerializeField] public Image image;

    public override void InitializeBubble(string content)
    {
        image.sprite = Resources.Load<Sprite>(content);
    }

    public override float GetHeight()
    {
        return 190f;
    }

    public override bool IsSentByCharacter
    {
        get {return true;}
    }
}
