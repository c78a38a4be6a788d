using System;
using UnityEngine.Playables;

namespace UnityEngine.Timeline
{
	[Serializable]
	public class RhubarbPlayableBehaviour : PlayableBehaviour
	{
		public SelroNia.RhubarbTimeline.MouthShape MouthShape;
		/// <summary>
		/// Letter name of MouthShape. Any enum value other than A to H and X falls back to "A".
		/// </summary>
		public string MouthShapeString
		{
			get
			{
				switch (this.MouthShape) {
				case SelroNia.RhubarbTimeline.MouthShape.A:
					return "A";
				case SelroNia.RhubarbTimeline.MouthShape.B:
					return "B";
				case SelroNia.RhubarbTimeline.MouthShape.C:
					return "C";
				case SelroNia.RhubarbTimeline.MouthShape.D:
					return "D";
				case SelroNia.RhubarbTimeline.MouthShape.E:
					return "E";
				case SelroNia.RhubarbTimeline.MouthShape.F:
					return "F";
				case SelroNia.RhubarbTimeline.MouthShape.G:
					return "G";
				case SelroNia.RhubarbTimeline.MouthShape.H:
					return "H";
				case SelroNia.RhubarbTimeline.MouthShape.X:
					return "X";
				}
				return "A";
			}
			
		}
		public bool played = false;
	}
}
