using System.Runtime.CompilerServices;
using UnityEngine;

public class AutoMPBLowFps : AutoMPB
{
    public int lastFrame;

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected override void LateUpdate()
    {
        if (MicroProfiler.ApplicationIsQuitting) return;
        // Records every third frame, plus any frame that comes after a gap since the previous call,
        // so skipped frames still get a recording.
        var frameCount = Time.frameCount;
        // This will stop the recorded frames from overfilling the MicroProfiler
        // This does say it's recorded every frame, but appearently it doesn't matter if you call it multiple times
        if (frameCount % 3 == 0 || this.lastFrame + 1 < frameCount) this.RecordCurrentFrame();

        this.lastFrame = frameCount;
    }
}
