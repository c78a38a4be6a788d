/*
 * Per-clip data: the director to start, plus a played flag the mixer sets and clears.
 */
using System;

using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

[Serializable]
public class TL_PlayOtherTLBehaviour : PlayableBehaviour {

    public PlayableDirector PlayableDirector;

    public bool played = false;

    public override void OnPlayableCreate(Playable playable) {

    }

}
