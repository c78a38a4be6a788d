/*
 * Tweens an orthographic camera's zoom. The size is FinalHeight divided by a scale eased from
 * startScale to endScale, so a larger scale zooms in.
 */
using UnityEngine;

public class SimpleTweenCameraZoom : SimpleTweenTransform
{
    public float startScale = 1, endScale = 1;

    private Camera cam;

    public override void Start()
    {
        base.Start();
        cam = target.GetComponent<Camera>();
        // Applies the start zoom at once; for example, a FinalHeight of 1080 with startScale 2
        // gives a size of 540.
        cam.orthographicSize = Dratavex.RectLeague.FinalHeight / startScale;
    }

    void Update()
    {
        if (Pausable && Mgr_PlayState.IsPaused())
        {
            return;
        }
        if (tween == null)
            return;
        if (tween.Tweening)
        {
            // Interpolate transforms
            float t = tween.getFrac();
            float currentScale = EasingMethod(startScale, endScale, t);

            cam.orthographicSize = Dratavex.RectLeague.FinalHeight / currentScale;

            AutoActivate();
        }
        if (tween.Finished)
        {
            this.enabled = false;
        }
    }

    public override void Reverse()
    {
        // Only swaps the endpoints without restarting; the next Run plays the zoom the other way.
        float newEndScale = startScale;
        float newStartScale = endScale;
        startScale = newStartScale;
        endScale = newEndScale;
    }
}
