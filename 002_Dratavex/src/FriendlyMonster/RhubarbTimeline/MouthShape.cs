/*
 * Nine serializable values lettered A through H, then X as 8.
 */
using System;

namespace FriendlyMonster.RhubarbTimeline
{
    [Serializable]
	public enum MouthShape
	{
		A, 	B, 	C, 	D, 	E,	F,	G,	H,	X
	}
}
