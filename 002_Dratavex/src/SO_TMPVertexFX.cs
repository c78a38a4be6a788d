/*
 * Asset of parameters for a TextMeshPro vertex effect: a name and tag, min–max ranges held as
 * Vector2 pairs, two multipliers and an updateSpeed value.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Data", menuName = "FX/TMPro Vertex FX", order = 1)]
public class SO_TMPVertexFX : ScriptableObject
{
    public string fxName = "New MyScriptableObject";

    public string fxTag = "<>";

    public Vector2 angleRange;
    public Vector2 speedRange;
    public Vector2 jitterXRange;
    public Vector2 jitterYRange;
    public Vector2 rotationZRange;

    public float rotationMultiplier = 1;
    public float translationMultiplier = 1;

    public float updateSpeed = 0.05f;
}
