/// <summary>
/// Blend modes with explicit integers, so a cast or stored number always maps to the same mode; 15
/// and 18 are skipped.
/// </summary>
public enum LayerEffectBlendMode
{
	Normal = 0,
	Multiply = 1,
	Add = 2,
	Overlay = 3,
	SoftLight = 4,
	HardLight = 5,
	Mask = 6,
	MaskCutout = 7,
	Darken = 8,
	Lighten = 9,
	Hue = 10,
	Saturation = 11,
	Color = 12,
	Luminosity = 13,
	Screen = 14,
	Difference = 16,
	Exclusion = 17,
	ColorBurn = 19,
	LinearBurn = 20,
	LinearDodge = 21,
	VividLight = 22,
	LinearLight = 23,
	PinLight = 24,
	HardMix = 25,
	PassThrough = 26,
	DarkerColor = 27,
	LighterColor = 28,
	Subtract = 29,
	Divide = 30
}
