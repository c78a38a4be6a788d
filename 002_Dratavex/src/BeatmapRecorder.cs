/*
 * Turns live controller input into beats on a Beatmap while the audio clock runs, and offers add,
 * remove and clear calls that other editors also use. Each frame it reads the mapped actions,
 * snaps the current clock time to the selected quantize mode and to the nearest beat, and adds a
 * beat of the mapped type. Every change that goes through these methods is reported through
 * OnBeatRecorded so views can redraw.
 */
using System;
using System.Collections.Generic;
using Rewired;
using UnityEngine;
using UnityEngine.SceneManagement;

// Records controls live, and allows for them to be freely added/removed
public class BeatmapRecorder : MonoBehaviour
{
    public AudioClock AudioClock;
    public Beatmap Beatmap;
    /// <summary>
    /// Arguments are the recorder, the beat affected (null after ClearAll) and true for an add or
    /// false for a removal.
    /// </summary>
    public Action<BeatmapRecorder, BeatmapBeat, bool> OnBeatRecorded;

    private Player rewired;
    public AudioLogger AudioLogger;
    public bool RecordingControls = true;
    public BeatmapEditorController BeatmapEditorController;
    
    public Quantize[] QuantizeOptions = new[] {Quantize.ClosestSixteenth, Quantize.ClosestBeat, Quantize.ClosestMeasure};
    /// <summary>
    /// Starts at index 1, so recording begins in ClosestBeat mode.
    /// </summary>
    private int QuantizeOptionIndex = 1;
    public Quantize QuantizeMode => QuantizeOptions[QuantizeOptionIndex];
    
    private RewiredAxisButtons rewiredAxisButtons;
    
    private Dictionary<string, string> _rewiredActionToBeatType = new Dictionary<string, string>(){
        {"MGPressCross", "qte_cross"},
        {"MGPressSquare", "qte_square"},
        {"MGPressTriangle", "qte_triangle"},
        {"MGPressCircle", "qte_circle"},
        {"UIHorizontal-", "catch_<"},
        {"UIHorizontal+", "catch_>"},
        {"UIVertical+", "catch_^"},
        {"UIVertical-", "slam"},
    };
    
    private void Start()
    {
        rewired = ReInput.players.GetPlayer(0);
        // Axis actions are read as buttons through this helper, built with a 0.8 threshold.
        rewiredAxisButtons = new RewiredAxisButtons(rewired, 0.8f);
        AudioLogger.Log($"QuantizeMode: {QuantizeMode}");
    }

    private void Update()
    {
        // Left Shift toggles recording whether or not the clock has started.
        if (Input.GetKeyDown(KeyCode.LeftShift))
        {
            RecordingControls = !RecordingControls;
            AudioLogger.Log($"RecordingControls: {RecordingControls}");
        }

        // Quantize switching and beat capture both run only while recording and after the clock
        // has started.
        if (RecordingControls && AudioClock.Started)
        {
            // Switch quantization with shoulder buttons
            if (rewired.GetButtonDown("MGShoulderRight"))
            {
                QuantizeOptionIndex = (QuantizeOptionIndex + 1) % QuantizeOptions.Length;
                AudioLogger.Log($"QuantizeMode: {QuantizeMode}");
            }
            else if (rewired.GetButtonDown("MGShoulderLeft"))
            {
                // Adding Length before subtracting keeps the index non-negative, so stepping left
                // from 0 wraps to 2.
                QuantizeOptionIndex = (QuantizeOptionIndex + QuantizeOptions.Length - 1) % QuantizeOptions.Length;
                AudioLogger.Log($"QuantizeMode: {QuantizeMode}");
            }
            
            // Check for all of the valid inputs while recording controls
            foreach (var pair in _rewiredActionToBeatType)
            {
                var action = pair.Key;
                var beatType = pair.Value;
                bool pressed = false;
                
                // Keys ending in + or - name an axis direction rather than a button and are read
                // through the axis helper.
                if (action.EndsWith("+") || action.EndsWith("-"))
                {
                    pressed = rewiredAxisButtons.GetAxisAsButton(action);
                }
                else
                {
                    pressed = rewired.GetButtonDown(action);    
                }
                
                if (pressed)
                {
                    var quantizeMode = QuantizeMode;
                    // The current clock time is snapped first, then turned into a BeatTiming; each
                    // action pressed in the same frame adds its own beat.
                    var quantizedTime = AudioClock.QuantizeTo(quantizeMode);
                    var timing = AudioClock.NearestBeatFromTime(quantizedTime);
                    RecordAdd(timing, beatType, quantizeMode);
                }
            }
        }
    }

    /// <summary>
    /// Listeners are told only when the beatmap hands back a beat; a null result is returned as-is
    /// with no event.
    /// </summary>
    public BeatmapBeat RecordAdd(BeatTiming beatTiming, string beatType, Quantize quantizedAs = Quantize.None)
    {
        var beat = Beatmap.AddBeatIfNotExists(beatTiming, beatType, quantizedAs);
        if (beat != null)
        {
            OnBeatRecorded?.Invoke(this, beat, true);
        }
        return beat;
    }
    
    public BeatmapBeat RecordRemove(BeatTiming beatTiming, string beatType)
    {
        var beat = Beatmap.RemoveBeatIfExists(beatTiming, beatType);
        if (beat != null)
        {
            OnBeatRecorded?.Invoke(this, beat, false);
        }
        return beat;
    }

    /// <summary>
    /// Appends without a duplicate check and always raises the added event.
    /// </summary>
    public void RecordAdd(BeatmapBeat beat)
    {
        Beatmap.Beats.Add(beat);
        OnBeatRecorded?.Invoke(this, beat, true);
    }
    
    /// <summary>
    /// The removed event fires only if the list actually held this beat.
    /// </summary>
    public void RecordRemove(BeatmapBeat beat)
    {
        if (Beatmap.Beats.Remove(beat))
        {
            OnBeatRecorded?.Invoke(this, beat, false);    
        }
    }

    public void ClearAll()
    {
        Beatmap.Beats.Clear();
        // A null beat in the event means the whole list was cleared.
        OnBeatRecorded?.Invoke(this, null, false);
    }

    public void CopyToClipboard()
    {
        List<string> header = new List<string>()
        {
            "Scene: " + SceneManager.GetActiveScene().name,
        };
        // The active scene name goes into the header handed to AsMarkup, and the resulting text
        // replaces the system clipboard.
        GUIUtility.systemCopyBuffer = Beatmap.AsMarkup(header);
        AudioLogger.Log("Beatmap copied to clipboard!");
    }
}
