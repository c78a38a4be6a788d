/*
 * Describes one gradient band as a serializable class for the inspector and as a plain struct with
 * the same five values. The stops are limited to 0..1 only by the inspector range attribute, and
 * the struct constructor copies its arguments unchanged.
 */
using UnityEngine;

[System.Serializable]
public class QuickGradientLayer
{
    [Range(0f, 1f)]
    public float MiddleStop;
    public Color MiddleColor = Color.red;
    public Color OuterColor = Color.blue;
    [Range(0f, 1f)]
    public float OuterStop = 1;
    public float powerCurve = 1;
}
public struct QuickGradientLayerStruct
{
    public Color MiddleColor;
    public Color OuterColor;
    public float MiddleStop;
    public float OuterStop;
    public float powerCurve;

    public QuickGradientLayerStruct(Color _MiddleColor, Color _OuterColor, float _MiddleStop, float _OuterStop, float _powerCurve)
    {
        MiddleColor = _MiddleColor;
        OuterColor = _OuterColor;
        MiddleStop = _MiddleStop;
        OuterStop = _OuterStop;
        powerCurve = _powerCurve;
    }
}
