using System;
using UnityEngine;
using UnityEngine.Rendering;

// Can only be attached to objects of the specific layers (not their child objects)
// Each GameObject could have many of these to apply several full-screen filter effects.
public abstract class LayerEffectFilter_Base : LayerEffectSortable
{
    /// <summary>
    /// The passes run in array order. Each pass receives the command buffer, the layer descriptor,
    /// a source ID and a target ID.
    /// </summary>
    public abstract Action<CommandBuffer, RenderTextureDescriptor, int, int>[] GetFilterPasses();
    public abstract bool VisibleThisFrame();
}
