/*
 * Multi-layer sprite gradient that passes true to SetupRendererWithMode.
 */
using UnityEngine;

public class QuickGradientMultiRadialSettings : QuickGradientMultiBase3DSettings
{
    protected override void SetupRenderer()
    {
        SetupRendererWithMode(true);
    }
}
