/*
 * Drives the intensity and focus of a FlashbackGrabEffectSettings component from the flashback
 * clip under the playhead. Each phase kind maps its progress to an intensity, and the two middle
 * phases also move the focus. The settings object is found under SCENE_MASTER/GlobalPostLayers,
 * created there if absent, and cached for later frames.
 */
using UnityEngine;
using UnityEngine.Playables;

public class FlashbackMixerBehaviour : ClipAwareMixerBehaviourLerper<FlashbackBehaviour>
{
    /// <summary>
    /// Cached after the first lookup so the scene search runs only while it is unset.
    /// </summary>
    FlashbackGrabEffectSettings flashbackSettings;

    protected override bool shouldRoundTime()
    {
        return false;
    }

    public override void LerpClip(FlashbackBehaviour insideBehaviour, float frac, object playerData)
    {
        // SmoothLerp endpoints by phase: LeaveReality 0 to 1, StartFlashback 1 to 0.5,
        // EndFlashback 0.5 to 1, ResumeReality 1 to 0.
        System.Func<FlashbackBehaviour.FlashbackTransitionType, float, float> lerpTypeByAmt = (FlashbackBehaviour.FlashbackTransitionType kind, float unit) =>
        {
            switch (kind)
            {
                case FlashbackBehaviour.FlashbackTransitionType.LeaveReality:
                    return Dratavex.Math.SmoothLerp(0f, 1f, unit);
                case FlashbackBehaviour.FlashbackTransitionType.StartFlashback:
                    return Dratavex.Math.SmoothLerp(1f, 0.5f, unit);
                case FlashbackBehaviour.FlashbackTransitionType.EndFlashback:
                    return Dratavex.Math.SmoothLerp(0.5f, 1f, unit);
                case FlashbackBehaviour.FlashbackTransitionType.ResumeReality:
                    return Dratavex.Math.SmoothLerp(1f, 0f, unit);
                default:
                    return 0;
            }
        };

        // With no clip, which the lerper passes only when the track has no inputs, intensity and
        // focus stay zero.
        double intensity = 0;
        if (insideBehaviour != null)
        {
            intensity = lerpTypeByAmt(insideBehaviour.kind, frac);
        }

        // Focus comes from the clip in StartFlashback and EndFlashback; any other phase starts from zero.
        Vector2 focus = new Vector2(0, 0);
        if (insideBehaviour != null && (insideBehaviour.kind == FlashbackBehaviour.FlashbackTransitionType.StartFlashback || insideBehaviour.kind == FlashbackBehaviour.FlashbackTransitionType.EndFlashback))
        {
            focus = insideBehaviour.focus;
        }

        if (
            insideBehaviour != null && 
            insideBehaviour.kind == FlashbackBehaviour.FlashbackTransitionType.StartFlashback
        )
        {
            // StartFlashback moves the focus from zero toward the clip's focus as progress goes
            // from 0 to 1.
            focus = Dratavex.Math.SmoothLerp(Vector2.zero, focus, frac);
        }
        else if (
            insideBehaviour != null &&
            insideBehaviour.kind == FlashbackBehaviour.FlashbackTransitionType.EndFlashback
        )
        {
            // The EndFlashback branch eases from the clip focus back to zero.
            focus = Dratavex.Math.SmoothLerp(focus, Vector2.zero, frac);
        }

        // Lookup runs at most until a settings component is found or made; after that the cached
        // reference is reused.
        if (flashbackSettings == null)
        {
            //try find global post layers
            var layersParent = GameObject.Find("SCENE_MASTER/GlobalPostLayers");
            // Null-conditional calls let a missing parent or child give null instead of throwing.
            var flashbackSettingsObject = layersParent?.transform.Find(flashbackGameobjectName)?.gameObject;

            //if there are no flashback settings, can create one
            if (flashbackSettingsObject == null)
            {
                //if there are no layers, create them
                if (layersParent == null)
                {
                    // A created GlobalPostLayers is parented under SCENE_MASTER so the next search
                    // by path finds it.
                    layersParent = new GameObject("GlobalPostLayers");
                    layersParent.transform.SetParent(GameObject.Find("SCENE_MASTER").transform);
                }

                //find flashback settings
                flashbackSettingsObject = layersParent?.transform.Find(flashbackGameobjectName)?.gameObject;

                //if missing again
                if (flashbackSettingsObject == null)
                {
                    //create a gameobject with settings
                    GameObject newSettingsObject = new GameObject(flashbackGameobjectName)
                    {
                        transform =
                        {
                            parent = layersParent.transform
                        }
                    };
                    // The new object is named with flashbackGameobjectName so later lookups by
                    // that name find it.
                    newSettingsObject.AddComponent<FlashbackGrabEffectSettings>();
                    flashbackSettingsObject = newSettingsObject;
                }
            }

            flashbackSettings = flashbackSettingsObject.GetComponent<FlashbackGrabEffectSettings>();
        }

        // Written every frame, so the settings always show the chosen clip's current state.
        flashbackSettings.intensity = (float)intensity;
        flashbackSettings.focus = focus;
    }
    const string flashbackGameobjectName = "GlobalFlashbackPostSettings";
}
