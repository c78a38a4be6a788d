using System.Collections.Generic;
using System.Linq;
using System;
using Dratavex;

/// <summary>
/// Collects timing offsets and folds their mean into a running correction once a window of samples
/// agrees closely enough.
/// </summary>
[System.Serializable]
public class AudioCalibrationData
{
    // Number of collected samples that need to be accumulated before 
    // function 'AddSample()' returns true
    public int MinOffsetSampleCount;

    // Holds all the past timing offsets since the last correction
    private List<double> _offsetSamples;

    // Standard deviation of the set of samples used in the most recent correction
    private double _standardDeviation;

    // Current global drift correction
    private double _correction;
    
    // Access standard deviation attribute
    public double StandardDeviation { get { return _standardDeviation; } }

    // Access current global drift correction attribute
    public double Correction { get { return _correction; } }

    // The threshold for max normalized standard deviation before the correction is canceled
    public double StandardDeviationThreshold = 3.00e-2;

    public AudioCalibrationData(int minOffsetSampleCount = 24)              // minimum samples for a static deviaion
    {
        MinOffsetSampleCount = minOffsetSampleCount;
        Reset();
    }

    /// <summary>
    /// Resets all attributes of the class to initial values
    /// </summary>
    public void Reset()
    {
        _correction = 0.0d;
        _offsetSamples = new List<double>();
        _standardDeviation = 0.0d;
    }

    /// <summary>
    /// Adds a sample to the list of offset samples and, if there are enough samples
    /// and the standard deviation of the most recent samples is low enough, recalculates
    /// the correction value.
    /// </summary>
    /// <param name="timingOffbySeconds">Timing offset by seconds</param>
    /// <returns></returns>
    public bool AddSample(double timingOffbySeconds)
    {
        bool resultFlag = false;

        _offsetSamples.Add(timingOffbySeconds);

        if (SufficientSamples)
        {
            // Only consider the offset samples within the window of minimum sample count
            List<double> offsetSamples = _offsetSamples.GetRange(
                _offsetSamples.Count - MinOffsetSampleCount, MinOffsetSampleCount);
            
            double average = Enumerable.Average(offsetSamples);
            _standardDeviation = Dratavex.Math.StandardDeviation(offsetSamples);
            if (_standardDeviation <= StandardDeviationThreshold)   // if samples are generally similar
            {
                resultFlag = true;
                // The correction accumulates: each accepted window adds its mean on top of the
                // corrections before it.
                _correction += average;
                // Clearing after a correction means the next window is measured fully under the
                // new correction.
                _offsetSamples.Clear();                             // start collecting again
            }
        }

        return resultFlag;
    }

    public bool SufficientSamples
    {
        get
        {
            return _offsetSamples.Count >= MinOffsetSampleCount;
        }
    }
}
