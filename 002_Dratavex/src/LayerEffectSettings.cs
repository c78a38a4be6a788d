/*
 * A layer-effect layer type that adds an optional camera field, null by default.
 */
using UnityEngine;

public class LayerEffectSettings : LayerEffectLayer_Base
{
    public Camera customCamera = null;
}
