/*
 * Drives a PlayableDirector through ink-tagged clips. The parallel tags and inkClips lists map a
 * tag to clip data holding start and end times, interstitials, choice points and wait times.
 * PlayClip sets the current clip and either runs a pre-clip interstitial or calls CallClip.
 * CallClip preloads the camera views the clip needs, and FinishCallClip then jumps the director,
 * plays, and hands control back to InkMaster. Update pauses the director at the clip's end, which
 * completes any running interstitial and continues or advances the ink. Clip bounds are stored
 * multiplied by 60 and compared with director time times 60.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Timeline;
using UnityEngine.Playables;

public class InkClipList : MonoBehaviour
{
    /// <summary>
    /// Parallel to inkClips: the index of a tag here is the index of its clip data. AddClipToList
    /// keeps both lists the same length.
    /// </summary>
    [SerializeField]
    public List<string> tags = new List<string>();
    [SerializeField]
    public List<InkClipData> inkClips = new List<InkClipData>();
    /// <summary>
    /// Clip deferred by CallInterstitialFirst and played by FinishInterstitial when that
    /// interstitial ends.
    /// </summary>
    private InkClipData clipAfterInt = null;

    private InkClipData currentClip;
    public InkClipData CurrentClip
    {
        get { return currentClip; }
        // Assigning a clip also copies its xTag into CurrentTag. A blank xTag is rejected there
        // with an error, so the previous tag remains.
        set
        {
            currentClip = value;
            CurrentTag = currentClip.xTag;
    #region DEBUG
            if(Application.isPlaying && Mgr_DebugTools.Instance != null)
            {
                Mgr_DebugTools.UID = CurrentTag;
            }
    #endregion
        }
    }    
    
    private string currentTag;
    public string CurrentTag
    {
        get { return currentTag; }
        set
        {
            if (value == null || value.Trim() == "")
            {
                Debug.LogError("do not set current Tag to blank!!!");
                return;
            }
            currentTag = value;
        }
    }
    #region float & double
    /// <summary>
    /// Both hold clip times in seconds multiplied by 60. A clip ending at 2.5 s stores 150, and
    /// Update compares that with Dir.time × 60.
    /// </summary>
    private double currentClipStart;
    private double currentClipEnd;    
    #endregion
    #region PlayableDirector & Timeline
    private PlayableDirector dir;
    private PlayableDirector Dir
    {
        get
        {
            // Fetched lazily so that calls made before Start, or in edit mode, still reach the
            // director.
            if (dir == null) dir = GetComponent<PlayableDirector>();

            return dir;
        }
    }

    /// <summary>
    /// Set when Update or ForceClipEnd pauses at a clip end. It makes the end handling run once per
    /// clip and lets Update resume play after a jump back before the end.
    /// </summary>
    private bool thisPaused;
    public bool ThisPaused { get => thisPaused; set => thisPaused = value; }
    public Ink_StateTrack inkTrack;
    private InterstitialTrack interstitialTrack;
    #endregion
    #region Bool Flags
    public bool playingInterstitialFirst = false;
    public bool playingInterstitialAfter = false;
    #endregion
    public bool PlayingInterstitial
    {
        get
        {
            if (playingInterstitialFirst || playingInterstitialAfter) return true;
            return false;
        }
    }

    public ProgressBar ProgressBar;
    void Start()
    {
        dir = GetComponent<PlayableDirector>();
        currentClipStart = 0;
        currentClipEnd = 0;
    }   
    private InkMaster inkMaster;
    public InkMaster InkMaster
    {
        get
        {
            // Looked up on the parent transform on first use, unless it has been assigned.
            if (inkMaster == null) inkMaster = transform.parent.GetComponent<InkMaster>();
            return inkMaster;
        }
        set => inkMaster = value;

    }
    public double GetStartTime()
    {
        // Uses the first clip's pre-clip interstitial start when it has one. An empty inkClips
        // list makes this index throw.
        InkClipData firstClip = inkClips[0];

        if (!firstClip.IntFirst) return firstClip.Start;

        return firstClip.IntFirstStart;
    }
    public double GetEndTime()
    {
        // Uses the last clip's post-clip interstitial end when it has one; this also needs a
        // non-empty list.
        InkClipData lastClip = inkClips[inkClips.Count - 1];

        if (!lastClip.IntAfter) return lastClip.End;

        return lastClip.IntAfterEnd;
    }
    private float debugShotLoadStartTime;
    void Update()
    {
        // Runs before the current-clip check so that pending view loads can finish a CallClip even
        // while no clip is current.
        CheckViewsThatNeedToLoad();

        if (currentClip == null) return;
        // A zero end means the bounds were never set, so they are taken from the current clip.
        if (currentClipEnd == 0)
        {
            SetStartAndEndClipTime(currentClip.Start, currentClip.End);
        }
        if (Dir.time * 60 < currentClipEnd)
        {
            // Resumes only if the director was paused by the end handling and no time travel is
            // running.
            if (thisPaused && !Mgr_PlayState.IsTimeTravelling())
            {
                thisPaused = false;

                Dir.Play();
            }
        }
        else
        {
            if (Dir.time * 60 >= currentClipEnd)
            {
                if (!thisPaused)
                {
                    // Snaps back exactly to the clip end before pausing, so any overshoot from the
                    // last frame is removed. Ending an interstitial here calls FinishInterstitial,
                    // which can start the next clip.
                    Dir.time = currentClipEnd / 60;
                    thisPaused = true;
                    Dir.Pause();
                    if (playingInterstitialFirst || playingInterstitialAfter)
                    {
                        FinishInterstitial();
                    }
                }
            }
        }
    }
    public void JumpTo(double seconds)
    {
        JumpTo(seconds, true);
    }
    /// <summary>
    /// Same end handling as Update, but applied at once regardless of the director's time.
    /// </summary>
    public void ForceClipEnd()
    {
        Dir.time = currentClipEnd / 60;
        thisPaused = true;
        Dir.Pause();
        if (playingInterstitialFirst || playingInterstitialAfter)
        {
            FinishInterstitial();
        }
    }
    public void JumpTo(double seconds, bool autoPlay)
    {
        // Takes director seconds, not the ×60 units used for the clip bounds.
        Dir.time = seconds;

        if (autoPlay) Dir.Play();
    }
 
    public InkClipData FindClip(string tag)
    {
        if (tag == null || tag == "")
        {
            Debug.LogError("TRYING TO PASS A BLANK TAG INTO FIND CLIP....");
            return null;
        }
        // IndexOf finds the first matching tag. AddClipToList never adds a duplicate tag, so at
        // most one clip matches.
        int find = tags.IndexOf(tag);
        if (find == -1)
        {
            Debug.LogError("no clip found for " + tag);
            return null;
        }

        return inkClips[find];

        
    }
    /// <summary>
    /// Linear search that returns the first clip with this DebugID, or null when none matches.
    /// </summary>
    public InkClipData FindClipByDebugID(int id)
    {
        for(int i = 0; i < inkClips.Count; i++)
        {
            if(inkClips[i].DebugID == id)
            {
                return inkClips[i];
            }
        }
        return null;
    }

    //this is the function to call to play a clip into the system, will handle all necessary edge cases
    public void PlayClip(InkClipData clip)
    {
        if (clip == null)
        {
            Debug.LogError("no clip passed");
            return;
        }
        // Setting CurrentClip first lets CallInterstitialFirst save it as the clip to play after a
        // pre-clip interstitial.
        CurrentClip = clip;
        if (!CheckForInterstitial(clip)) CallClip(CurrentClip);
    }    

    public void FindChoiceReactionClip(string reactionTag)
    {
        int find = tags.IndexOf(reactionTag);
        // With no reaction clip, or none with a post-clip interstitial, the choice-reaction flag
        // is cleared and the ink advances at once. Otherwise FinishInterstitial does that when the
        // interstitial ends.
        if (find == -1)
        {
            InkMaster.checkForChoiceReaction = false;
            InkMaster.AdvanceInk();
            return;
        }
        InkClipData crClip = inkClips[find];
        if (!CheckForChoiceReaction(crClip))
        {
            InkMaster.checkForChoiceReaction = false;
            InkMaster.AdvanceInk();
        }
    }

    private bool CheckForChoiceReaction(InkClipData clipData)
    {
        // Interstitials never play outside play mode or while rewinding.
        if (!Application.isPlaying) return false;

        if(Mgr_PlayState.Instance.TimeTravelState== Mgr_PlayState.TimeTravelStates.RWND)
        {
            return false;
        }

        if (clipData.IntAfter)
        {
            
            // The cached bounds are what CallInterstitialAfter reads, so they are set before
            // calling it.
            cachedIntClipStart = clipData.IntAfterStart;
            cachedIntClipEnd = clipData.IntAfterEnd;
            CallInterstitialAfter();
            return true;
        }
        return false;
    }
    private bool CheckForInterstitial(InkClipData clipData)
    {
        if (!Application.isPlaying) return false;

        if(Mgr_PlayState.Instance.TimeTravelState== Mgr_PlayState.TimeTravelStates.RWND)
        {
            return false;
        }

        // A post-clip interstitial is only cached and flagged on InkMaster here;
        // CallInterstitialAfter must be called later to play it.
        if (clipData.IntAfter)
        {
            cachedIntClipStart = clipData.IntAfterStart;
            cachedIntClipEnd = clipData.IntAfterEnd;
            InkMaster.WaitingToPlayInterstitial = true;
        }
        // True tells PlayClip not to call the clip now, because FinishInterstitial calls it once
        // the pre-clip interstitial ends.
        if (clipData.IntFirst)
        {
            CallInterstitialFirst(clipData.IntFirstStart, clipData.IntFirstEnd);
            return true;
        }
        return false;
    }
    #region Preloading
    private HashSet<View> viewsThatNeedToLoad;
    private InkClipData awaitingClip = null;
    private void CheckViewsThatNeedToLoad()
    {
        // A null set means no CallClip is waiting.
        if (viewsThatNeedToLoad == null) return;
        foreach (View view in viewsThatNeedToLoad)
        {
            if (view == null) continue;
            // Any view still loading keeps the clip waiting until a later Update. Null entries do
            // not block.
            if (!view.IsViewLoaded())
            {
                return;
            }
        }
        // Converts elapsed real seconds to 60 fps frames. For example, 0.05 s gives floor(3.0) = 3
        // frames.
        int totalFramesWaited = Mathf.FloorToInt(((Time.realtimeSinceStartup - debugShotLoadStartTime) * 60));
        if (totalFramesWaited > 0) { Debug.Log("waited " + totalFramesWaited + " frames for shot stream before jumping"); }
        // Cleared before FinishCallClip, so the finish runs once per CallClip.
        viewsThatNeedToLoad = null;
        FinishCallClip();
    }
    #endregion
    //calls the clip from ink script into the playable timeline
    public void CallClip(InkClipData clip)
    {
        viewsThatNeedToLoad = new HashSet<View>();

        // Uses the Dir property, which fetches the director if Start has not run yet.
        PlayableGraph graph = Dir.playableGraph;
        // The resolver used in AddViewToList needs a valid graph, so the graph is rebuilt if it
        // has not been built.
        if (!graph.IsValid())
        {
            Dir.RebuildGraph();
        }
        TimelineAsset asset = GetComponent<PlayableDirector>().playableAsset as TimelineAsset;
        TrackAsset shotTrack = TLTracksUtil.GetShotTrack(asset, true);
        IEnumerable<TimelineClip> clips = shotTrack.GetClips();
        foreach (TimelineClip curSearchingTimelineClip in clips)
        {
            // Collects the view of every shot clip whose time span contains the clip's start,
            // inclusive at both ends.
            if (clip.Start >= curSearchingTimelineClip.start && clip.Start <= curSearchingTimelineClip.end)
            {
                AddViewToList(curSearchingTimelineClip);
            }
        }
        if(viewsThatNeedToLoad.Count == 0)
        {
            // When no shot covers the start, the nearest shot starting at or after it is used. For
            // example, with start 10 and shots starting at 8, 12 and 15, the differences are −2
            // (skipped), 2 and 5, so the shot at 12 is chosen.
            double closestStartTime = 9.9999999E+07;
            TimelineClip closestClip = null;
            foreach(TimelineClip curSearchingTimelineClip in clips)
            {
                double thisSearchedClipsStartTime = curSearchingTimelineClip.start - clip.Start;
                if (thisSearchedClipsStartTime < 0) continue;
                if(thisSearchedClipsStartTime < closestStartTime)
                {
                    closestClip = curSearchingTimelineClip;
                    closestStartTime = thisSearchedClipsStartTime;
                }
            }
            if (closestClip != null)
            {
                AddViewToList(closestClip);
            }
        }
        foreach (View view in viewsThatNeedToLoad)
        {
            if (view == null) continue;
            view.PreloadView();
        }
        awaitingClip = clip;
        debugShotLoadStartTime = Time.realtimeSinceStartup;
        // When every view is already loaded, FinishCallClip runs right here, before CallClip
        // returns.
        CheckViewsThatNeedToLoad();



        void AddViewToList(TimelineClip curSearchingTimelineClip)
        {
            CAM_ShotSwitchClip shotAsset = curSearchingTimelineClip.asset as CAM_ShotSwitchClip;
            // Resolves the shot clip's exposed View reference through the director graph's
            // resolver.
            View temp = shotAsset.View.Resolve(Dir.playableGraph.GetResolver());
            viewsThatNeedToLoad.Add(temp);

        }
    }
    private void FinishCallClip()
    {
        
        // The awaiting clip becomes current only when its xTag is non-empty. Otherwise the
        // existing current clip is played.
        if(awaitingClip != null && awaitingClip.xTag != "") { CurrentClip = awaitingClip; }
        if (Mgr_Settings.Autoplay && !Mgr_PlayState.IsTimeTravelling())
        {
            InkMaster.SetWaitTime(CurrentClip.WaitTime);
        }
        SetStartAndEndClipTime(CurrentClip.Start, CurrentClip.End);
        // The stored start is in ×60 units, so dividing by 60 gives director seconds.
        Dir.time = currentClipStart / 60;
        thisPaused = false;
        Dir.Play();
        // Both branches record the clip in history. A choice point shows its choices and the ink
        // does not advance, while any other clip processes the ink content.
        if (!CurrentClip.ChoicePoint)
        {
            InkMaster.ProcessInkContent();
            AddCurrentClipToHistoryList();
            return;
        }
        AddCurrentClipToHistoryList();
        InkMaster.ShowChoices(CurrentClip.LLPassage);
    }
    public void AddCurrentClipToHistoryList()
    {
        // Clips whose ink content contains a special call are left out of the rewind history.
        if (!Helper_Ink.ContainsSpecialCall(InkMaster.CurrentInkContent, false))
        {
            GetComponent<Scr_RewindSystem>().AddClipToHistory(currentClip, InkMaster.PrevState);
        }
    }
    public void SetStartAndEndClipTime(double start, double end)
    {
        // Bounds are stored ×60; for example, start 1.5 and end 4 become 90 and 240. The progress
        // bar receives the end in plain seconds.
        currentClipStart = start * 60;
        currentClipEnd = end * 60;
        if (ProgressBar != null) ProgressBar.EndOfNextClip(end);
    }
    #region Ink Script
    public void AddClipToList(string tag, TimelineClip clip)
    {
        InkClipData clipData = new InkClipData();
        clipData.Initialise(clip);
        if (tags == null) Debug.LogError("tagstorage null");
        if (inkClips == null) Debug.LogError("clipstorage null");
        // The two lists must stay parallel, so nothing is added once their lengths differ.
        if (tags.Count != inkClips.Count)
        { 
            Debug.LogError("discrepancy found in clip list storage lists, not same length! big issue!");
            return;
        }
        int find = tags.IndexOf(tag);

        // A new tag is appended to both lists, while an existing tag has its clip data replaced in
        // place.
        if (find == -1) //didn't find
        {
            tags.Add(tag);
            inkClips.Add(clipData);
        }
        else   //found
        {
            inkClips[find] = clipData;
        }
    }
    public void RecompileAllClips(bool doInterstitials = true)
    {
        
        inkTrack = TLTracksUtil.GetInkTrack(GetComponent<PlayableDirector>().playableAsset as TimelineAsset, true);
        if (interstitialTrack == null) interstitialTrack = GetInterstitialTrack();
        

        // Both lists are emptied before the track check, so a timeline with no ink track leaves
        // them empty.
        tags.Clear();
        inkClips.Clear();
        if(inkTrack == null)
        {
            Debug.LogError("no ink track, cant recompile");
            return;
        }
        inkTrack.PopulateClipList(this);
        LinkChoicePointsToChoices(inkTrack);

        CheckForErrors();



        void CheckForErrors()
        {
            if (doInterstitials)
            {
                // Interstitial links are found only when asked for and when the timeline has an
                // interstitial track. The error check below runs in both cases.
                if (interstitialTrack != null) {interstitialTrack.FindLinks(inkTrack); }
            }
            
            inkTrack.CheckForIntErrors(interstitialTrack);
        }
    }
    public InterstitialTrack GetInterstitialTrack()
    {
        TimelineAsset asset = GetComponent<PlayableDirector>().playableAsset as TimelineAsset;
        foreach(TrackAsset track in asset.GetRootTracks())
        {
            // Matches on the exact runtime type name, so only a track of that exact class is
            // returned; the first such root track wins.
            if(track.GetType().ToString() == "InterstitialTrack")
            {
                return track as InterstitialTrack;
            }
        }
        Debug.Log("no interstitial track in this timeline!");
        return null;
    }

    private double cachedIntClipStart;
    private double cachedIntClipEnd;
    public void CallInterstitialFirst(double startTime, double endTime)
    {
        // Saves the clip that PlayClip just made current, so FinishInterstitial can call it
        // afterwards.
        clipAfterInt = currentClip;

        InkMaster.WipeSpeech(true);
        SetStartAndEndClipTime(startTime, endTime);
        JumpTo(startTime);
        playingInterstitialFirst = true;
        InkMaster.PlayingInterstitial = true;
        Mgr_PlayState.StartInterstitial(endTime - startTime);
        
        // When a search for the next choice is running, the interstitial is finished at once,
        // which goes on to call the deferred clip.
        if (Mgr_PlayState.IsLookingForNextChoice())
        {
            SkipInterstitial();
        }
    }
    public void SkipInterstitial()
    {
        FinishInterstitial();
    }
    /// <summary>
    /// A pre-clip interstitial continues into the saved clip, while a post-clip one either advances
    /// the ink (choice-reaction path) or continues it. With neither flag set, nothing happens.
    /// </summary>
    public void FinishInterstitial()
    {
        if (playingInterstitialFirst)
        {
            InkMaster.PlayingInterstitial = false;
            playingInterstitialFirst = false;
            CallClip(clipAfterInt);
        }
        else if (playingInterstitialAfter)
        {
            InkMaster.PlayingInterstitial = false;
            playingInterstitialAfter = false;
            if (InkMaster.checkForChoiceReaction)
            {
                InkMaster.checkForChoiceReaction = false;
                InkMaster.AdvanceInk();
            }
            else
            {
                InkMaster.Continue(false);
            }
            
        }
    }
    /// <summary>
    /// Clears every interstitial flag without calling a clip or moving the ink on.
    /// </summary>
    public void FinishIntNoAdvance()
    {
        InkMaster.PlayingInterstitial = false;
        playingInterstitialFirst = false;
        playingInterstitialAfter = false;
    }

    /// <summary>
    /// Plays the bounds cached by CheckForInterstitial or CheckForChoiceReaction, so one of those
    /// must run first.
    /// </summary>
    public void CallInterstitialAfter()
    {
        InkMaster.WipeSpeech(false);
        InkMaster.PlayingInterstitial = true;
        InkMaster.WaitingToPlayInterstitial = false;
        Mgr_PlayState.StartInterstitial(cachedIntClipEnd - cachedIntClipStart);
        SetStartAndEndClipTime(cachedIntClipStart, cachedIntClipEnd);
        JumpTo(cachedIntClipStart);
        playingInterstitialAfter = true;
        if (Mgr_PlayState.IsLookingForNextChoice())
        {
            SkipInterstitial();
        }
    }


    public void FinishRecompile()
    {

    }
    #region choicepoints
    public void LinkChoicePointsToChoices(TrackAsset track)
    {
        IEnumerable<TimelineClip> clips = track.GetClips();
        foreach (TimelineClip clip in clips)
        {
            Ink_StateClip inkAsset = clip.asset as Ink_StateClip;
            if (inkAsset.template.isChoicePoint == false) continue;
            if (inkAsset.template.linkedChoiceClips == null) inkAsset.template.linkedChoiceClips = new List<TimelineClip>();
            else inkAsset.template.linkedChoiceClips.Clear();
                        
            foreach(string tagForCrClip in inkAsset.template.linkedChoiceTags)
            {
                // Derives the choice-reaction tag by removing "X_" and appending "_cr" if absent;
                // for example, "X_door" becomes "door_cr". FindClip logs an error when that tag
                // has no clip.
                string clipTag = tagForCrClip.Replace("X_", "");
                if(!clipTag.Contains("_cr"))
                {
                    clipTag += "_cr";
                }
                FindClip(clipTag);

            }
        }
    }
    #endregion 
    #endregion 
}
