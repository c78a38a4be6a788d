/*
 * Multi-layer sprite gradient that passes false to SetupRendererWithMode.
 */
using UnityEngine;

public class QuickGradientMultiLinearSettings : QuickGradientMultiBase3DSettings
{
    protected override void SetupRenderer()
    {
        SetupRendererWithMode(false);
    }
}
