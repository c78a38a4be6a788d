/*
 * Lets a text input field edit the performance's metronome tempo. The field is filled from the
 * tempo and a listener is attached while the component is enabled, and each change that parses as
 * an integer is written back.
 */
using UnityEngine;
using DG.Tweening;
using TMPro;
using System.Runtime.CompilerServices;

[RequireComponent(typeof(TMP_InputField))]
public class SetBPM : MonoBehaviour
{
    public TMP_InputField BPMInputField;
    public Performance Performance;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Awake()
    {
        // The RequireComponent attribute keeps this lookup from failing.
        BPMInputField = GetComponent<TMP_InputField>();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnEnable()
    {
        // Shows the current tempo before the listener is attached, so this initial fill does not
        // write the tempo back.
        BPMInputField.text = Performance.MetronomeTempo.ToString();
        BPMInputField.onValueChanged.AddListener(OnBPMChange);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnDisable()
    {
        // The field is reset to the current tempo while the listener is still attached, and that
        // reset passes back through OnBPMChange.
        BPMInputField.text = Performance.MetronomeTempo.ToString();
        BPMInputField.onValueChanged.RemoveListener(OnBPMChange);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnBPMChange(string text)
    {
        // Only text that parses as an int updates the tempo. Empty or partial input such as "12a"
        // leaves the tempo unchanged, and any parsed int, including 0 or a negative value, is
        // written as-is.
        if (int.TryParse(text, out int bpm))
            Performance.MetronomeTempo = bpm;
    }
}
