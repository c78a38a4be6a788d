/*
 * Picks one clip per frame from the playhead time and passes it to LerpClip with a fraction of
 * progress, so subclasses only say how to apply a clip at a given fraction.
 */
using UnityEngine;
using UnityEngine.Playables;

public abstract class ClipAwareMixerBehaviourLerper<TBehaviour> : ClipAwareMixerBehaviour
    where TBehaviour : ClipAwareBehaviour, new()
{
    public override void ProcessFrame(Playable playable, FrameData info, object playerData)
    {
        double time = getPlayheadTime(playable);
        TBehaviour selectedOutsideBehaviour = default(TBehaviour);
        TBehaviour selectedInsideBehaviour = default(TBehaviour);
        double smallestOutsideDistance = float.MaxValue;

        var behavioursList = getClipBehavioursList<TBehaviour>(playable);
        foreach (var get in behavioursList)
        {
            // Inclusive on both ends; if clips overlap, the last one in input order that holds the
            // time wins.
            if(time >= get.behaviour.startTime 
                && time <= get.behaviour.endTime)
            {
                selectedInsideBehaviour = get.behaviour;
            }

            // Among clips already ended, the one whose end is nearest before the playhead is kept;
            // on a tie the first in input order stays.
            double thisDistance = time - get.behaviour.endTime;
            if (thisDistance >= 0 && thisDistance < smallestOutsideDistance)
            {
                smallestOutsideDistance = thisDistance;
                selectedOutsideBehaviour = get.behaviour;
            }
        }

        if(selectedInsideBehaviour != null)
        {
            // Progress through the clip: start 2, duration 4 and time 3 give 0.25.
            float fracBetween = (float)((time - selectedInsideBehaviour.startTime) / selectedInsideBehaviour.duration);
            LerpClip(selectedInsideBehaviour, fracBetween, playerData);
        }
        else if(selectedOutsideBehaviour != null)
        {
            // After a clip has ended and no other clip holds the time, that clip stays at its
            // final state.
            LerpClip(selectedOutsideBehaviour, 1, playerData);
        }
        else
        {
            // Before every clip, the first input is held at its start; with no inputs LerpClip
            // gets null.
            if(behavioursList.Count > 0)
            { 
                LerpClip(behavioursList[0].behaviour, 0, playerData);
            }
            else
            {
                LerpClip(default(TBehaviour), 0, playerData);
            }
        }
    }

    public abstract void LerpClip(TBehaviour clip, float frac, object playerData);
}
