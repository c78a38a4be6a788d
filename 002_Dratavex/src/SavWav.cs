/*
 * Writes an AudioClip to disk as WAV: a 44-byte RIFF header, then each float sample clamped to
 * -1..1 and scaled to a signed 16-bit integer.
 */
using System.IO;
using System.Text;
using UnityEngine;

/// <summary>
/// Writes an AudioClip as a 16-bit PCM WAV file under Application.dataPath.
/// </summary>
public static class SavWav
{
    const int HEADER_SIZE = 44;

    /// <summary>
    /// The ".wav" extension is added when the name lacks it, and missing folders are created.
    /// </summary>
    public static bool Save(string filename, AudioClip clip)
    {
        // Lower-casing first means a name ending in ".WAV" is also left as it is.
        if (!filename.ToLower().EndsWith(".wav"))
            filename += ".wav";

        var filepath = Path.Combine(Application.dataPath, filename);
        Directory.CreateDirectory(Path.GetDirectoryName(filepath));

        // Samples are interleaved across channels, so a stereo clip of 1000 samples fills 2000
        // floats.
        var samples = new float[clip.samples * clip.channels];
        clip.GetData(samples, 0);
        // Two bytes per 16-bit sample: 2000 floats give 4000 data bytes.
        int dataSize = samples.Length * 2;

        using (var writer = new BinaryWriter(File.Create(filepath)))
        {
            writer.Write(Encoding.ASCII.GetBytes("RIFF"));
            // The RIFF size leaves out its first 8 bytes: 36 + 4000 = 4036.
            writer.Write(HEADER_SIZE - 8 + dataSize);
            writer.Write(Encoding.ASCII.GetBytes("WAVE"));
            writer.Write(Encoding.ASCII.GetBytes("fmt "));
            writer.Write(16);
            writer.Write((short)1);
            writer.Write((short)clip.channels);
            writer.Write(clip.frequency);
            // Byte rate: 44100 Hz stereo gives 44100 * 2 * 2 = 176400 bytes per second.
            writer.Write(clip.frequency * clip.channels * 2);
            writer.Write((short)(clip.channels * 2));
            writer.Write((short)16);
            writer.Write(Encoding.ASCII.GetBytes("data"));
            writer.Write(dataSize);
            foreach (var sample in samples)
                writer.Write((short)(Mathf.Clamp(sample, -1f, 1f) * short.MaxValue));
        }
        return true;
    }
}
