// Stand-in for Unity's AudioSettings (UnityEngine): the DSP clock. dspTime advances with each
// frame's unscaled delta (hooked on EngineLoop.PreUpdate), then the playing AudioSources advance.
namespace UnityEngine
{
    // Only the values the game reads. (The game compares against Unknown; the driver here reports Stereo.)
    public enum AudioSpeakerMode { Unknown = 0, Stereo = 2 }

    public static class AudioSettings
    {
        static double _dspTime;

        public static double dspTime { get { return _dspTime; } }
        public static int outputSampleRate { get { return 48000; } }
        public static AudioSpeakerMode driverCapabilities { get { return AudioSpeakerMode.Stereo; } }

        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Hook()
        {
            EngineLoop.PreUpdate -= Advance;
            EngineLoop.PreUpdate += Advance;
            EngineLoop.Resetting -= OnReset;
            EngineLoop.Resetting += OnReset;
        }

        static void OnReset()
        {
            _dspTime = 0;
            AudioSource.ResetAll();
            AudioListener.pause = false;
            Hook();
        }

        static void Advance()
        {
            double dt = Time.unscaledDeltaTime;
            if (dt < 0) dt = 0;
            _dspTime += dt;
            AudioSource.AdvanceAll(_dspTime, dt);
        }
    }
}
