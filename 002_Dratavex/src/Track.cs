/*
 * Serializable settings for one music clip: tempo, meter and state flags.
 */
using UnityEngine;


[System.Serializable]
public class Track {
    public AudioClip clip;
    public int bpm;
    public bool complete = false;
    public bool armed = false;
    public int beatsPerMeasure = 4;
}
