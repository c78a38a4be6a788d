/*
 * Zooms the current shot camera while a zoom clip is active. It lerps a scale from startScale to
 * endScale along the clip's curve and sets orthographicSize to RectLeague.FinalHeight divided by
 * that scale. The same played-flag pattern as the pan mixer applies, and leaving a clip snaps to
 * the end or start scale depending on the playhead's side.
 */
using UnityEngine;
using UnityEngine.Playables;


public class CameraZoomMixerBehaviour : ClipAwareMixerBehaviour
{
    protected override bool shouldRoundTime()
    {
        return true;
    }

    public override void ProcessFrame(Playable playable, FrameData info, object playerData)
    {
        double tP = getPlayheadTime(playable);

        int inputCount = playable.GetInputCount();

        foreach (inputInfo<CameraZoomBehaviour> clipInfo in getClipBehavioursList<CameraZoomBehaviour>(playable))
        {
            if (clipInfo.weight > 0 && !clipInfo.behaviour.played)
            {
                clipInfo.behaviour.played = true;
            }
            else if (clipInfo.weight > 0 && clipInfo.behaviour.played)
            {
                // The first weighted frame only sets played, so the zoom starts changing on the
                // following frame.
                EvaluateCameraZoom(clipInfo.behaviour, tP);
            }
            else if (clipInfo.weight == 0 && clipInfo.behaviour.played)
            {
                clipInfo.behaviour.played = false;
                if (tP > clipInfo.behaviour.endTime)
                {
                    SetToEnd(clipInfo.behaviour);
                }
                else if (tP < clipInfo.behaviour.startTime)
                {
                    SetToStart(clipInfo.behaviour);
                }
            }
        }
    }

    private void EvaluateCameraZoom(CameraZoomBehaviour input, double evalTime)
    {
        Camera cam = ViewController.CurrentShotCam;
        input.target = cam;

        float fullDuration = (float)input.duration;
        float frac = Mathf.Clamp(((float)(evalTime - input.startTime)) / fullDuration, 0, 1);

        if (input.curve != null)
        {
            frac = input.curve.Evaluate(frac);
        }

        // A larger scale gives a smaller orthographic size, that is, a closer view. For example,
        // scale 2 sets the size to half of FinalHeight.
        float size = Mathf.Lerp(input.startScale, input.endScale, frac);

        cam.orthographicSize = Dratavex.RectLeague.FinalHeight / size;
    }

    /// <summary>
    /// The snaps use the same FinalHeight/scale formula, so a clip left past its end holds exactly
    /// the size for endScale.
    /// </summary>
    private void SetToEnd(CameraZoomBehaviour input)
    {
        if (input.target != null)
        {
            input.target.orthographicSize = Dratavex.RectLeague.FinalHeight / input.endScale;
        }
    }

    private void SetToStart(CameraZoomBehaviour input)
    {
        if (input.target != null)
        {
            input.target.orthographicSize = Dratavex.RectLeague.FinalHeight / input.startScale;
        }
    }
}
