/*
 * Settings base that returns the inspector-filled gradientLayers array as it stands, whether null
 * or empty.
 */
using UnityEngine;

public abstract class QuickGradientMultiBase2D3DSettings : QuickGradientSingleMultiBase2D3DSettings
{
    public QuickGradientLayer[] gradientLayers;

    public override QuickGradientLayer[] GetGradientLayers()
    {
        return gradientLayers;
    }
}
