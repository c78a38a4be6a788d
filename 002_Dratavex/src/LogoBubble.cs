/*
 * Phone message bubble that shows three images, each picked from its own design element list using
 * the one index parsed from the message content.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class LogoBubble : PhoneBubble
{
    [Header("References")]
    [SerializeField] public Image image1;
    [SerializeField] public Image image2;
    [SerializeField] public Image image3;
    [SerializeField] public DesignElementData data1;
    [SerializeField] public DesignElementData data2;
    [SerializeField] public DesignElementData data3;

    public override void InitializeBubble(string content)
    {
        // content must be an integer string that is a valid index in all three lists, or the parse
        // or lookup throws.
        image1.sprite = data1.LoadElement(int.Parse(content));
        image2.sprite = data2.LoadElement(int.Parse(content));
        image3.sprite = data3.LoadElement(int.Parse(content));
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
