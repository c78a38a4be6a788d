/*
 * Shakes the current shot camera while a shake clip is active by setting its parent's local
 * rotation to a random roll each frame, optionally easing toward it. Clip state uses the same
 * played-flag pattern as the pan and zoom mixers. Leaving a clip from either side resets the
 * parent's rotation to zero.
 */
using UnityEngine;
using UnityEngine.Playables;

public class CameraShakeMixerBehaviour : ClipAwareMixerBehaviour
{
    protected override bool shouldRoundTime()
    {
        return true;
    }

    public override void ProcessFrame(Playable playable, FrameData info, object playerData)
    {
        double tP = getPlayheadTime(playable);

        int inputCount = playable.GetInputCount();

        foreach (inputInfo<CameraShakeBehaviour> clipInfo in getClipBehavioursList<CameraShakeBehaviour>(playable))
        {
            if (clipInfo.weight > 0 && !clipInfo.behaviour.played)
            {
                clipInfo.behaviour.played = true;
            }
            else if (clipInfo.weight > 0 && clipInfo.behaviour.played)
            {
                // As in the other camera mixers, the first weighted frame only marks the clip, and
                // shaking starts on the next frame.
                EvaluateCameraShake(clipInfo.behaviour, tP);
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

    private void EvaluateCameraShake(CameraShakeBehaviour input, double evalTime)
    {
        Camera cam = ViewController.CurrentShotCam;
        input.target = cam;

        // The camera needs a parent transform, because the shake rotates that parent rather than
        // the camera.
        Transform camRotParent = cam.transform.parent;

        float fullDuration = (float)input.duration;
        float frac = Mathf.Clamp(((float)(evalTime - input.startTime)) / fullDuration, 0, 1);

        // Zeroing X and Y leaves only a roll around Z, in degrees, of at most ShakeAmount. For
        // example, ShakeAmount 2 gives a roll between -2 and 2.
        Vector3 rot = Random.insideUnitSphere * input.ShakeAmount;
        rot.x = 0;
        rot.y = 0;

        if (input.Smooth)
        {
            // With Smooth set, the rotation moves Time.deltaTime*SmoothAmount of the way toward
            // the new random target each frame. At 60 fps with SmoothAmount 6, that is 0.1 of the
            // way.
            camRotParent.localRotation = Quaternion.Lerp(camRotParent.localRotation, Quaternion.Euler(rot), Time.deltaTime* input.SmoothAmount);
        }
        else
        {
            camRotParent.localRotation = Quaternion.Euler(rot);
        }
    }

    /// <summary>
    /// SetToEnd and SetToStart both zero the parent rotation, so leaving a clip either way clears
    /// the shake.
    /// </summary>
    private void SetToEnd(CameraShakeBehaviour input)
    {
        if(input.target != null)
        {
            input.target.transform.parent.localRotation = Quaternion.Euler(Vector3.zero);
        }
    }

    private void SetToStart(CameraShakeBehaviour input)
    {
        if (input.target != null)
        {
            input.target.transform.parent.localRotation = Quaternion.Euler(Vector3.zero);
        }
    }
}
