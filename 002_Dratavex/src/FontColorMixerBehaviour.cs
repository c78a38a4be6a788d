/*
 * Blends the colour of a TextMeshPro text between each clip's GoToColor and the text's starting
 * colour, weighted by the clip weights. The text is taken from the inputs rather than a track
 * binding, and its starting colour is read once.
 */
using UnityEngine;
using UnityEngine.Playables;
using TMPro;
using UnityEngine.Rendering;

public class FontColorMixerBehaviour : PlayableBehaviour
{
    /// <summary>
    /// Captured from the text on the first frame, so the colour left after weights returns to it.
    /// </summary>
    private Color startColor;
    private bool m_FirstFrameHappened;
    private TextMeshProUGUI textReference;

    public override void ProcessFrame(Playable playable, FrameData info, object playerData)
    {
        int inputCount = playable.GetInputCount();
        Color finalMixedColor = Color.clear;
        float totalWeight = 0f;
        float greatestWeight = 0f;
        int contributingInputs = 0;

        for (int i = 0; i < inputCount; i++)
        {
            float inputWeight = playable.GetInputWeight(i);
            ScriptPlayable<FontColorBehaviour> inputPlayable = (ScriptPlayable<FontColorBehaviour>)playable.GetInput(i);
            FontColorBehaviour input = inputPlayable.GetBehaviour ();

            // Taken from the first input whose TextTarget is set and then kept.
            if (textReference == null)
            {
                textReference = input.TextTarget;
            }

            // Read once, on the first processed input, before any colour is written to the text.
            if (!m_FirstFrameHappened)
            {
                startColor = textReference.color;
                m_FirstFrameHappened = true;
            }
            
            finalMixedColor += input.GoToColor * inputWeight;
            totalWeight += inputWeight;
            
            if (inputWeight > greatestWeight)
            {
                greatestWeight = inputWeight;
            }
            
            if (!Mathf.Approximately (inputWeight, 0f))
            {
                contributingInputs++;
            }

            if (input.OnlyAffectOpacity)
            {
                // Keeps the mixed alpha but replaces the mixed red, green and blue with the
                // starting colour's.
                finalMixedColor = new Color(startColor.r, startColor.g, startColor.b, finalMixedColor.a);
            }

            // Remaining weight goes to the starting colour: with one clip of white at weight 0.25
            // and a black start, the text becomes white × 0.25 + black × 0.75.
            textReference.color = finalMixedColor + startColor * (1f - totalWeight);
        }
    }
}
