/*
 * Holds the per-clip data for a Timeline clip tied to an ink line: speaker, tags, audio, lip-sync
 * timeline and play flags. Ink_StateClip keeps a template behaviour, and when the graph is built
 * it creates a playable from that template. It then fills in the titlecard object through the
 * graph's resolver, because scene objects are reached through exposed references rather than
 * stored on the asset. The behaviour passes voice setup to InkMaster and reports how long the line
 * should last.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Playables;
using UnityEngine.Timeline;

[Serializable][NotKeyable]
public class Ink_StateBehaviour : PlayableBehaviour
{
    public bool advanceFromClipDuration;
    public TimelineClip clip;
    public double voLengthOverride = -1; // optional length override
    public float customLength = -1; // this overrides the player wait time. use for scenes and blackouts and whatnot.
    public string speaker;
    public string knot;
    public int debugID = -1;
    public bool isChoicePoint;
    public bool choiceReaction; // is this a button reaction
    public bool phonePassage;
    public bool socialMediaPassage;
    public bool llPassage;
    public int voTag; // playid for debug
    public string xTag;
    public AudioClip audioClip;
    public TimelineAsset lipSynchTimeline;
    public bool hasIntFirst;
    public bool hasIntAfter;
    public double IntFirstStart, IntFirstEnd;
    public double IntAfterStart, IntAfterEnd;
    public bool errorFlag;
    public bool sceneClip;
    public bool gatherClip;
    public GameObject TitlecardObj;
    public List<TimelineClip> linkedChoiceClips;
    public List<string> linkedChoiceTags = new List<string>();
    public bool isMatched = true; // clips "match" to exposed ink tags, used to warn us in the editor

    public bool _played;
    public string choices;
    /// <summary>
    /// Wraps _played. The ink-state mixer sets it when the clip starts and resets it to false once
    /// the clip's weight drops to zero, so the clip can fire again on a later pass.
    /// </summary>
    public bool played
    {
        get { return _played; }
        set { _played = value; }
    }

    public override void OnPlayableCreate(Playable playable)
    {
        
    }

    public void SetupVO()
    {
        // Hands the clip's audio, lip-sync timeline, speaker and xTag to the active InkMaster, so
        // InkMaster.ActiveInstance must be set before this runs.
        InkMaster.ActiveInstance.SetupVOClip(audioClip, lipSynchTimeline, speaker, xTag);
    }
    
    /// <summary>
    /// Picks a length in fixed priority: the audio clip's length, then a positive customLength,
    /// then the phone wait setting for phone passages, else the no-VO wait setting. For example,
    /// with no audio and customLength 2.5 it returns 2.5 even when phonePassage is set, while
    /// customLength -1 (the default) or 0 falls through.
    /// </summary>
    public double GetClipLength()
    {
        if (audioClip != null )
        {
            return audioClip.length;
        }
        
        if (customLength > 0)
        {
            return customLength;
        } 
        
        if (phonePassage)
        {
            return Mgr_Settings.PhoneWaitTime;
        }

        return Mgr_Settings.NoVOWaitTime;
    }
}

[Serializable]
public class Ink_StateClip : PlayableAsset, ITimelineClipAsset
{
    public Ink_StateBehaviour template = new Ink_StateBehaviour ();
    public ExposedReference<GameObject> TitlecardObj;
    public ClipCaps clipCaps
    {
        get { return ClipCaps.None; }
    }

    public override Playable CreatePlayable(PlayableGraph graph, GameObject owner)
    {
        var playable = ScriptPlayable<Ink_StateBehaviour>.Create (graph, template);
        Ink_StateBehaviour clone = playable.GetBehaviour ();
        // Sets the resolved titlecard on the behaviour held by the new playable, where the mixer
        // reads it when showing or hiding titlecards.
        clone.TitlecardObj = TitlecardObj.Resolve(graph.GetResolver());

        return playable;
    }
}
