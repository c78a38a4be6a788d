/*
 * Timeline track for SpriteSwitchClip clips bound to a GameObject, mixed by
 * SpriteSwitchMixerBehaviour; CheckAnimationsExist has an empty body.
 */
using UnityEngine;
using UnityEngine.Timeline;

[TrackColor(1f, 0.5952402f, 0f)]
[TrackClipType(typeof(SpriteSwitchClip))]
[TrackBindingType(typeof(GameObject))]
public class SpriteSwitchTrack : ClipAwareTrack<SpriteSwitchMixerBehaviour, SpriteSwitchBehaviour, SpriteSwitchClip> {

    public void CheckAnimationsExist() {
    }
}
