/// <summary>
/// Colour strings in "#RRGGBB" hex form. Many names are aliases holding the same value, such as
/// Autumn and Orange, Cherry and Red, Night and Black; each is its own constant, so editing one
/// leaves its twin unchanged. Snow and the last four use uppercase hex digits, the rest lowercase,
/// which matters if strings are compared. Being const, the values are copied into calling
/// assemblies at compile time, so those must be rebuilt after an edit.
/// </summary>
public static class Palette
{	
	public const string Snow = "#F0F0FA";
	public const string Autumn = "#ffb88c";		
	public const string Orange = "#ffb88c";
	public const string Apple = "#ff9999";
	public const string Cherry = "#ff6063";
	public const string Red = "#ff6063";
	public const string Strawberry = "#fcbad3";
	public const string Sakura = "#f0cafc";
	public const string Pink = "#f0cafc";
	public const string Lilac = "#a991e8";
	public const string Purple = "#a991e8";
	public const string Midnight = "#6772e5";
	public const string Blue = "#6772e5";
	public const string Bluesky = "#99ccff";
	public const string LightBlue = "#99ccff";
	public const string Bluegrass = "#38b2a5";
	public const string Mint = "#99ffdc";
	public const string Evergreen = "#62d2a2";
	public const string Green = "#62d2a2";
	public const string Spearmint = "#82ffb0";
	public const string Banana = "#ffe676";
	public const string Bumblebee = "#ffdd99";
	public const string Yellow = "#ffdd99";
	public const string Sunflower = "#ffbb42";
	public const string Tangerine = "#ff9e42";
	public const string Espresso = "#9c6343";
	public const string Brown = "#9c6343";
	public const string Chocolate = "#8d6262";
	public const string Night = "#000000";
	public const string Black = "#000000";
	
	public const string Cross = "#88B2E5";
	public const string Square = "#EE77F4";
	public const string Triangle = "#73DEA5";
	public const string Circle = "#EE746A";		
}
