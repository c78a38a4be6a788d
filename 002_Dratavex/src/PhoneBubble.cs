/*
 * Base behaviour for one phone bubble. It stores its tag, speaker and previous Y position. It
 * reports its height from its RectTransform and tints only its Image, ignoring textColor.
 * Subclasses can override any of these members.
 */
using UnityEngine;
using UnityEngine.UI;

public class PhoneBubble : MonoBehaviour
{
    public string xTag;
    public float PreviousYPos;
    public string Speaker;

    public virtual void InitializeBubble(string content)
    {
    }

    public virtual float GetHeight()
    {
        return GetComponent<RectTransform>().sizeDelta.y;
    }

    public virtual bool IsSentByCharacter
    {
        get {return false;}
    }

    public virtual bool CanBePrecededByDotDotDot {
        get{return true;}
    }

    public virtual void SetColor(Color bubbleColor, Color textColor)
    {
        GetComponent<Image>().color = bubbleColor;
    }
}
