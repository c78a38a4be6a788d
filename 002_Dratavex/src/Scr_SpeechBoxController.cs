using UnityEngine;

/// <summary>
/// Marks a speech box and holds the screen quadrant that SpeechQuadrantSystem last placed it in.
/// </summary>
public class Scr_SpeechBoxController : MonoBehaviour
{
    public SpeechQuadrantSystem.Quad Quadrant;
}
