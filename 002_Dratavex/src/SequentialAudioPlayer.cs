/*
 * Plays music made of scheduled clip sequences on two child AudioSources, alternating between them
 * with short crossfades. Start validates and processes every container once. PlayAudio copies one
 * container's clips, volumes and precise times into the fields and schedules a clip on the DSP
 * clock, entering Starting, or Looping when the timing tests show playback is late. Update moves
 * the clip index and state along with 0.2 s lookahead. StopAudio sets a stop time, and reaching it
 * fades out and returns to Stopped.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SequentialAudioPlayer : MonoBehaviour
{
    [SerializeField] public AudioSource[] _audioSources;
    public AudioClip[] _audioClips;
    public float[] _audioClipVolumes;
    public SequentialType[] _audioClipSequence;
    /// <summary>
    /// Times copied from the current container: PlayAudio and Update add them to _startTime, and
    /// StopAudio adds index 2 to _loopTime.
    /// </summary>
    public double[] _audioClipPreciseTimes;

    [SerializeField] public int _sampleRate = 44100;

    [SerializeField] public SO_SequentialAudioContainer[] _sequentialAudioContainers;
    public int SampleRate => _sampleRate;
    public SO_SequentialAudioContainer[] SequentialAudioContainers => _sequentialAudioContainers;

    [SerializeField] public bool _areAudioContainersValidated = false;
    public bool AreAudioContainersValidated => _areAudioContainersValidated;

    [SerializeField] public bool _areAudioContainersProcessed = false;
    public bool AreAudioContainersProcessed => _areAudioContainersProcessed;

    [SerializeField] public string _currentContainerId = null;

    public string CurrentContainerId => _currentContainerId;

    [SerializeField] public int _currentAudioClipIndex = -1;
    public int CurrentAudioClipIndex => _currentAudioClipIndex;

    [SerializeField] public SequentialType _currentSequenceState = SequentialType.Stopped;
    public SequentialType CurrentSequenceState => _currentSequenceState;

    public int _currentAudioSourceIndex = -1;

    /// <summary>
    /// DSP-clock times of the sequence, -1 until first set. They keep their values from one
    /// PlayAudio call to the next, and its timing tests compare against them.
    /// </summary>
    public double _startTime = -1;
    public double _loopTime = -1;
    public double _stopTime = -1;

    public const float _volumeDelta = 0.1f;

    public void Awake()
    {
        // Exactly two sources are taken from the first two children; PlayAudio's 1 - index
        // switching relies on this count.
        int count = 2;
        _audioSources = new AudioSource[count];
        for (int i = 0; i < _audioSources.Length; i++) {
            _audioSources[i] = transform.GetChild(i).GetComponent<AudioSource>();
        }
    }

    // Start is called before the first frame update
    public void Start()
    {
        // Process audio (i.e. calculate audio clip preciseTimes)
        ProcessAudio();
    }

    // Update is called once per frame
    public void Update()
    {
        // Check if we have reached a new clip
        if(_currentSequenceState == SequentialType.Looping)
        {
            // Each state looks 0.2 s ahead of the DSP clock so a change is seen before the
            // scheduled time. The index wraps to 0 past the last clip or at a null entry.
            if((AudioSettings.dspTime + 0.2f) >= _loopTime)
            {
                _currentAudioClipIndex++;
                if(_currentAudioClipIndex >= _audioClips.Count() || _audioClips[_currentAudioClipIndex] == null)
                {
                    _currentAudioClipIndex = 0;
                }
            }
        } else if (_currentSequenceState == SequentialType.Starting)
        {
            // Leaves Starting once the current clip's precise time after _startTime falls inside
            // the lookahead.
            if((AudioSettings.dspTime + 0.2f) >= _audioClipPreciseTimes[_currentAudioClipIndex] + _startTime)
            {
                _currentAudioClipIndex++;
                _currentSequenceState = SequentialType.Looping;
            }
        } else if(_currentSequenceState == SequentialType.Stopping)
        {
            if((AudioSettings.dspTime + 0.2f) >= _stopTime)
            {
                _currentAudioClipIndex++;
                if(_currentAudioClipIndex >= _audioClips.Count() || _audioClips[_currentAudioClipIndex] == null)
                {
                    // Running past the clips while stopping fades the active source to 0 over one
                    // second and clears the container, so IsPlaying then returns false.
                    _currentAudioClipIndex = 0;
                    StartCoroutine(Fade(false, false, _audioSources[_currentAudioSourceIndex], 1f, 0f));
                    _currentContainerId = null;
                    _currentSequenceState = SequentialType.Stopped;
                    _currentAudioClipIndex = -1;
                }
            }
        }
    }

    public void OnDestroy() {
        if(_sequentialAudioContainers != null)
        {
            foreach(SO_SequentialAudioContainer container in _sequentialAudioContainers)
            {
                // Audio data is unloaded only when the driver reports known capabilities;
                // otherwise only the loaded flag is cleared.
                if(AudioSettings.driverCapabilities != AudioSpeakerMode.Unknown) {
                    container.AudioClipsAreLoaded = false;
                    foreach(AudioClip audioClip in container.AudioClips)
                    {
                        if(audioClip != null)
                        {
                            audioClip.UnloadAudioData();
                        }
                    }
                } else {
                    container.AudioClipsAreLoaded = false;
                }
            }   
        }
    }

    public void Clear()
    {
        if(_sequentialAudioContainers != null) {
            foreach(SO_SequentialAudioContainer container in _sequentialAudioContainers)
            {
                container.Clear();
            }
        }

        if(_audioClips == null) {
            _audioClips = new AudioClip[0];
        } else {
            _audioClips = Enumerable.Repeat<AudioClip>(null, _audioClips.Length).ToArray();
        }

        if(_areAudioContainersValidated) {
            _areAudioContainersValidated = false;
        }

        if(_areAudioContainersProcessed) {
            _areAudioContainersProcessed = false;
        }
    }

    public bool Validate()
    {
        // Ensure at least 1 audio container is specified.
        if(_sequentialAudioContainers == null || _sequentialAudioContainers.Length <= 0)
            return false;

        // Ensure that all audio containers are valid.
        foreach(SO_SequentialAudioContainer container in _sequentialAudioContainers)
        {
            if(container == null)
                return false;

            if(!container.Validate())
                return false;
        }
        
        _areAudioContainersValidated = true;
        return true;
    }

    public void ProcessAudio()
    {
        // Validation runs on demand. An invalid set throws, and a call after processing throws
        // too, so ProcessAudio must run only once between calls to Clear.
        if(!_areAudioContainersValidated) {
            bool isValid = Validate();
            if(!isValid)
                throw new Exception("Container(s) not validated. Cannot process container(s).");
        }
        
        // If already processed, do nothing.
        if(_areAudioContainersProcessed)
            throw new Exception("Container(s) already processed.");

        // Process audio containers
        foreach(SO_SequentialAudioContainer container in _sequentialAudioContainers)
        {
            container.ProcessContainer(this);
        }
            
        _areAudioContainersProcessed = true;
    }

    public void PlayAudio(string audioContainerId)
    {
        // A new sequence can start only from Stopped or Stopping; calls made while Starting or
        // Looping are ignored.
        if(_currentSequenceState != SequentialType.Stopped && _currentSequenceState != SequentialType.Stopping)
        {
            return;
        }
        // Get audio container data
        GetAudioContainerData(audioContainerId);
        for(int i = 0; i < _audioClips.Length; i++) {
            if(_audioClips[i] != null) {
                // Each non-null clip gets LoadAudioData, and a second call if the first returned
                // false and the clip does not load in the background.
                if(!_audioClips[i].LoadAudioData() && !_audioClips[i].loadInBackground) {
                    _audioClips[i].LoadAudioData();
                }
            }
        }

        // Steps the source index 0, 1, 0, …; from the initial -1 the first play uses source 0.
        _currentAudioSourceIndex = _currentAudioSourceIndex < _audioSources.Length - 1 ? _currentAudioSourceIndex + 1 : 0;

        // These compare the DSP clock with _startTime and _loopTime left by the previous play;
        // e.g. if the first precise time is 0.5, the very first call tests dspTime > -0.5. If any
        // test is true, clip 1 starts looping at once instead of waiting for a scheduled start.
        bool IS_START_CLIP_TOO_EARLY = (AudioSettings.dspTime > (_audioClipPreciseTimes[0] + _startTime));
        Debug.Log("DSP = "+AudioSettings.dspTime+ "  PRECISE = "+(_audioClipPreciseTimes[0] + _startTime));
        bool IS_LOOP_CLIP_TOO_EARLY = (AudioSettings.dspTime > (_loopTime + _startTime));
        bool IS_SON_CLIP_TOO_EARLY = (_audioClips.Length > 2 && AudioSettings.dspTime > (_audioClipPreciseTimes[2] + _startTime));

        if(IS_START_CLIP_TOO_EARLY || IS_LOOP_CLIP_TOO_EARLY || IS_SON_CLIP_TOO_EARLY) {
            Debug.Log("CHANGING STATE: "+_currentSequenceState+"-->Looping");
            _currentAudioClipIndex = 1;
            _loopTime = AudioSettings.dspTime;
            _currentSequenceState = SequentialType.Looping;
            _audioSources[_currentAudioSourceIndex].clip = _audioClips[_currentAudioClipIndex];
            _audioSources[_currentAudioSourceIndex].volume = _audioClipVolumes[_currentAudioClipIndex];
            _audioSources[_currentAudioSourceIndex].loop = true;
            _audioSources[_currentAudioSourceIndex].priority = 128;
            _audioSources[_currentAudioSourceIndex].PlayScheduled(AudioSettings.dspTime);
        } else {
            if(_currentSequenceState != SequentialType.Looping)
            {
                // The guard at the top leaves only Stopped or Stopping here. StopAudio may set
                // Stopping and a stop time, and the lines below replace the state with Starting.
                StopAudio();
                _startTime = AudioSettings.dspTime;
            }

            _currentAudioClipIndex = 0;
            _currentSequenceState = SequentialType.Starting;
            _audioSources[_currentAudioSourceIndex].clip = _audioClips[_currentAudioClipIndex];
            _audioSources[_currentAudioSourceIndex].volume = _audioClipVolumes[_currentAudioClipIndex];
            _audioSources[_currentAudioSourceIndex].loop = false;
            _audioSources[_currentAudioSourceIndex].priority = 128;
            // Clip 0 plays once, scheduled at its precise time after the new _startTime.
            _audioSources[_currentAudioSourceIndex].PlayScheduled(_audioClipPreciseTimes[0] + _startTime);
        }

        // The other source fades to silence over 0.1 s while the chosen one fades up to 1 over the
        // same time.
        if(_audioSources[1 - _currentAudioSourceIndex] != null)
            StartCoroutine(Fade(false, false, _audioSources[1 - _currentAudioSourceIndex], 0.1f, 0f));

        StartCoroutine(Fade(true, false, _audioSources[_currentAudioSourceIndex], 0.1f, 1f));
    }

    public void StopAudio()
    {
        // If there is music playing, we should start stopping
        Debug.Log("SEQUENCE: "+_currentContainerId);
        if(_currentContainerId != null)
        {
            if(_currentSequenceState != SequentialType.Stopping)
            {
                _currentSequenceState = SequentialType.Stopping;
                // Works out to _loopTime with two clips or fewer, otherwise
                // _audioClipPreciseTimes[2] + _loopTime; e.g. a loop time of 10 and a third
                // precise time of 3 give a stop at 13.
                _stopTime = AudioSettings.dspTime + (_audioClips.Length <= 2 ?  _loopTime - AudioSettings.dspTime : _audioClipPreciseTimes[2] + _loopTime - AudioSettings.dspTime);
            }
        }
    }

    public bool IsPlaying()
    {
        // A container stays selected through Starting, Looping and Stopping, so all three count as
        // playing.
        if(_currentContainerId != null)
        {
            return true;
        }

        return false;
    }

    public void GetAudioContainerData(string audioContainerId)
    {
        _currentContainerId = null;
        int containerIndex = 0;
        
        // Linear search in which the last matching id wins. If none matches, containerIndex stays
        // 0 and the first container's data is used, while _currentContainerId still takes the
        // requested id.
        for(int i = 0; i < _sequentialAudioContainers.Length; i++) {
            if(_sequentialAudioContainers[i]._id == audioContainerId) {
                containerIndex = i;
            }
        }
        // Set current container ID 
        _currentContainerId = audioContainerId;

        // Set audio clip properties
        _audioClips = _sequentialAudioContainers[containerIndex].AudioClips;
        _audioClipVolumes = _sequentialAudioContainers[containerIndex].AudioClipVolumes;
        _audioClipSequence = _sequentialAudioContainers[containerIndex].AudioClipSequence;
        _audioClipPreciseTimes = _sequentialAudioContainers[containerIndex].AudioClipPreciseTimes;
        
    }

    public AudioSource GetAudioSource()
    {
        for(int i = 0; i < _audioSources.Length; i++){
            if(!_audioSources[i].isPlaying && i != _currentAudioSourceIndex){
                return _audioSources[i];
            }
        }
        return null;
    }

    public IEnumerator Fade(bool isFadeIn, bool isImmediate, AudioSource audioSource, double duration, float targetVolume)
    {
        yield return null;
        double fadeStartTime = AudioSettings.dspTime;
        float fadeStartVolume = audioSource.volume;
        while(true) { // Fade Tick
            if(isImmediate) {
                audioSource.volume = targetVolume;
                break;
            } 
            
            double deltaing = (AudioSettings.dspTime - fadeStartTime);
            if(deltaing >= duration) {
                audioSource.volume = targetVolume;
                break;
            } else {
                // Volume moves linearly over DSP time: with a 0.1 s duration, start volume 0.4 and
                // target 1, 0.05 s in gives 0.7. A duration of 0 sets the target on the first
                // tick.
                double percentageToComplete = deltaing / (double)duration;
                float newVolume = Mathf.Lerp(fadeStartVolume, targetVolume, (float)percentageToComplete);
                audioSource.volume = newVolume;
                yield return null;
            }
        }
    }
}
