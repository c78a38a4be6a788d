/*
 * Static tuning values read by the beat catcher classes. The Range and Header attributes decorate
 * these static fields, and TrackClassInDebug tags the class under the name BeatCatcher.
 */
using Twin;
using UnityEngine;

[TrackClassInDebug("BeatCatcher")]
public class BeatCatcherTweaks {

    /// <summary>
    /// Lead-in, in the clock's time units: how long before its beat time a beat appears and slides
    /// from x1 to x2.
    /// </summary>
    [Range(1,8)]
    public static float AnimateInTime = 2f;
    public static float x1 = -2200f;
    public static float x2 = -240f;
    [Range(-0.5f, 0.5f)]
    public static float EndTimeOffset = 0f;
    /// <summary>
    /// Added to the wheel's selectionTimeFrac on a catch and taken from it on a miss.
    /// </summary>
    public static float CatchWheelIncrease = 0.1f;
    public static float MissWheelDecrease = 0.3f;

    [Header("Analog Stick Sensitivity")]
    [Range(0.00001f, 1f)]
    public static float AnalogSensitivity = 0.2f;
    /// <summary>
    /// AnalogSensitivity is the minimum stick magnitude on a 0..1 scale, and this is the largest
    /// angular gap, in radians, at which a stick direction still selects a track.
    /// </summary>
    public static float OptionSelectAngleRange = 1f;

    [Header("Haptics")]
    public static bool HapticsEnabled = true;
    [Range(0.00001f, 2f)]
    public static float HapticIntensity = 0.5f;
    [Range(0.00001f, 3f)]
    public static float HapticSpeed = 1f;
    public static bool UseHapticSides = true;

    [Header("Sound")]
    public static bool PlayHitSounds = true;
    [Range(0f, 1f)]
    public static float HitVolume = 1f;
    public static bool PlayMissSounds = false;
    [Range(0f, 1f)]
    public static float MissVolume = 1f;
    public static bool MetronomeEnabled = false;

    [Header("Misc")]
    public static bool ShowLog = false;

    [Header("Camera")]
    public static float CamPulseScale = 1.03f;
    public static float CamPulseDuration = 0.05f;
    public static float CAIntensity = 1f;
    public static float CADuration = 0.25f;
    [Range(0f, 1f)]
    public static float CASplit = 0.25f;
}
