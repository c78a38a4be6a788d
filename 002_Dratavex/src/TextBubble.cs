/*
 * Phone message bubble showing plain text in its own colour, reporting itself as not sent by the
 * character and not able to be preceded by dot dot dot.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class TextBubble : PhoneBubble
{
    [Header("References")]
    [SerializeField] public TextMeshProUGUI text;
    
    public float textHeight;
    public float textWidth;

    public override void InitializeBubble(string content)
    {
        text.text = content;
    }

    public void UpdateBubble()
    {
        // Forces a mesh update first so preferredWidth and preferredHeight reflect the new text
        // before the rect is resized to fit it.
        text.ForceMeshUpdate();
        text.rectTransform.sizeDelta = new Vector2(text.preferredWidth, text.preferredHeight);
    }

    public override float GetHeight()
    {
        return text.preferredHeight+20;
    }

    public override bool IsSentByCharacter
    {
        get {return false;}
    }

    public override bool CanBePrecededByDotDotDot {
        get{return false;}
    }

    public override void SetColor(Color bubbleColor, Color textColor)
    {
        base.SetColor(bubbleColor, textColor);
        text.color = textColor;
    }
}
