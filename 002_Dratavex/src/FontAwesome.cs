/// <summary>
/// String constants that each hold one escaped code point inside the Unicode Private Use Area, so
/// each draws as an icon only in a font that maps that point. CIRCLE, SQUARE, TRIANGLE and CROSS
/// share their names with Palette's Circle, Square, Triangle and Cross colours.
/// </summary>
public static class FontAwesome
{
	public const string ARROW_LEFT = "\uF060";
	public const string ARROW_RIGHT = "\uF061";
	public const string ARROW_UP = "\uF062";
	public const string ARROW_DOWN = "\uF063";
	
	public const string CIRCLE = "\uF111";
	public const string CIRCLE_DASHED = "\uE105";
	public const string CIRLCE_DOT = "\uF192";
	
	public const string RECORD_VINYL = "\uF8D9";
	
	public const string SEAL = "\uE241";
	public const string SEAL_EXCLAMATION = "\uE242";
	public const string SEAL_QUESTION = "\uE243";

	public const string BURST = "\uE4DC";

	public const string CERTIFICATE = "\uF0A3";
	
	public const string CARDS = "\uE4DF";

	public const string DRUM = "\uF569";
	
	public const string MUSIC = "\uF001";
	public const string MUSIC_NOTE = "\uF8CF";
	
	public const string TRIANGLE = "\uF2EC";
	public const string SQUARE = "\uF0C8";
	public const string CROSS = "\uF00D";
}
