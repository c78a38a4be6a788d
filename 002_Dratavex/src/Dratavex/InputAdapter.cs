/*
 * Parameterless void callback type plus four face buttons; Unknown is zero.
 */
namespace Dratavex
{
	public delegate void Notify();

	public enum FaceButton
	{
		Unknown,

		North = 10,
		South = 20,

		East = 30,
		West = 40,
	}
}
