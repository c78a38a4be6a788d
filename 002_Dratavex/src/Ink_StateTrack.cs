/*
 * Defines the Timeline track for ink-state clips, bound to a GameObject and mixed by
 * Ink_StateMixerBehaviour. It also offers helpers over its clips: finding a clip by xTag, setting
 * or clearing every clip's isMatched flag, and flagging clips that fall inside an interstitial
 * clip on a given track.
 */
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Events;
using UnityEngine.Playables;
using UnityEngine.Timeline;

[TrackColor(0.4338235f, 0.7093616f, 1f)]
[TrackClipType(typeof(Ink_StateClip))]
[TrackBindingType(typeof(GameObject))]
public class Ink_StateTrack : TrackAsset
{
    public override Playable CreateTrackMixer(PlayableGraph graph, GameObject go, int inputCount)
    {
        return ScriptPlayable<Ink_StateMixerBehaviour>.Create (graph, inputCount);
    }

    // CLIP LIST STUFFS
    
    public void PopulateClipList(InkClipList clipList)
    {
        
    }

    public void WipeInterstitialLinks()
    {
        
    }

    /// <summary>
    /// Returns the first clip whose template xTag equals the argument, so when tags are duplicated
    /// the later clips are never returned. Logs and returns null when no clip matches.
    /// </summary>
    public TimelineClip GetXTagClip(string xTag)
    {
        foreach (var item in m_Clips)
        {
            if ((item.asset as Ink_StateClip).template.xTag == xTag)
            {
                return item;
            }
        }
        
        Debug.Log("no clip with that xtag found on this track, may need to recompile");
        return null;
    }

    /// <summary>
    /// Sets isMatched to true on every clip on this track; UnmatchAll below sets it to false on
    /// every clip instead.
    /// </summary>
    public void ResetIsMatched()
    {
        foreach (var clip in m_Clips)
        {
            var ctl = clip.asset as Ink_StateClip;
            ctl.template.isMatched = true;
        }
    }
    
    public void UnmatchAll()
    {
        foreach (var clip in m_Clips)
        {
            var ctl = clip.asset as Ink_StateClip;
            ctl.template.isMatched = false;
        }
    }
    
    /// <summary>
    /// For each clip, sets errorFlag when TLClipsUtil finds a clip on intTrack encompassing this
    /// clip's start–end span, and clears it otherwise. Clips with a null speaker are logged and
    /// skipped. Clips whose speaker contains SCENE or OLDMESSAGE keep their previous errorFlag
    /// unchanged.
    /// </summary>
    public void CheckForIntErrors(TrackAsset intTrack)
    {
        // iterate through all the clips on this track
        foreach (TimelineClip clip in GetClips())
        {

            // throw error flag if it sits within an interstitial.
            var template = (clip.asset as Ink_StateClip).template;
                
            // der, MAKE SURE clips have a speaker.....
            if (template.speaker == null)
            {
                Debug.Log("clip has no speaker...");
                continue;
            }

            if (!template.speaker.Contains("SCENE") && !template.speaker.Contains("OLDMESSAGE"))
            {
                var interstitialclip =
                    TLClipsUtil.GetClipEncompassingThis(intTrack, clip.start, clip.end, false);
            
                if (interstitialclip != null)
                {
                    template.errorFlag = true;
                }
                else
                {
                    template.errorFlag = false;
                }
            }
        }
    }
}
