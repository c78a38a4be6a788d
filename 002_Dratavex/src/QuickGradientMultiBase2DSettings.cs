/*
 * Multi-layer settings for UI images: passes true to SetupRendererWithMode and reports UI mode as
 * true.
 */
using UnityEngine;

public class QuickGradientMultiBase2DSettings : QuickGradientMultiBase2D3DSettings
{
    protected override void SetupRenderer()
    {
        SetupRendererWithMode(true);
    }
    protected override bool uiMode()
    {
        return true;
    }
}
