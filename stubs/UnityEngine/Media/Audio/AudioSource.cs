// Stand-in for Unity's AudioSource (UnityEngine): no sound is made, but playback is timed on the
// DSP clock (AudioSettings.dspTime). While playing, time/timeSamples advance with the frames
// (times pitch); PlayScheduled starts when dspTime reaches the given time; at the clip's end the
// source stops unless loop is set. Pause/UnPause and AudioListener.pause hold the position.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed partial class AudioSource : Behaviour
    {
        enum State { Stopped, Playing, Paused }

        static readonly List<AudioSource> _active = new List<AudioSource>();

        State _state;
        double _position;          // seconds into the clip
        double _startDsp;          // dspTime at which playback (re)starts
        float _volume = 1f;
        List<double> _oneShotEnds; // dspTime at which each one-shot ends

        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public float pitch { get; set; } = 1f;
        public bool playOnAwake { get; set; } = true;
        /// <summary>
        /// Priority, panStereo and dopplerLevel are only kept here and nothing reads them, whereas
        /// in Unity they shape voice choice, panning and Doppler shift.
        /// </summary>
        public int priority { get; set; } = 128;
        public float panStereo { get; set; }
        public float dopplerLevel { get; set; } = 1f;

        public float volume
        {
            get { return _volume; }
            set { _volume = Mathf.Clamp01(value); }
        }

        public bool isPlaying
        {
            get { return _state == State.Playing || (_state != State.Paused && _oneShotEnds != null && _oneShotEnds.Count > 0); }
        }

        public float time
        {
            get { return (float)_position; }
            set { _position = value < 0 ? 0 : value; }
        }

        public int timeSamples
        {
            get { return clip != null ? (int)(_position * clip.frequency) : 0; }
            set { if (clip != null && clip.frequency > 0) _position = (double)value / clip.frequency; }
        }

        public void Play()
        {
            if (_state == State.Paused) { UnPause(); return; }
            PlayScheduled(AudioSettings.dspTime);
        }

        public void PlayScheduled(double time)
        {
            if (clip == null) return;
            if (_state != State.Stopped) _position = 0;
            _state = State.Playing;
            _startDsp = time;
            Track();
        }

        public void PlayOneShot(AudioClip clip)
        {
            PlayOneShot(clip, 1f);
        }

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip == null) return;
            if (_oneShotEnds == null) _oneShotEnds = new List<double>();
            float p = Mathf.Abs(pitch) > 0 ? Mathf.Abs(pitch) : 1f;
            _oneShotEnds.Add(AudioSettings.dspTime + clip.length / p);
            Track();
        }

        public void Stop()
        {
            _state = State.Stopped;
            _position = 0;
            if (_oneShotEnds != null) _oneShotEnds.Clear();
        }

        public void Pause()
        {
            if (_state == State.Playing) _state = State.Paused;
        }

        public void UnPause()
        {
            if (_state != State.Paused) return;
            _state = State.Playing;
            // A source paused before its scheduled start keeps waiting for it.
            if (_startDsp < AudioSettings.dspTime) _startDsp = AudioSettings.dspTime;
            Track();
        }

        void OnEnable()
        {
            if (playOnAwake && clip != null) Play();
        }

        void OnDisable()
        {
            Stop();
        }

        void Track()
        {
            if (!_active.Contains(this)) _active.Add(this);
        }

        internal static void ResetAll()
        {
            _active.Clear();
        }

        internal static void AdvanceAll(double now, double dt)
        {
            for (int i = _active.Count - 1; i >= 0; i--)
            {
                var s = _active[i];
                if (s == null || !s.Advance(now, dt)) _active.RemoveAt(i);
            }
        }

        // Moves playback on to dspTime 'now'; returns false once there is nothing left to advance.
        bool Advance(double now, double dt)
        {
            if (_oneShotEnds != null && _state != State.Paused)
                _oneShotEnds.RemoveAll(end => end <= now);

            if (_state == State.Playing && !AudioListener.pause)
            {
                if (now >= _startDsp)
                {
                    double run = System.Math.Min(dt, now - _startDsp);
                    _position += run * pitch;
                    double len = clip != null ? clip.length : 0;
                    if (clip == null || len <= 0)
                    {
                        Stop();
                    }
                    else if (_position >= len)
                    {
                        if (loop) _position %= len;
                        else { _state = State.Stopped; _position = 0; }
                    }
                    else if (_position < 0)
                    {
                        if (loop) _position = len + (_position % len);
                        else { _state = State.Stopped; _position = 0; }
                    }
                }
            }
            return _state != State.Stopped || (_oneShotEnds != null && _oneShotEnds.Count > 0);
        }
    }
}
