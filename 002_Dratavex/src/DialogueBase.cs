/*
 * Abstract base for subtitle displays. Subclasses implement DisplaySubtitles.
 */
using UnityEngine;
using TMPro;

public abstract class DialogueBase : MonoBehaviour {
    protected string ongoingSpeakerName = "";
    public abstract void DisplaySubtitles(string speakerName, string dialogue, bool instant = false);  

    protected Vector2 GetTextfieldSize(TextMeshProUGUI field) {
        // The mesh is rebuilt first so the measured size matches the current text.
        field.ForceMeshUpdate();
        return field.GetRenderedValues();
    }

    public const float departureSecs = .25f;
}
