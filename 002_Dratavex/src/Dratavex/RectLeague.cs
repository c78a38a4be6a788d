namespace Dratavex
{
	public static class RectLeague
	{
		/// <summary>
		/// The cameras' orthographic size at scale 1; every camera zoom sets its size to
		/// FinalHeight / scale (300 / scale).
		/// </summary>
		public const float FinalHeight = 300f;

		/// <summary>
		/// World units per beatmap position unit.
		/// </summary>
		public const float UnitScale = 1f;
	}
}
