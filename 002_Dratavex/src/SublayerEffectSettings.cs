using UnityEngine;

/// <summary>
/// A distinct type with no members beyond LayerEffectLayer_Base.
/// </summary>
public class SublayerEffectSettings : LayerEffectLayer_Base
{
    
}
