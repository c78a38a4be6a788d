// Stand-in for Unity's AudioClip (UnityEngine): holds interleaved sample data in memory;
// length follows from samples and frequency; Create fills the data through the reader callback.
namespace UnityEngine
{
    public sealed partial class AudioClip : Object
    {
        public delegate void PCMReaderCallback(float[] data);

        float[] _data = new float[0];
        int _samples;
        int _channels = 1;
        int _frequency = 44100;

        public int samples { get { return _samples; } }
        public int channels { get { return _channels; } }
        public int frequency { get { return _frequency; } }
        public float length { get { return _frequency > 0 ? (float)_samples / _frequency : 0f; } }
        public bool loadInBackground { get; set; }
        bool _loaded = true;

        public bool LoadAudioData() { _loaded = true; return true; }
        /// <summary>
        /// Only a flag changes here; the samples stay and GetData still reads them, whereas Unity
        /// frees the clip's audio data.
        /// </summary>
        public bool UnloadAudioData() { _loaded = false; return true; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return Create(name, lengthSamples, channels, frequency, stream, null);
        }

        /// <summary>
        /// The stream argument is ignored: any reader fills the whole clip here, whereas Unity
        /// calls the reader of a streamed clip while the clip plays.
        /// </summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream, PCMReaderCallback pcmreadercallback)
        {
            var clip = new AudioClip();
            clip.name = name;
            clip._samples = lengthSamples;
            clip._channels = channels;
            clip._frequency = frequency;
            clip._data = new float[lengthSamples * channels];
            if (pcmreadercallback != null)
            {
                // The reader is asked for the data in blocks until the clip is full.
                const int block = 4096;
                for (int offset = 0; offset < clip._data.Length; offset += block)
                {
                    var buffer = new float[System.Math.Min(block, clip._data.Length - offset)];
                    pcmreadercallback(buffer);
                    System.Array.Copy(buffer, 0, clip._data, offset, buffer.Length);
                }
            }
            return clip;
        }

        // offsetSamples counts sample frames; data is interleaved by channel.
        public bool GetData(float[] data, int offsetSamples)
        {
            if (data == null || _data.Length == 0) return false;
            int start = offsetSamples * _channels;
            for (int i = 0; i < data.Length; i++)
                data[i] = _data[(start + i) % _data.Length];
            return true;
        }

        public bool SetData(float[] data, int offsetSamples)
        {
            if (data == null || _data.Length == 0) return false;
            int start = offsetSamples * _channels;
            for (int i = 0; i < data.Length; i++)
                _data[(start + i) % _data.Length] = data[i];
            return true;
        }
    }
}
