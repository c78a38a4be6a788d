/*
 * Pairs a stroke text and a fill text so one lyric line is set and faded as a single unit.
 */
using UnityEngine;
using DG.Tweening;
using TMPro;
using System.Runtime.CompilerServices;

public class LyricTextField : MonoBehaviour
{
    public TMP_Text TextStroke;
    public TMP_Text TextFill;

    public string Text
    {
        // The getter reads only the fill layer. The setter writes both layers, so the two stay
        // identical.
        get { return TextFill.text; }
        set
        {
            TextStroke.text = value;
            TextFill.text = value;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetAlpha(float alpha)
    {
        // Applies the same alpha to both layers so the outline and the fill fade together.
        TextStroke.color = TextStroke.color.WithAlpha(alpha);
        TextFill.color = TextFill.color.WithAlpha(alpha);
    }
}
