/*
 * Timeline clip asset with a default length of 0.5 s and blending support; each playable it
 * creates is built from template.
 */
using System;
using UnityEngine.Playables;

namespace UnityEngine.Timeline
{
	[Serializable]
	public class RhubarbPlayableClip : PlayableAsset, ITimelineClipAsset
	{
		public override double duration
		{
			get
			{
				return 0.5;
			}
		}
		public ClipCaps clipCaps
		{
			get
			{
				return ClipCaps.Blending;
			}
		}

		public RhubarbPlayableBehaviour template = new RhubarbPlayableBehaviour();

		public override Playable CreatePlayable(PlayableGraph graph, GameObject owner)
		{
			return ScriptPlayable<RhubarbPlayableBehaviour>.Create(graph,template);
		}
	}
}
