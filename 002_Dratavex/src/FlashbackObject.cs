/// <summary>
/// Empty class with no members; SO_Flashback holds a field of this type.
/// </summary>
public class FlashbackObject
{
}
