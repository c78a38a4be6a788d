/*
 * Displays clock state in the UI: every sixteenth tick rewrites the counter and BPM text, and
 * every beat swaps the positions of the two metronome objects.
 */
using System;
using TMPro;
using UnityEngine;

public class AudioTools : MonoBehaviour
{
    public AudioClock AudioClock;
    public GameObject BpmWidget;
    public GameObject MetronomeWidget;
    public GameObject CounterWidget;
    public GameObject QuantizeWidget;
    public TextMeshProUGUI BpmText;
    public TextMeshProUGUI CounterText;
    public TextMeshProUGUI QuantizeText;
    public GameObject met1;
    public GameObject met2;

    void OnEnable()
    {
        AudioClock.OnSixteenth += UpdateText;
        AudioClock.OnBeat += SwapLights;
    }

    /// <summary>
    /// Removing the same handlers added in OnEnable stops ticks reaching a disabled component;
    /// AudioClock must be assigned before enabling.
    /// </summary>
    void OnDisable()
    {
        AudioClock.OnSixteenth -= UpdateText;
        AudioClock.OnBeat -= SwapLights;
    }

    void UpdateText(AudioClock audioClock)
    {
        // Shows measure, beat and sixteenth, e.g. "2.   3.   1.".
        CounterText.SetText(String.Format("{0}.   {1}.   {2}.", audioClock.BeatCount.measure, audioClock.BeatCount.beat, audioClock.BeatCount.sixteenth));
        BpmText.SetText(String.Format("{0} BPM", audioClock.bpm));
    }

    void SwapLights(AudioClock audioClock)
    {
        Vector3 temppos = met1.transform.position;
        met1.transform.position = met2.transform.position;
        met2.transform.position = temppos;
    }
}
