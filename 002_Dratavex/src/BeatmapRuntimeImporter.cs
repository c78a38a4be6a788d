/*
 * Parses beatmap markup typed into an input field. On success it hides this object and starts
 * Performance with the re-serialized markup. The field text is replaced with a status message
 * either way.
 */
using UnityEngine;
using TMPro;

public class BeatmapRuntimeImporter : MonoBehaviour
{
    public Performance Performance;
    public TMP_InputField InputField;

    public void OnPlay()
    {
        var beatmap = BeatmapMarkup.Parse(InputField.text);
        string result = "";
        if (beatmap == null)
        {
            result = "<color=red>Error parsing beatmap, see console.</color>";
        }
        else
        {
            result = $"<color=green>Parsed {beatmap.Beats.Count} beats</color>";
            // Performance receives the markup produced by AsMarkup, not the raw text typed into
            // the field.
            var markup = beatmap.AsMarkup();
            result += "\n\n" + markup;
            gameObject.SetActive(false);
            Performance.LoadMarkupAndStart(markup);
        }
        // After a successful parse, the field shows the beat count followed by the re-serialized
        // markup.
        InputField.text = result;
    }
}
