/*
 * Per-clip Timeline data holding a mouth shape and a played flag; MouthShapeString gives the shape
 * as its one-letter name.
 */
using System;
using UnityEngine.Playables;

namespace UnityEngine.Timeline
{
	[Serializable]
	public class RhubarbPlayableBehaviour : PlayableBehaviour
	{
		public FriendlyMonster.RhubarbTimeline.MouthShape MouthShape;
		public string MouthShapeString
		{
			get
			{
				switch (this.MouthShape) {
				case FriendlyMonster.RhubarbTimeline.MouthShape.A:
					return "A";
				case FriendlyMonster.RhubarbTimeline.MouthShape.B:
					return "B";
				case FriendlyMonster.RhubarbTimeline.MouthShape.C:
					return "C";
				case FriendlyMonster.RhubarbTimeline.MouthShape.D:
					return "D";
				case FriendlyMonster.RhubarbTimeline.MouthShape.E:
					return "E";
				case FriendlyMonster.RhubarbTimeline.MouthShape.F:
					return "F";
				case FriendlyMonster.RhubarbTimeline.MouthShape.G:
					return "G";
				case FriendlyMonster.RhubarbTimeline.MouthShape.H:
					return "H";
				case FriendlyMonster.RhubarbTimeline.MouthShape.X:
					return "X";
				}
				// Any enum value not listed above falls back to "A".
				return "A";
			}
			
		}
		public bool played = false;
	}
}
