/// <summary>
/// Implicit values from Song at 0 to None at 4.
/// </summary>
public enum LyricPhase
{	
	Song,	
	Verses,
	BuildUp,
	Chorus,
	None
}
