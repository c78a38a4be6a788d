/*
 * Starts a rhythm scene. It schedules the track to loop on the DSP clock two seconds ahead and
 * points the audio clock at that start time and the track's tempo. It then optionally starts the
 * metronome, switches input to the minigame map, and initialises the beat catcher and the
 * constellation drawer.
 */
using UnityEngine;
using UnityEngine.UI;

public class ReunionDemo : MonoBehaviour
{
    public AudioCalibrationData calibration = new AudioCalibrationData(12);
    public AudioClock audioClock;
    public Metronome metronome;
    public bool debugMetronome = true;

    public Track track;
    
    private AudioSource[] stitchSources = new AudioSource[2];
    private int flip = 0;

    public BeatCatcher BeatCatcher;
    public ConstellationDrawer Constellation;

    void Start()
    {
        for (int i = 1; i <= 2; i++)
        {
            GameObject stitchObject = new GameObject($"Source {i}");
            stitchObject.transform.SetParent(this.gameObject.transform);
            stitchSources[i - 1] = stitchObject.AddComponent<AudioSource>();
        }

        int delay = 2;
        double dsp = AudioSettings.dspTime + delay;

        audioClock.StartTime = dsp;
        audioClock.bpm = track.bpm;
        audioClock.beatsPerMeasure = track.beatsPerMeasure;

        stitchSources[0].clip = track.clip;
        stitchSources[0].PlayScheduled(dsp);
        stitchSources[0].loop = true;
        
        if(debugMetronome) 
            audioClock.StartMetronome(metronome);

        Scr_InputMaster.Instance.EnableMap("Minigames", false);
        
        // Called last, once the clock's start time and tempo are already set.
        BeatCatcher.Init();
        Constellation.Init(false);
    }
}
