/*
 * Direction values spaced by ten; Unknown is zero, so the default.
 */
namespace Dratavex
{
	public enum Direction
	{
		Unknown,

		None  = 10,
		Up    = 20,
		Down  = 30,
		Left  = 40,
		Right = 50,
	}
}
