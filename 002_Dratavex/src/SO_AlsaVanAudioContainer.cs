/*
 * Audio container asset holding a set of clips plus volume, pitch, sample rate, length, sample
 * count and flags entered as serialised fields. The getters return those fields as they are, and
 * Validate reports the stored _isValid flag rather than inspecting the clips.
 */
using UnityEngine;

[ExecuteInEditMode]
[CreateAssetMenu(fileName = "AlsaVanAudioContainer", menuName = "ScriptableObjects/AlsaVanAudioContainer", order = 1)]
public class SO_AlsaVanAudioContainer : ScriptableObject
{
    [SerializeField] public string _id;
    
    [Space(1)]
    [Header("Audio Content/Info")] public AudioClip[] audioClips;
    [SerializeField] public float _volume;
    [SerializeField] public float _pitch;
    [SerializeField] public int _sampleRate;
    [SerializeField] public float _totalLength;
    [SerializeField] public int _totalSamples;
    [SerializeField] public bool _isValid;
    public bool _isAudioProcessed;

    /// <summary>
    /// ClipSampleOffsets and AudioData hand out these arrays themselves, so callers writing into
    /// them change this asset's data.
    /// </summary>
    public int[] _clipSampleOffsets;
    public float[] _audioData;

    [Space(1)]
    [SerializeField, Header("Options")] public bool _randomize;

    // Getters

    public string Id{get{return _id;}}
    public float Volume{get{return _volume;}}
    public float Pitch{get{return _pitch;}}
    public int SampleRate{get{return _sampleRate;}}
    public float TotalLength{get{return _totalLength;}}
    public int TotalSamples{get{return _totalSamples;}}
    public bool IsValid{get{return _isValid;}}
    public bool IsAudioProcessed{get{return _isAudioProcessed;}}
    public int[] ClipSampleOffsets{get{return _clipSampleOffsets;}}
    public float[] AudioData{get{return _audioData;}}
    public bool Randomize{get{return _randomize;}}
    
    public void OnValidate()
    {
    }
 
    public bool Validate()
    {
        return _isValid;
    }

    public void ProcessAudioForJobs()
    {
    }
}
