/*
 * Per-clip data: the resolved director for the reverse clip and a played flag.
 */
using System;

using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

[Serializable]
public class TL_RevOtherTLBehaviour : PlayableBehaviour {

    public PlayableDirector playableDir;

    public bool played = false;

    public override void OnPlayableCreate(Playable playable) {

    }

}
