/*
 * Copies the inspector's intensity and focus into the _Intensity and _Focus properties of a
 * per-instance copy of a blend material loaded from Resources.
 */
using UnityEngine;

[ExecuteInEditMode]
public class FlashbackGrabEffectSettings : GrabEffectSettingsBase
{
    public float intensity;
    public Vector2 focus;

    protected override void applyMyProperties() {
        _blendMaterial.SetFloat("_Intensity", intensity);
        _blendMaterial.SetVector("_Focus", focus);
    }

    protected override void loadAllMaterialResources() {
        _blendMaterial = new Material(Resources.Load<Material>("FlashbackGrabEffectMaterial"));
    }
}
