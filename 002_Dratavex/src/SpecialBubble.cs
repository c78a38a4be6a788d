/*
 * Phone message bubble that shows its content as text and sizes itself to the text's preferred
 * height plus a 60 unit margin.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class SpecialBubble : PhoneBubble
{
    [Header("References")]
    [SerializeField] public TextMeshProUGUI text;

    public override void InitializeBubble(string content)
    {
        text.text = content;
    }

    public override float GetHeight()
    {
        return text.preferredHeight+60f;
    }
}
