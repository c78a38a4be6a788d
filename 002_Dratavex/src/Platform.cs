/// <summary>
/// Flags enum of platforms whose values combine bitwise, with None equal to zero.
/// </summary>
[System.Flags]
public enum Platform
{
    None = 0,
    PC = 1,
    PS4 = 2,
    PS5 = 4,
    Steamdeck = 5,
}
