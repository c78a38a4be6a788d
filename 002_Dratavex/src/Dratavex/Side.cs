namespace Dratavex
{
	/// <summary>
	/// Which side something happens on, e.g. which motor of a gamepad rumbles. Both is the
	/// default of PlayGamepadFeedback.
	/// </summary>
	public enum Side
	{
		Left,
		Right,
		Both,
	}
}
