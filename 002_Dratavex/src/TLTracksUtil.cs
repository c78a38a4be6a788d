/*
 * Static helpers for finding, creating and editing Timeline tracks by type name and binding. Type
 * matching compares GetType().ToString(), which is the full type name, so the strings passed must
 * be in that form. The typed Get and New helpers are thin wrappers over GetTrack and NewTrack with
 * fixed strings. The Xpr methods work on SpriteSwitchTrack tracks through the director's generic
 * bindings, keyed by the bound GameObject's name. The ripple and expand methods change clip timing
 * in place.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Timeline;
using UnityEngine.Playables;
using System.Linq;
// utility functions for timeline tracks - get any function you might need
public class TLTracksUtil : MonoBehaviour
{
    /// <summary>
    /// Full type name of Timeline's group track. Root tracks of this type also have their direct
    /// children searched.
    /// </summary>
    private static string groupString = "UnityEngine.Timeline.GroupTrack";

    //returns a track asset from a timeline asset if the track is present, else returns null
    public static TrackAsset GetTrack(TimelineAsset tl, string trackType, bool returnLast = false)
    {
        // Holds the latest match, so with returnLast the scan runs to the end and keeps the final
        // match.
        TrackAsset sendback = null;

        foreach (var item in tl.GetRootTracks())
        {
            // A root track is tested before its children, so without returnLast a matching root
            // track ahead of a group wins. Only one level of nesting is searched.
            if (item.GetType().ToString() == trackType)
            {
                sendback = item;

                if (!returnLast)
                {
                    return sendback;
                }
            }
            if (item.GetType().ToString() == groupString)
            {
                foreach (var innerItem in item.GetChildTracks())
                {
                    if (innerItem.GetType().ToString() == trackType)
                    {
                        sendback = innerItem;
                        if (!returnLast)
                        {
                            return sendback;
                        }

                    }
                }
            }
        }
        // On a miss it logs the type name and returns null.
        if (sendback == null)
        {

            Debug.Log(trackType + " not found!!");
        }
        return sendback;
    }

    //returns a track asset of the represented type created on the the timeline asset it was applied to.
    public static TrackAsset NewTrack(TimelineAsset TL, string trackType)
    {
        TrackAsset newTrack = null;

        // Type names not listed here fall through and return null. Each created track is a root
        // track (null parent) with a fixed display name.
        switch (trackType)
        {
            case "INK_KnotsTrack": newTrack = TL.CreateTrack<INK_KnotsTrack>(null, "Knots"); break;
            case "Ink_StateTrack": newTrack = TL.CreateTrack<Ink_StateTrack>(null, "InkClips"); break;
            case "CAM_ShotSwitchTrack": newTrack = TL.CreateTrack<CAM_ShotSwitchTrack>(null, "Shots"); break;
            case "InterstitialTrack": newTrack = TL.CreateTrack<InterstitialTrack>(null, "Interstitials"); break;
        }

        return newTrack;
    }
    // ink track helpers
    public static Ink_StateTrack GetInkTrack(TimelineAsset tl, bool returnLast = false)
    {
        return GetTrack(tl, "Ink_StateTrack", returnLast) as Ink_StateTrack;
    }
    public static Ink_StateTrack NewInkTrack(TimelineAsset tl)
    {
        return NewTrack(tl, "Ink_StateTrack") as Ink_StateTrack;
    }

    //shot track helpers
    public static CAM_ShotSwitchTrack GetShotTrack(TimelineAsset tl, bool returnLast = false)
    {
        return GetTrack(tl, "CAM_ShotSwitchTrack", returnLast) as CAM_ShotSwitchTrack;
    }
    public static CAM_ShotSwitchTrack NewShotTrack(TimelineAsset tl)
    {
        return NewTrack(tl, "CAM_ShotSwitchTrack") as CAM_ShotSwitchTrack;
    }

    //interstitial track helpers
    public static InterstitialTrack GetIntTrack(TimelineAsset tl, bool returnLast = false)
    {
        return GetTrack(tl, "InterstitialTrack", returnLast) as InterstitialTrack;
    }
    public static InterstitialTrack NewIntTrack(TimelineAsset tl)
    {
        return NewTrack(tl, "InterstitialTrack") as InterstitialTrack;
    }


    //knot track helpers
    public static INK_KnotsTrack GetKnotsTrack(TimelineAsset tl, bool returnLast = false)
    {
        return GetTrack(tl, "INK_KnotsTrack", returnLast) as INK_KnotsTrack;
    }
    public static INK_KnotsTrack NewKnotsTrack(TimelineAsset tl)
    {
        return NewTrack(tl, "INK_KnotsTrack") as INK_KnotsTrack;
    }
    public static TrackAsset GetXprTrackOfBinding(PlayableDirector dir, string charName)
    {

        foreach (var item in (dir.playableAsset as TimelineAsset).GetRootTracks())
        {

            // Only root tracks are searched. The first SpriteSwitchTrack bound to a GameObject
            // named charName is returned, or null if there is none.
            if (item.GetType().ToString() == "SpriteSwitchTrack")
            {
                Debug.LogError("animation" + item.name);
                GameObject bind = dir.GetGenericBinding(item) as GameObject;
                if (bind == null)
                {
                    Debug.LogError("no trackbinding found");
                    // An unbound SpriteSwitchTrack is skipped and the search goes on to later
                    // tracks.
                    continue;
                }
                if (bind.name != charName) { continue; }
                return item;
            }
            Debug.LogError(item.name);
        }
        return null;
    }
    public static TrackAsset NewXprTrackofBinding(PlayableDirector dir, string charName)
    {
        // GameObject.Find returns null when no active object has that name, and the new track is
        // then bound to null.
        GameObject charObj = GameObject.Find(charName);
        // The track is added at root level and named after the character.
        TrackAsset newXprTrack = (dir.playableAsset as TimelineAsset).CreateTrack<SpriteSwitchTrack>(null, charName);
        dir.SetGenericBinding(newXprTrack, charObj);
        return newXprTrack;
    }
    public static Dictionary<string, TrackAsset> GetXprDictionary(PlayableDirector dir, bool Warning = false)
    {
        TimelineAsset playableTL = (dir.playableAsset as TimelineAsset);
        Dictionary<string, TrackAsset> xprSlotDict = new Dictionary<string, TrackAsset>();

        // Uses GetOutputTracks, so SpriteSwitchTracks nested in groups are included, unlike in
        // GetXprTrackOfBinding.
        foreach (var item in playableTL.GetOutputTracks())
        {
            if (item.GetType().ToString() == "SpriteSwitchTrack")
            {

                GameObject bind = dir.GetGenericBinding(item) as GameObject;
                if (bind == null)
                {
                    if (Warning)
                    {
                        Debug.LogError(item.name + " This Spine track does not have a track binding");
                    }
                    continue;
                }
                // When several tracks are bound to objects with the same name, the first one in
                // output order is kept.
                if (!xprSlotDict.ContainsKey(bind.name))
                {
                    xprSlotDict.Add(bind.name, item);
                }
            }
        }
        return xprSlotDict;
    }

    /// <summary>
    /// Only root tracks are checked, so unlike GetTrack it does not return tracks inside groups.
    /// </summary>
    public static List<TrackAsset> GetAllTracks(TimelineAsset tl, string trackType)
    {
        List<TrackAsset> result = new List<TrackAsset>();

        foreach (var item in tl.GetRootTracks())
        {
            if (item.GetType().ToString() == trackType)
            {
                result.Add(item);
            }
        }

        return result;
    }

    /// <summary>
    /// Stretches each clip to end where the next one begins. With starts 0, 4 and 10, the first two
    /// durations become 4 and 6, and the last clip keeps its own duration. This relies on GetClips
    /// returning clips in start order.
    /// </summary>
    public static void ExpandAllShots(TrackAsset track)
    {

        TimelineClip prevClip = null;
        foreach (var item in track.GetClips())
        {

            if (prevClip != null)
            {
                prevClip.duration = item.start - prevClip.start;
            }
            prevClip = item;
        }
    }

    /// <summary>
    /// Applies the same shift to every output track, including tracks nested in groups.
    /// </summary>
    public static void RippleEditAllTracks(TimelineAsset tl, double moveBy, double startAt)
    {
        foreach (var track in tl.GetOutputTracks())
        {
            RippleEditSingleTrack(track, moveBy, startAt);
        }
    }

    public static void RippleEditSingleTrack(TrackAsset track, double moveBy, double startAt)
    {
        var clips = track.GetClips() as TimelineClip[];
        // Example: with moveBy 2 and startAt 5, clip starts 3, 5 and 8 become 3, 7 and 10. A
        // negative moveBy pulls the same clips earlier.
        for (int i = clips.Length - 1; i >= 0; i--)
        {
            // Only clips starting at or after startAt are moved; clips before that point stay where
            // they are.
            if (clips[i].start >= startAt)
            {
                clips[i].start += moveBy;
            }
        }
    }
}
