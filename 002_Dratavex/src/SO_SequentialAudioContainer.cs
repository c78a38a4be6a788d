/*
 * Audio container asset holding clips in parallel arrays of volumes, sequence tags and precise
 * times, so index i in each array describes the same clip. Lookups by SequentialType find the
 * tag's position in _audioClipSequence and read the other arrays there, falling back to index 0
 * when the tag is absent. Callers can also fetch every array at once as a tuple or copy a clip
 * into a new AudioClip.
 */
using System;
using UnityEngine;

[CreateAssetMenu(fileName = "SequentialAudioContainer", menuName = "ScriptableObjects/SequentialAudioContainer", order = 1)]
public class SO_SequentialAudioContainer : ScriptableObject
{
    [SerializeField] public string _id;
    
    [Space(1)]
    [SerializeField, Header("Audio Content/Info")] public AudioClip[] _audioClips;
    /// <summary>
    /// These three arrays run parallel to _audioClips; lookups index them alike, so a shorter array
    /// throws on its missing entries.
    /// </summary>
    [SerializeField] public float[] _audioClipVolumes;
    [SerializeField] public SequentialType[] _audioClipSequence;
    [SerializeField] public double[] _audioClipPreciseTimes;
    [SerializeField] public int _sampleRate;
    [SerializeField] public float _totalLength;
    [SerializeField] public int _totalSamples;
    [SerializeField] public bool _isValid;
    [SerializeField] public bool _isAudioProcessed;

    // Getters

    public string Id{get{return _id;}}
    public int SampleRate{get{return _sampleRate;}}
    public float TotalLength{get{return _totalLength;}}
    public int TotalSamples{get{return _totalSamples;}}
    public bool IsValid{get{return _isValid;}}
    public bool IsAudioProcessed{get{return _isAudioProcessed;}}
    
    public void OnValidate()
    {
        Validate();
    }
 
    public bool Validate()
    {
        return _isValid;
    }

    public void ProcessAudio()
    {
        // Do nothing as we don't want to scan or make any changes to the audio clips at runtime.
    }

    public Tuple<AudioClip[], float[], SequentialType[], double[]> GetAudioContainerData()
    {
        // The tuple holds the serialised arrays themselves, so changes made through it alter the
        // asset.
        return new Tuple<AudioClip[], float[], SequentialType[], double[]>(_audioClips, _audioClipVolumes, _audioClipSequence, _audioClipPreciseTimes);
    }

    public AudioClip[] GetAudioClips()
    {
        return _audioClips;
    }

    public int GetAudioClipIndex(SequentialType sequentialType)
    {
        int index = System.Array.IndexOf(_audioClipSequence, sequentialType);
        // A tag missing from the sequence yields 0, the first clip, rather than -1.
        return index < 0 ? 0 : index;
    }

    public AudioClip GetAudioClip(SequentialType sequentialType)
    {
        int index = System.Array.IndexOf(_audioClipSequence, sequentialType);
        return _audioClips[index < 0 ? 0 : index];
    }

    public AudioClip GetAudioClip(int audioClipIndex)
    {
        // Negative indices are treated as 0; indices past the end are not clamped and throw.
        return _audioClips[audioClipIndex < 0 ? 0 : audioClipIndex];
    }

    public double GetAudioClipPreciseTime(SequentialType sequentialType)
    {
        int index = System.Array.IndexOf(_audioClipSequence, sequentialType);
        return _audioClipPreciseTimes[index < 0 ? 0 : index];
    }

    public double GetAudioClipPreciseTime(int audioClipIndex)
    {
        return _audioClipPreciseTimes[audioClipIndex < 0 ? 0 : audioClipIndex];
    }

    public AudioClip CreateNewAudioClip(int audioClipIndex)
    {
        int audioClipIndexClamped = audioClipIndex < 0 ? 0 : audioClipIndex;
        // The copy has the same sample count, channels and frequency as the source and is not
        // streamed.
        AudioClip newAudioClip = AudioClip.Create("Test", _audioClips[audioClipIndexClamped].samples, _audioClips[audioClipIndexClamped].channels, _audioClips[audioClipIndexClamped].frequency, false);
        // The buffer holds interleaved data, so its length is samples times channels: a
        // 48000-sample stereo clip needs 96000 floats.
        float[] data = new float[_audioClips[audioClipIndexClamped].samples * _audioClips[audioClipIndexClamped].channels];
        
        _audioClips[audioClipIndexClamped].GetData(data, 0); 
        newAudioClip.SetData(data, 0);

        return newAudioClip;
    }
}
