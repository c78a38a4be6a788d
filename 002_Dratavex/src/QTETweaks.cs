/*
 * Holds static tuning values that the ring, link, haptic and camera code read directly, so a
 * change applies to every reader at once. Times are in seconds.
 */
using Dratavex;
using Twin;
using UnityEngine;

[TrackClassInDebug("QTETweaks", InstanceTrackingType.SelfAndChildren, StaticTrackingType.SelfAndChildren)]
public class QTETweaks
{

    /// <summary>
    /// Grading windows are tried from W1 outward; W5 is the widest one that still counts as a hit.
    /// </summary>
    [Header("Timing Windows")]
    public static double W1 = 0.0225d;

    public static double W2 = 0.045d;
    public static double W3 = 0.09d;
    public static double W4 = 0.135d;
    /// <summary>
    /// Besides grading, W5 sets how long after its beat an unpressed ring fails on its own.
    /// </summary>
    [Range(0.0225f,0.6f)]
    public static float W5 = 0.18f;
    /// <summary>
    /// Presses farther than this from the beat are ignored instead of graded.
    /// </summary>
    [Range(0.0225f,1f)]
    public static float W_IGNORE_PAST = 0.5f;

    [Header("Ring QTE")]
    public static Color ringColor = new Color(1, 1, 1, 1f);
    public static Color ringFillColor = new Color(0, 0, 0, 0.2f);
    public static Color ringShadowColor = new Color(0, 0, 0, 0.2f);
    [Range(0, 20)]
    public static float stroke = 10;

    /// <summary>
    /// How long before its beat a ring appears and starts shrinking toward endRadius.
    /// </summary>
    [Range(1, 8f)]
    public static float animateInTime = 2.633333f;
    [Range(0, 4f)]
    public static float fadeInTime = 0.16666667f;
    [Range(0, 2f)]
    public static float DefaultConnectDuration = 0.16666f;
    /// <summary>
    /// Added to the target ring's StartTime to get a link's start.
    /// </summary>
    [Range(0, 2f)]
    public static float DefaultConnectDelay = 0.1f;
    
    [Range(100, 1500)]
    public static float startRadius = 500;
    [Range(100, 1500)]
    public static float endRadius = 208;
    public static double endTimeOffset = 0;
    
    [Header("Haptics")]
    public static bool HapticsEnabled = true;
    [Range(0.00001f, 2)]
    public static float HapticIntensity = 1f;
    [Range(0.00001f, 3)]
    public static float HapticSpeed = 1f;

    [Header("Sound")]
    public static bool PlayHitSounds = true;
    [Range(0f, 1f)]
    public static float HitVolume = 1f;
    public static bool PlayMissSounds = false;
    [Range(0f, 1f)]
    public static float MissVolume = 1f;

    [Header("Ring Sequence Start (Obsolete)")]
    public static int measure = 1;
    public static int beat = 1;
    
    /// <summary>
    /// The camera size is divided by this at the start of a hit pulse, easing back to 1.
    /// </summary>
    [Header("Camera")]
    public static float CamPulseScale = 1.04f;
    public static float CamPulseDuration = 0.033333335f;
    public static float CAIntensity = 1;
    public static float CADuration = .25f;
    [Range(0,1)]
    public static float CASplit = .25f;
}
