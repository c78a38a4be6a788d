/*
 * Shared helpers for mixers that need the playhead time and every input's behaviour and weight.
 * Subclasses decide through shouldRoundTime whether the time is snapped to steps of 1/24 second.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Playables;

public abstract class ClipAwareMixerBehaviour : PlayableBehaviour
{
    const double secondsInSlowFrame = 1.0 / 24.0;

    protected abstract bool shouldRoundTime();

    protected double getPlayheadTime(Playable framePlayable)
    {
        // Time of the graph's first root playable, which is the timeline's playhead rather than
        // the time of this mixer's input.
        double time = (framePlayable).GetGraph().GetRootPlayable(0).GetTime();

        if(shouldRoundTime())
        {
            double timeSinceTick = GameTime.time - time;
            // Adds the part of GameTime.time's lead over the playhead below one step, then floors
            // to a multiple of 1/24. Playhead 1.02 and GameTime.time 1.05 give 1.05 / 0.041667 =
            // 25.2, floored to 25, so about 1.0417.
            time = Math.Floor((time + (timeSinceTick % secondsInSlowFrame)) / secondsInSlowFrame) * secondsInSlowFrame;
        }

        return time;
    }

    protected struct inputInfo<T>
    {
        public T behaviour;
        public float weight;
    }

    /// <summary>
    /// Every input must be a ScriptPlayable of T, or the cast throws; the list keeps input order.
    /// </summary>
    protected List<inputInfo<T>> getClipBehavioursList<T>(Playable framePlayable)
        where T : PlayableBehaviour, new()
    {
        List<inputInfo<T>> toReturn = new List<inputInfo<T>>();
        for (int i = 0; i < framePlayable.GetInputCount(); i++)
        {
            var behaviour = ((ScriptPlayable<T>)framePlayable.GetInput(i)).GetBehaviour();
            var inputWeight = framePlayable.GetInputWeight(i);

            var get = new inputInfo<T>();
            get.behaviour = behaviour;
            get.weight = inputWeight;

            toReturn.Add(get);
        }
        return toReturn;
    }
}
