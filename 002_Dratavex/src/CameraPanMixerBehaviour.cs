/*
 * Pans the current shot camera while a pan clip is active, lerping its controller's PanPosition
 * from the clip's StartPos to EndPos along the clip's curve. Each clip's played flag makes the
 * first weighted frame only mark the clip, and later weighted frames evaluate it. When the clip is
 * left, the camera snaps to the end or start position depending on which side the playhead is on.
 */
using UnityEngine;
using UnityEngine.Playables;

public class CameraPanMixerBehaviour : ClipAwareMixerBehaviour
{
    private Vector2 startPos;

    private Transform lastCamRT = null;

    protected override bool shouldRoundTime()
    {
        return true;
    }

    public override void ProcessFrame(Playable playable, FrameData info, object playerData)
    {
        // The playhead time is compared with the startTime and endTime that CameraPanTrack copies
        // from the timeline clips when it builds the mixer.
        double tP = getPlayheadTime(playable);

        int inputCount = playable.GetInputCount();

        foreach (inputInfo<CameraPanBehaviour> clipInfo in getClipBehavioursList<CameraPanBehaviour>(playable))
        {
            // The first frame with weight only sets played, so evaluation begins on the next
            // frame.
            if (clipInfo.weight > 0 && !clipInfo.behaviour.played)
            {
                clipInfo.behaviour.played = true;
            }
            else if (clipInfo.weight > 0 && clipInfo.behaviour.played)
            {
                EvaluateCameraPan(clipInfo.behaviour, tP);
            }
            else if (clipInfo.weight == 0 && clipInfo.behaviour.played)
            {
                clipInfo.behaviour.played = false;
                // If the playhead sits exactly on startTime or endTime, neither snap runs.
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

    private void EvaluateCameraPan(CameraPanBehaviour input, double evalTime)
    {
        Camera cam = ViewController.CurrentShotCam;
        // The camera is stored on the clip so SetToEnd and SetToStart can reach it after the clip
        // is left. They do nothing for a clip that was never evaluated.
        input.target = cam;

        float fullDuration = (float)input.duration;
        // frac is the clip-local progress clamped to 0..1, before the curve is applied. For
        // example, startTime 2, duration 4 and time 3 give 0.25.
        float frac = Mathf.Clamp(((float)(evalTime - input.startTime)) / fullDuration, 0, 1);

        if(input.curve != null)
        {
            frac = input.curve.Evaluate(frac);
        }

        Vector3 pan = Vector3.one;

        pan = Vector3.Lerp(input.StartPos, input.EndPos, frac);

        cam.GetComponent<Scr_CamController>().PanPosition = pan;
    }

    private void SetToEnd(CameraPanBehaviour input)
    {
        if(input.target != null)
        {
            input.target.GetComponent<Scr_CamController>().PanPosition = input.EndPos;
        }
    }

    private void SetToStart(CameraPanBehaviour input)
    {
        if (input.target != null)
        {
            input.target.GetComponent<Scr_CamController>().PanPosition = input.StartPos;
        }
    }
}
