/*
 * Abstract multi-layer base for sprite gradients that reports UI mode as false.
 */
using UnityEngine;

public abstract class QuickGradientMultiBase3DSettings : QuickGradientMultiBase2D3DSettings
{
    protected override bool uiMode()
    {
        return false;
    }
}
