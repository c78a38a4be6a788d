/// <summary>
/// Enum with None plus the three values Start, Loop and Stop.
/// </summary>
public enum SequentialType
{
    None,
    Start,
    Loop,
    Stop,
}
