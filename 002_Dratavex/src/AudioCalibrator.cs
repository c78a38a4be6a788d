/*
 * Pairs the clock and tools with calibration data using 24-sample windows.
 */
using UnityEngine;

public class AudioCalibrator : MonoBehaviour
{
    public AudioClock audioClock;
    public AudioTools audioTools;
    public AudioCalibrationData calibration = new AudioCalibrationData(24);

    void Start()
    {

    }
}
