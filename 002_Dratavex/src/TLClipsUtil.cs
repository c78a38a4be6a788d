/*
 * Static helpers that search a Timeline track's clips by time. GetClipsWithinTimeframe and
 * GetFirstClipWithinTimeframe match clips whose start lies in [tFrameStart, tFrameEnd), and can
 * also require the clip to end by tFrameEnd. GetClipEncompassingThis and IsEncapsulated instead
 * look for a clip that covers the given start or span. Each method walks track.GetClips() in the
 * order it returns, so which match counts as first depends on that order.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Timeline;
using UnityEngine.Playables;
// utility functions for timeline clips - get any function you might need
public class TLClipsUtil : MonoBehaviour
{
    public static List<TimelineClip> GetClipsWithinTimeframe(TrackAsset track, double tFrameStart, double tFrameEnd, bool requireEncapsulation = false)
    {
        List<TimelineClip> ClipsInRange = new List<TimelineClip>();
        var clips = track.GetClips();
        foreach (var item in clips)
        {
            double nextClipStart = item.start;
            double nextClipEnd = item.end;
            // The start test is half-open, so a clip starting exactly at tFrameEnd is left out.
            // For a range of 2 to 5, a clip from 5 to 7 is skipped. A clip from 3 to 7 is kept
            // unless requireEncapsulation is set.
            if (nextClipStart >= tFrameStart && nextClipStart < tFrameEnd)
            {
                if (requireEncapsulation)
                {
                    if (nextClipEnd <= tFrameEnd)
                    {
                        ClipsInRange.Add(item);
                    }
                }
                else
                {
                    ClipsInRange.Add(item);
                }
            }
        }
        return ClipsInRange;
    }

    /// <summary>
    /// Applies the same tests as GetClipsWithinTimeframe but returns the first clip that passes, or
    /// null if none does.
    /// </summary>
    public static TimelineClip GetFirstClipWithinTimeframe(TrackAsset track, double tFrameStart, double tFrameEnd, bool requireEncapsulation = false)
    {
        List<TimelineClip> ClipsInRange = new List<TimelineClip>();
        var clips = track.GetClips();
        foreach (var item in clips)
        {
            double nextClipStart = item.start;
            double nextClipEnd = item.end;
            if (nextClipStart >= tFrameStart && nextClipStart < tFrameEnd)
            {
                if (requireEncapsulation)
                {
                    if (nextClipEnd <= tFrameEnd)
                    {
                        return item;
                    }
                }
                else
                {
                    return item;
                }
            }
        }
        return null;
    }


    public static TimelineClip GetClipEncompassingThis(TrackAsset track, double tFrameStart, double tFrameEnd, bool ignoreEndTime = false)
    {
        List<TimelineClip> ClipsInRange = new List<TimelineClip>();
        var clips = track.GetClips();
        foreach (var item in clips)
        {
            double nextClipStart = item.start;
            double nextClipEnd = item.end;
            // The clip must contain tFrameStart and end strictly after it: a clip from 0 to 2
            // fails for start 2, while one from 1 to 3 passes. When ignoreEndTime is false, the
            // clip must also reach tFrameEnd.
            if (nextClipStart <= tFrameStart && nextClipEnd > tFrameStart)
            {
                if (ignoreEndTime)
                {
                    return item;
                }
                else
                {
                    if (nextClipEnd >= tFrameEnd)
                    {
                        return item;
                    }
                }
            }
        }
        return null;
    }

    public static bool IsEncapsulated(TrackAsset track, double targetStart, double targetEnd)
    {
        double nextClipStart;
        double nextClipEnd;
        var clips = track.GetClips();
        foreach (var item in clips)
        {
            nextClipStart = item.start;
            nextClipEnd = item.end;
            // Both ends are inclusive here, unlike the checks above, so a target of 2 to 4 counts
            // as covered by a clip of exactly 2 to 4.
            if (nextClipStart <= targetStart && nextClipEnd >= targetEnd)
            {
                return true;
            }
        }
        return false;
    }

}
