/*
 * Schedules a track to start two seconds ahead on the audio DSP clock and gives the AudioClock the
 * same start time, tempo and meter. It then optionally starts the metronome, initialises the
 * BeatCatcher and enables the "Minigames" input map.
 */
using GalmeTor;
using UnityEngine;

public class BeatCatcherTest : MonoBehaviour
{
    public        AudioClock         audioClock = null;
    public        Metronome          metronome = null;
    public        Track              track = null;
    public bool   debugMetronome = true;
        
    private int               flip = 0;
    private AudioSource[]     stitchSources = new AudioSource[2];

    public BeatCatcher BeatCatcher;

    void Start()
    {
        for( int i = 0; i < 2; i++)
        {
            GameObject g = new GameObject( $"Source { ( i + 1 ) }" );
            g.transform.SetParent(this.gameObject.transform);
            stitchSources[i] = g.AddComponent<AudioSource>();
        }

        double startTimeOffset = 2;
        // Scheduling against dspTime rather than calling Play puts the clip and the clock on the
        // same audio-sample timeline, so they start together.
        double startTime = AudioSettings.dspTime + startTimeOffset;

        audioClock.StartTime = startTime;
        audioClock.bpm = track.bpm;
        audioClock.beatsPerMeasure = track.beatsPerMeasure;
        
        stitchSources[0].clip = track.clip;
        stitchSources[0].PlayScheduled(startTime);
        stitchSources[0].loop = true;

        if( debugMetronome == true )
        {
            audioClock.StartMetronome(metronome);
        }

        BeatCatcher.Init();
        Scr_InputMaster.Instance.EnableMap("Minigames", false);
    }
}
