/// <summary>
/// None first at zero, then four Next and four Closest steps.
/// </summary>
public enum Quantize
{
	None,
	Next32nd,
	NextSixteenth,
	NextBeat,
	NextMeasure,
	Closest32nd,
	ClosestSixteenth,
	ClosestBeat,
	ClosestMeasure	
}
