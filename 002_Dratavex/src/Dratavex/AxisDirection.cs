namespace Dratavex
{
	/// <summary>
	/// Unknown is 0 and the default. The other values are spaced by ten.
	/// </summary>
	public enum AxisDirection
	{
		Unknown,

		Horizontal = 10,  		// left or right
		Vertical   = 20,   // up or down
	}
}
