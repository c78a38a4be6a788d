/// <summary>
/// Holds the recorder's three-step quantize cycle starting on ClosestBeat; Next and Prev step the
/// index with wraparound, so Prev from index 0 lands on index 2.
/// </summary>
public class QuantizeSetting
{
    public Quantize[] QuantizeOptions = new[] {Quantize.ClosestSixteenth, Quantize.ClosestBeat, Quantize.ClosestMeasure};
    private int QuantizeOptionIndex = 1;
    public Quantize Quantize => QuantizeOptions[QuantizeOptionIndex];

    public void Next()
    {
        QuantizeOptionIndex = (QuantizeOptionIndex + 1) % QuantizeOptions.Length;
    }

    public void Prev()
    {
        QuantizeOptionIndex = (QuantizeOptionIndex + QuantizeOptions.Length - 1) % QuantizeOptions.Length;
    }
}
