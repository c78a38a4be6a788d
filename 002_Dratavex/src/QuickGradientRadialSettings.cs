/*
 * Single-gradient sprite settings. Each GetGradientLayers call wraps the inspector colours and
 * power curve into a new one-element layer array with stops fixed at 0 and 1. This lets the single
 * gradient go through the same layer-based path as the multi-layer settings.
 */
using UnityEngine;

public class QuickGradientRadialSettings : QuickGradientSingleMultiBase2D3DSettings
{
    public Color MiddleColor = Color.red;
    public Color OuterColor = Color.blue;
    public float PowerCurve = 1f;
    protected override void SetupRenderer()
    {
        SetupRendererWithMode(true);
    }
    protected override bool uiMode()
    {
        return false;
    }
    public override QuickGradientLayer[] GetGradientLayers()
    {
        QuickGradientLayer qgl = new QuickGradientLayer();
        qgl.MiddleColor = MiddleColor;
        qgl.MiddleStop = 0;
        qgl.OuterColor = OuterColor;
        qgl.OuterStop = 1;
        qgl.powerCurve = PowerCurve;
        return new QuickGradientLayer[1] { qgl };
    }
}
