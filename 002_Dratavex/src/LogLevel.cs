/// <summary>
/// Levels ordered by value, Trace lowest at 0, None highest at 6.
/// </summary>
public enum LogLevel
{
	Trace = 0,
	Debug = 1,
	Information = 2,
	Warning = 3,
	Error = 4,
	Critical = 5,
	None = 6
}
