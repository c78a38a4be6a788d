// Stand-in for the MicroProfiler debug profiler the game records frames into: a plain stand-in that
// only keeps the recorded frame numbers.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the numbers of the frames that components record, up to maxFrames; recording a frame
/// that is already the last one recorded adds nothing.
/// </summary>
public static class MicroProfiler
{
    public const int maxFrames = 600;

    public static readonly List<int> recordedFrames = new List<int>();

    public static bool ApplicationIsQuitting { get; private set; }

    static MicroProfiler()
    {
        Application.quitting += () => ApplicationIsQuitting = true;
    }

    public static void RecordCurrentFrame(this MonoBehaviour source)
    {
        int frame = Time.frameCount;
        if (recordedFrames.Count > 0 && recordedFrames[recordedFrames.Count - 1] == frame) return;
        if (recordedFrames.Count >= maxFrames) recordedFrames.RemoveAt(0);
        recordedFrames.Add(frame);
    }
}
