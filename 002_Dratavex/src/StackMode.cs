/// <summary>
/// Four stacking choices; Combine is zero, so it is the default.
/// </summary>
public enum StackMode
{
	Combine,
	FirstOnly,
	LastOnly,
	Offset
}
