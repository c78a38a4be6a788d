/*
 * Timeline track holding Rhubarb clips and bound to a RhubarbSprite. When building its mixer, it
 * labels each clip with its mouth shape, then creates a RhubarbPlayabeMixerBehaviour mixer.
 */
using FriendlyMonster.RhubarbTimeline;
using UnityEngine.Playables;

namespace UnityEngine.Timeline
{
	[TrackColor(0.855f, 0.8623f, 0.87f)]
	[TrackClipType(typeof(RhubarbPlayableClip))]
	[TrackBindingType(typeof(RhubarbSprite))]
	public class RhubarbPlayableTrack : TrackAsset
	{
		public override Playable CreateTrackMixer(PlayableGraph graph, GameObject go, int inputCount)
		{
			foreach (var clip in GetClips()) {
				// The cast expects every clip on the track to hold a RhubarbPlayableClip, the clip
				// type the attribute above declares.
				var rhubarbClip = (RhubarbPlayableClip)clip.asset;
				clip.displayName = rhubarbClip.template.MouthShape.ToString();
			}
			return ScriptPlayable<RhubarbPlayabeMixerBehaviour>.Create(graph, inputCount);
		}
		public override void GatherProperties(PlayableDirector director, IPropertyCollector driver)
		{
			base.GatherProperties(director, driver);
		}
	}
}
