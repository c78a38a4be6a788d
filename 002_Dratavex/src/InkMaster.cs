/*
 * Drives an Ink story for one scene: it loads the story from a text asset, advances it line by
 * line, sends each line to subtitles, phone or social-media views, and presents choice points with
 * voice-over and autoplay timing. The ActivateInstance coroutine does the setup: load the story,
 * wait for saves, apply saved data and variables, wait for AdvanceOnStart and preloaded views,
 * then hand a start callback to the level flow. Continue is the central step. It returns early
 * while any blocking flag is set; otherwise it pulls the next line, snapshots state JSON, and
 * calls AdvanceInk. AdvanceInk either consumes control lines and loops back into Continue, or asks
 * the clip list to play the matching clip. Mode flags that control lines set are consumed by the
 * next ShowChoices.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using Ink.Runtime;
using UnityEngine.Playables;
using UnityEngine.Timeline;
using UnityEngine.UI;
using UnityEngine.Localization;

/// <summary>
/// Because of ExecuteInEditMode, Start also runs outside play mode, which is why several paths
/// check Application.isPlaying.
/// </summary>
[ExecuteInEditMode]
[System.Serializable]
public class InkMaster : MonoBehaviour
{
    public enum OverrideTypes
    {
        NoOverride, Autoplay, NoAutoplay
    }

    private static InkMaster activeInstance;
    public static InkMaster ActiveInstance
    {
        get { return activeInstance; }
        set
        {
            // Assigning null is ignored, so a FindActiveInstance that finds nothing keeps the
            // previous instance.
            if (value != null) activeInstance = value;
        }
    }

    public bool AlsaVanPreviewMode;

    [SerializeField] TextAsset inkAsset;
    public TextAsset InkAsset
    {
        get { return inkAsset; }
        set { inkAsset = value; }
    }


    [SerializeField] Story _inkStory;
    public Story InkStory
    {
        get { return _inkStory; }
    }
    public bool atEnd;

    public string CurrentInkContent;
    public string CurrentSpeaker;
    public List<string> choiceList;

    public ChoicesMaster choiceTarget;
    public ChoicesMaster ChoiceTarget { get { return choiceTarget; } }


    [HideInInspector] public bool AffinityPoint;

    float waitTime;
    bool advanceOnStart = true;

    float timerDuration = 5;
    int defaultChoice = 1;

    [SerializeField] private PlayableDirector playableDir;
    public PlayableDirector PlayableDir
    {
        get
        {
            if (playableDir == null)
            {

                // The first lookup also caches the Scr_RewindSystem on the same object as the
                // director.
                playableDir = GetComponentInChildren<PlayableDirector>();
                if (playableDir != null)
                {
                    rewindSystem = playableDir.GetComponent<Scr_RewindSystem>();
                }
            }
            return playableDir;
        }
    }

    private Scr_RewindSystem rewindSystem;
    /// <summary>
    /// This goes through PlayableDir, so it relies on a PlayableDirector existing among the
    /// children.
    /// </summary>
    public Scr_RewindSystem RewindSystem { get { if (rewindSystem == null) { rewindSystem = PlayableDir.GetComponent<Scr_RewindSystem>(); } return rewindSystem; } }

    [SerializeField] InkClipList clipList;
    public InkClipList ClipList { get { return clipList; } set { clipList = value; } }

    public bool AdvanceOnStart
    {
        get { return advanceOnStart; }
        set { advanceOnStart = value; }
    }

    // used to delay vos
    private int voAbortThreshold = 3;
    private AudioClip nextVOClip;
    private TimelineAsset nextVoTimeline;
    private string nextVOSpeaker;
    private string nextVOtag;

    bool waitingToPlayInterstitial;
    public bool WaitingToPlayInterstitial
    {
        get { return waitingToPlayInterstitial; }
        set { waitingToPlayInterstitial = value; }
    }

    bool playingInterstitial;
    public bool PlayingInterstitial //sitution is on main ink line without scene change
    {
        get { return playingInterstitial; }
        set
        {
            playingInterstitial = value;
            // Only clearing the flag notifies Mgr_PlayState; setting it to true just stores the
            // value.
            if (!value) Mgr_PlayState.EndInterstitial();
        }
    }

    public bool checkForChoiceReaction;

    #region Registering stuff for next choice
    //-- Registering stuff for next choice
    string timerInfo;
    string durString;
    string choiceString;

    /// <summary>
    /// These flags are set by control lines, RegisterChoiceTimer and RegisterInteraction.
    /// ShowChoices or ShowChoicesScrub reads and resets them, so each applies to the next choice
    /// point only.
    /// </summary>
    bool nextChoiceTimed = false;
    bool nextChoiceInteraction = false;
    bool nextChoiceDice = false;
    bool nextChoiceBranch = false;
    bool nextChoiceTarot = false;
    bool nextChoiceCompass = false;

    string interactionName = "";
    #endregion

    #region state snapshot variables 
    /// <summary>
    /// Both hold story-state JSON. Continue moves currentState into prevState before taking a new
    /// snapshot, so PrevState is always one line behind.
    /// </summary>
    string prevState;
    string currentState;
    public string CurrentState
    {
        get { return currentState; }
    }
    public string PrevState
    {
        get { return prevState; }
    }
    #endregion

    string tempInkTag;
    string tempChoicetag;
    string emergencyBackupTag;

    public Helper_Ink.SpeechEffect CurrentSpeechEffect;

    public OverrideTypes OverrideType;

    public Mgr_PlayState.DialogueTypes dialogueType;
    public Scr_ContactPanel phoneContact;

    GameObject speechCanvas;
    public GameObject SpeechCanvas
    {
        get
        {
            if (speechCanvas == null)
            {
                // The canvas is found by name once and then cached. The subtitle controllers and
                // the choiceTarget fallback all depend on it.
                speechCanvas = GameObject.Find("SpeechCanvas");
            }
            return speechCanvas;
        }
        set
        {
            speechCanvas = value;
        }
    }


    DialogueSubtitles subtitlesController;
    public DialogueSubtitles SubtitlesController
    {
        get
        {
            if (subtitlesController == null)
            {
                subtitlesController = SpeechCanvas.GetComponentInChildren<DialogueSubtitles>();
            }
            return subtitlesController;
        }
        set
        {
            subtitlesController = value;
        }
    }

    DialogueLL llController;
    public DialogueLL LlController
    {
        get
        {
            if (llController == null)
            {
                llController = SpeechCanvas.GetComponentInChildren<DialogueLL>();
            }
            return llController;
        }
        set
        {
            llController = value;
        }
    }

    public bool OldMessagesChunk;

    // use this to block the main ink progression when the phone message is done
    public bool WaitingForPhoneClose;
    public bool WaitingForDotDotDotBubble;

    #region Autoplay controlling

    public LocalizedString stringRef;


    private bool advanceFromClipDuration;
    public bool AdvanceFromClipDuration
    {
        get
        {
            return advanceFromClipDuration;
        }
        set
        {
            // StartClipDurationTimer runs before the field is assigned. Its StopAutoplay guard
            // therefore still sees the old value and, when switching on, cancels the normal
            // autoplay timer.
            if (value)
            {
                StartClipDurationTimer();
            }
            else
            {
                // Switching back off restarts the normal autoplay timer, but only when the value
                // actually changes and no timer is already pending.
                if (autoplayCoroutine == null && value != advanceFromClipDuration)
                {
                    StartNewAutoplayTimer();
                }
            }
            advanceFromClipDuration = value;

        }
    }

    /// <summary>
    /// Holds the pending ContinueAfterTime routine. Continue stops it, so any advance, manual or
    /// automatic, cancels the queued auto-advance.
    /// </summary>
    public IEnumerator autoplayCoroutine;
    #endregion Autoplay controlling

    #region input triggered by delegate event
    public delegate void OnInputTrigger();
    public event OnInputTrigger onInputTrigger;

    public delegate void OnNewBubble();
    public event OnNewBubble onNewBubble;
    #endregion

    public static void FindActiveInstance()
    {
        ActiveInstance = FindObjectOfType<InkMaster>();
    }

    public void Start()
    {
        // Start keeps the first instance that runs. In play mode, ActivateInstance then makes this
        // one active regardless.
        if (activeInstance == null) activeInstance = this;

        WipeSpeech();
        Mgr_PlayState.Instance.WaitingForChoice = false;
        Mgr_PlayState.Instance.WaitingForTitlecard = false;
        WaitingForDotDotDotBubble = false;
        WaitingForPhoneClose = false;
        WaitingToPlayInterstitial = false;

        if (Application.isPlaying)
        {
            StartCoroutine(ActivateInstance(this));
        }
    }

    #region Store language variables when they update
    private void OnEnable()
    {
        if (Application.isPlaying)
        {
            if (LocalisationManager.Instance != null)
            {
                LocalisationManager.Instance.LanguageChanged += OnLanguageChanged;
            }
        }
    }
    private void OnDisable()
    {

        if (Application.isPlaying)
        {
            if (LocalisationManager.Instance != null)
            {
                LocalisationManager.Instance.LanguageChanged -= OnLanguageChanged;
            }
        }
    }

    void OnLanguageChanged()
    {
    }
    #endregion

    static IEnumerator ActivateInstance(InkMaster target)
    {
        float startWaitTime = GameTime.time;
        ActiveInstance = target;
        target.LoadStory();

        startWaitTime = GameTime.time;
        // Waits for save loading for up to 5 units of GameTime.time. On timeout it logs an error
        // and carries on with setup.
        while (Mgr_Saves.LoadState != Mgr_Saves.LoadStates.LoadDone)
        {
            yield return new WaitForEndOfFrame();
            if (GameTime.time - startWaitTime >= 5)
            {
                Debug.LogError("Inkmaster timed out while waiting for load");
                break;
            }
        }

        // Staged save data is applied only when not jumping straight to a knot.
        if (!Mgr_PlayState.EnterAtKnot)
        {
            Mgr_Saves.ApplyStagedData(target);
        }

        // Variables are read from the new story, then pushed back into it from the manager, and
        // only then are listeners attached, so setting up does not trigger them.
        Mgr_InkVariables.GetLocalInkVariables(target.InkStory);
        Mgr_InkVariables.Instance.VariablesToInk();
        Mgr_InkVariables.Instance.SetVariableListeners(target);

        if (Mgr_Saves.saveData == null)
        {
            PrettyPrint.pprint("no save data found, start fresh.", "Saves", "#ff6063", true, false, false, true);
        }
        else
        {
            Mgr_Saves.UnpackGlobalVariableString(Mgr_Saves.saveData.globalVariables);
        }


        Debug.Log("In inkmaster before building variable list");

        // The do-while waits at least one frame, even if AdvanceOnStart is already true.
        do
        {
            yield return null;
        }
        while (ActiveInstance.AdvanceOnStart == false);

        {
            if (ActiveInstance.OverrideType == OverrideTypes.Autoplay)
            {
                PrettyPrint.pprint("Overide autoplay to true", "Input", "#ff6063", true, false, false, true);
                Mgr_Settings.Autoplay = true;
            }
            else if (ActiveInstance.OverrideType == OverrideTypes.NoAutoplay)
            {
                Mgr_Settings.Autoplay = false;
                PrettyPrint.pprint("Overide autoplay to true", "Input", "#ff6063", true, false, false, true);
            }

            // The knot jump happens before the scene is revealed, and KnotTarget is cleared so
            // later loads don't reuse it.
            if (Mgr_PlayState.EnterAtKnot)
            {
                ActiveInstance.InkStory.ChoosePathString(Mgr_PlayState.KnotTarget);
                Mgr_PlayState.KnotTarget = null;
            }
            while (!SceneMaster.Instance.ViewController.AreAllViewsToPreloadReady())
            {
                yield return null;
            }

            // The level flow gets the callback that starts the story. For knot entry, Continue is
            // also called right away when the level flow reports it is not waiting to continue.
            Mgr_LevelFlow.Instance.ReadyToRevealNewScene(ActuallyStartOnceReady);

            if (Mgr_PlayState.EnterAtKnot)
            {
                Mgr_PlayState.EnterAtKnot = false;
                if (!Mgr_LevelFlow.Instance.WaitingToContinue())
                {
                    ActiveInstance.Continue();
                }
            }
        }
    }

    static void ActuallyStartOnceReady()
    {
        ActiveInstance.Continue();
    }



    #region Story loading

    void LoadStory()
    {
        NewStory();
    }

    public void NewStory()
    {
        if (inkAsset == null) Debug.LogError("inkasset is null");
        _inkStory = new Story(inkAsset.text);
        // Taking the first snapshot here gives the first Continue a value to move into prevState.
        currentState = InkStory.state.ToJson(); //store first snapshot
    }

    /// <summary>
    /// Clears only per-line display and blocking state. The story itself and the next-choice flags
    /// are left untouched.
    /// </summary>
    public void ResetVariables()
    {
        atEnd = false;
        CurrentInkContent = null;
        CurrentSpeaker = null;

        waitingToPlayInterstitial = false;
        playingInterstitial = false;
        checkForChoiceReaction = false;

        CurrentSpeechEffect = Helper_Ink.SpeechEffect.none;

        WaitingForPhoneClose = false;
        WaitingForDotDotDotBubble = false;
    }

    #endregion Story loading

    #region Advancing through the story 

    public void Continue(bool autoplay = false)
    {
        if (autoplayCoroutine != null)
        {
            StopCoroutine(autoplayCoroutine);
            autoplayCoroutine = null;
        }

        // Returns when no story is loaded. The Ink runtime's Object type converts to false when
        // null.
        if (!_inkStory) return;

        //handle the interstitials
        if (WaitingToPlayInterstitial)
        {
            Mgr_Audio.Instance.LipSynchCtrl.InterruptVO();
            clipList.CallInterstitialAfter();
            return;
        }

        //can the player advance the state
        if (Mgr_PlayState.Instance.WaitingForTitlecard)
        {
            return;
        }

        if (Mgr_PlayState.Instance.WaitingForChoice || PlayingInterstitial)
        {
            return;
        }

        if (WaitingForPhoneClose)
        {
            return;
        }

        // A manual advance during the typing bubble skips the bubble and uses up the input.
        // Autoplay leaves the bubble alone and keeps waiting.
        if (WaitingForDotDotDotBubble)
        {
            if (!autoplay)
            {
                WaitingForDotDotDotBubble = false;
                phoneContact.messageController.SkipDotDotDot();
            }
            return;
        }

        // There are three outcomes: more content, a choice point, or the end of the story.
        if (_inkStory.canContinue)
        {
            Mgr_Audio.Instance.LipSynchCtrl.InterruptVO();
            // Trimming turns whitespace-only lines into "", which AdvanceInk skips.
            CurrentInkContent = _inkStory.Continue().Trim();

            prevState = currentState;
            currentState = InkStory.state.ToJson(); //store snapshot

            // The affinity indicator fires once, on the next line after the flag is raised, and
            // the flag is then cleared.
            if (AffinityPoint)
            {
                AffinityPoint = false;
                Mgr_InkVariables.ActivateAffinityIndicator();
            }

            Helper_Ink.CheckTags();
            AdvanceInk();
        }
        else if (_inkStory.currentChoices.Count > 0)
        {
            AtChoicePoint();
        }
        else
        {
            ReachedEnd();
        }
    }

    public void AdvanceInk()
    {
        // Old-message backlog skips clips and control-line handling. DisplayPhoneMessage and
        // DisplaySocialMediaMessage call Continue after each message, so a whole backlog drains in
        // one chain of calls.
        if (OldMessagesChunk)
        {
            tempInkTag = Helper_Ink.GetLastIdentifyingTag(InkStory);
            ProcessInkContent();
            return;
        }

        // After FinishChoices, the line's first identifying tag plus "_cr" names the
        // choice-reaction clip; for example, tag "x1" looks up "x1_cr". The flag is not cleared
        // here.
        if (checkForChoiceReaction)
        {
            string tagToUse = Helper_Ink.GetFirstIdentifyingTag(_inkStory);
            tagToUse += "_cr";
            clipList.FindChoiceReactionClip(tagToUse);
            return;
        }


        // Empty and control lines are never displayed. Each one is consumed and Continue is called
        // again right away.
        if (CurrentInkContent == "")
        {
            Continue();
            return;
        }
        else if (CurrentInkContent.StartsWith("CHOICE TIMER"))
        {
            // For example, "CHOICE TIMER: 5, (1/3)" makes the next choice timed at 5 with default
            // choice 1 or 3.
            ActiveInstance.RegisterChoiceTimer(CurrentInkContent);
            Continue();
            return;
        }
        else if (CurrentInkContent.StartsWith("CHOICE DICE"))
        {
            nextChoiceDice = true;
            Continue();
            return;
        }
        else if (CurrentInkContent.StartsWith("CHOICE BRANCH"))
        {
            nextChoiceBranch = true;
            Continue();
            return;
        }
        else if (CurrentInkContent.StartsWith("CHOICE TAROT"))
        {
            nextChoiceTarot = true;
            Continue();
            return;
        }
        else if (CurrentInkContent.StartsWith("CHOICE COMPASS"))
        {
            nextChoiceCompass = true;
            Continue();
            return;
        }
        else if (CurrentInkContent.StartsWith("SCENE") || CurrentInkContent.StartsWith("SFX"))
        {
            Continue();
            return;
        }

        tempInkTag = Helper_Ink.GetLastIdentifyingTag(InkStory);

        // store the ink tag in case there's no srt tag in the xml
        if (tempInkTag != null && tempInkTag.Trim() != "") emergencyBackupTag = tempInkTag;
        clipList.PlayClip(clipList.FindClip(tempInkTag));
    }


    public void ProcessInkContent()
    {
        ProcessInkContent(CurrentInkContent);
    }

    public void StartNewAutoplayTimer(float overRide = -1)
    {
        autoplayCoroutine = ContinueAfterTime(overRide != -1 ? overRide : waitTime);
        StartCoroutine(autoplayCoroutine);
    }

    /// <summary>
    /// Lines that Helper_Ink treats as special calls stop here. Otherwise autoplay starts its
    /// timer, except in minigames, backlog and clip-duration mode.
    /// </summary>
    public void ProcessInkContent(string line)
    {
        if (Helper_Ink.ContainsSpecialCall(line, true)) return;

        if (Mgr_Settings.Autoplay)
        {
            if (Mgr_PlayState.Instance.GameState != Mgr_PlayState.GameStates.InMinigame && !OldMessagesChunk)
            {
                if (!AdvanceFromClipDuration)
                {
                    StartNewAutoplayTimer();
                }
            }
        }

        dialogueType = Helper_Ink.GetDialogueTypeFromTags(InkStory);


        // Empty-line markers blank the text. A timer is started even without autoplay, so the
        // blank line advances by itself.
        if (line.Contains("EMPTY LINE") || line.Contains("EMPTYLINE"))
        {
            line = "";
            if (!Mgr_Settings.Autoplay)
            {
                StartNewAutoplayTimer();
            }
        }

        ProcessDialogue(line);
    }

    public void StartClipDurationTimer()
    {
        StopAutoplay();
        // Cancels normal autoplay, then waits for the current clip's Duration, cast from double to
        // float.
        StartNewAutoplayTimer((float)ClipList.CurrentClip.Duration);
    }

    public void WipeScrub()
    {


        if (choiceTarget == null) choiceTarget = SpeechCanvas.GetComponentInChildren<ChoicesMaster>();
        if (choiceTarget.ChoicesOn) choiceTarget.HideAllChoicesScrub();

        WipeSpeech();
    }
    public void ScrubToContent(string speaker, string content, string scrubChoices)
    {
        if (choiceTarget == null) choiceTarget = SpeechCanvas.GetComponentInChildren<ChoicesMaster>();
        if (choiceTarget.ChoicesOn) choiceTarget.HideAllChoicesScrub();

        WipeSpeech();
        // The speaker is joined with ": " so ProcessDialogue can split it off again as it does for
        // ink lines.
        ProcessDialogue(speaker + ": " + content);

        if (scrubChoices != null) ShowChoicesScrub(GetChoiceListFromScrub(scrubChoices), false);
    }

    public void ProcessDialogue(string line)
    {
        // The speaker is split off only when the line has a colon. Otherwise CurrentSpeaker keeps
        // its previous value.
        if (line.Contains(":"))
        {
            CurrentSpeaker = Helper_Ink.GetSpeaker(line).Trim();
            line = Helper_Ink.RemoveSpeaker(line, CurrentSpeaker).Trim();
        }

        CurrentSpeechEffect = Helper_Ink.GetSpeechEffect(line);
        line = Helper_Ink.RemoveSpeechType(line, CurrentSpeechEffect);

        // For non-English languages the whole line is replaced by a translation keyed by tag.
        // Backlog lines use tempInkTag; other lines use the clip list's current tag.
        if (Mgr_Settings.Language != LocalisationManager.Language.en)
        {
            line = LocalisationManager.TranslateDialogue(OldMessagesChunk ? tempInkTag : ClipList.CurrentTag);
        }

        // In edit mode lines always go to regular subtitles, marked as coming from a scrub.
        if (!Application.isPlaying)
        {
            DisplayRegularDialogue(CurrentSpeaker, line, true);
            return;
        }

        // Dialogue types other than these three are not displayed.
        switch (dialogueType)
        {
            case Mgr_PlayState.DialogueTypes.Phone:
                DisplayPhoneMessage(CurrentSpeaker, line);
                break;
            case Mgr_PlayState.DialogueTypes.SocialMedia:
                DisplaySocialMediaMessage(CurrentSpeaker, line);
                break;
            case Mgr_PlayState.DialogueTypes.Regular:
                DisplayRegularDialogue(CurrentSpeaker, line);
                break;
            default:
                break;
        }
    }

    #region Subtitles handling
    public void DisplayRegularDialogue(string speaker, string content, bool fromScrub = false)
    {
        // Starting staged VO here ties voice-over to the moment the subtitle appears, rather than
        // to a delay.
        if (Application.isPlaying) PlayNextVO(true);

        // LL passages and preview mode use LlController. The other controller is cleared, so only
        // one subtitle view shows text.
        if (ClipList.CurrentClip.LLPassage || AlsaVanPreviewMode)
        {
            SubtitlesController.ClearSubtitles(true);
            LlController.DisplaySubtitles(speaker, content, fromScrub);
        }
        else
        {
            LlController.ClearSubtitles(true);
            SubtitlesController.DisplaySubtitles(speaker, content, fromScrub);
        }

        if (Application.isPlaying)
        {
            Mgr_Progression.Instance.AddHistoryLine(
            new Mgr_Progression.HistoryLine(content, speaker));
        }
    }
    public void DisplayDatabaseDialogue(string speaker, string content)
    {
        DisplayRegularDialogue(speaker, content);
    }
    #endregion

    #region Phone handling
    public void DisplayPhoneMessage(string speaker, string content)
    {
        // Lines with a speech effect are shown as regular spoken dialogue, even in phone or
        // social-media context.
        if (CurrentSpeechEffect != Helper_Ink.SpeechEffect.none)
        {
            DisplayRegularDialogue(speaker, content); //display VO line properties
            return;
        }

        ClearSubtitles();

        if (OldMessagesChunk)
        {
            // Backlog messages carry their tag, and Continue then pulls in the next backlog line.
            phoneContact.messageController.NewPhoneMessage(speaker, content, OldMessagesChunk, tempInkTag);
            Continue();
        }
        else phoneContact.messageController.NewPhoneMessage(speaker, content);

        if (Application.isPlaying)
        {
            Mgr_Progression.Instance.AddHistoryLine(new Mgr_Progression.HistoryLine(content, speaker, true));
        }
    }

    public void DisplaySocialMediaMessage(string speaker, string content)
    {
        if (CurrentSpeechEffect != Helper_Ink.SpeechEffect.none)
        {
            DisplayRegularDialogue(speaker, content); //display VO line properties
            return;
        }
        Mgr_Phone.SocialMediaSystem.MessageController.SpawnNewBubble(speaker, content, OldMessagesChunk);
        if (OldMessagesChunk)
        {
            Continue();
        }
    }
    #endregion

    #region Wiping text stuff
    public void WipeSpeech(bool playHideAnim = false)
    {
        CurrentSpeaker = "";
        ClearSubtitles(playHideAnim);
    }

    public void ClearSubtitles(bool playHideAnim = false)
    {
        SubtitlesController.ClearSubtitles(playHideAnim);
        LlController.ClearSubtitles(playHideAnim);
    }
    #endregion

    #region Choice point associated functions

    private void AtChoicePoint()
    {
        // WaitingForChoice blocks Continue until FinishChoices clears it.
        if (Mgr_PlayState.IsLookingForNextChoice())
        {
            Mgr_PlayState.Instance.GameState = Mgr_PlayState.GameStates.Paused;
        }


        Mgr_PlayState.Instance.WaitingForChoice = true;
        choiceList.Clear();
        choiceList = GetChoiceListFromInk();

        tempChoicetag = ClipList.CurrentTag;

        // try use the emergency backup to find the choice
        if (tempChoicetag == null || tempChoicetag.Trim() == "")
        {
            tempChoicetag = emergencyBackupTag;
        }

        // The choice clip tag is the line tag with "_ch" added unless already present; for
        // example, "b07" becomes "b07_ch".
        if (!tempChoicetag.Contains("_ch")) tempChoicetag += "_ch";
        clipList.PlayClip(clipList.FindClip(tempChoicetag));
    }

    private List<string> GetChoiceListFromInk()
    {
        // Returns null when there are no choices, rather than an empty list.
        if (_inkStory.currentChoices.Count <= 0)
        {
            Debug.LogError("tried to get choices but ther are none ...");
            return null;
        }

        List<string> newList = new List<string>();

        for (int i = 0; i < _inkStory.currentChoices.Count; i++)
        {
            Choice choice = _inkStory.currentChoices[i];
            newList.Add(choice.text);
        }

        return newList;
    }

    private List<string> GetChoiceListFromScrub(string scrubChoiceList)
    {
        // For example, "|* Go #t1|* Stay" splits into "", " Go #t1" and " Stay". Index 0 is
        // skipped, each entry is cut at '#' and trimmed, and blanks are dropped, giving "Go" and
        // "Stay".
        scrubChoiceList = scrubChoiceList.Replace("*", "");

        string[] tempChoicelist = scrubChoiceList.Split('|');

        List<string> newList = new List<string>();

        //for some reason there's always an empty one at 0
        for (int i = 1; i < tempChoicelist.Length; i++)
        {
            tempChoicelist[i] = tempChoicelist[i].Split('#')[0];
            tempChoicelist[i] = tempChoicelist[i].Trim();

            if (tempChoicelist[i] != "")
            {
                newList.Add(tempChoicelist[i]);
            }
        }
        return newList;
    }

    public void ShowChoices(bool llMode)
    {
        ShowChoices(choiceList, llMode);
    }

    public void ShowChoices(List<string> passedChoiceList, bool llMode)
    {
        if (_inkStory.currentChoices.Count <= 0) //should not be possible at all
        {
            Debug.LogError("called show choices but there are none?");
            return;
        }

        if (choiceTarget == null) choiceTarget = SpeechCanvas.GetComponentInChildren<ChoicesMaster>();

        // The mode flags are copied to the choice view and reset, so they affect this choice point
        // only.
        choiceTarget.diceMode = nextChoiceDice;
        nextChoiceDice = false;

        choiceTarget.branchMode = nextChoiceBranch;
        nextChoiceBranch = false;

        choiceTarget.tarotMode = nextChoiceTarot;
        nextChoiceTarot = false;

        choiceTarget.compassMode = nextChoiceCompass;
        nextChoiceCompass = false;

        if (nextChoiceTimed)
        {
            // SetTimer(-1, 0) means an untimed choice. A timed choice uses the duration and
            // default that RegisterChoiceTimer parsed.
            choiceTarget.SetTimer(timerDuration, defaultChoice);
            nextChoiceTimed = false;
        }
        else choiceTarget.SetTimer(-1, 0);

        if (nextChoiceInteraction)
        {
            // The interaction name is consumed with its flag, so the next choice point falls back
            // to simple choices.
            nextChoiceInteraction = false;
            choiceTarget.GenerateInteraction(passedChoiceList, interactionName);
            interactionName = null;
        }
        else
        {
            choiceTarget.GenerateChoicesSimple(passedChoiceList, llMode);
        }
    }


    public void ShowChoicesScrub(List<string> passedChoiceList, bool llMode)
    {
        if (choiceTarget == null) choiceTarget = SpeechCanvas.GetComponentInChildren<ChoicesMaster>();

        choiceTarget.diceMode = nextChoiceDice;
        nextChoiceDice = false;

        choiceTarget.branchMode = nextChoiceBranch;
        nextChoiceBranch = false;

        choiceTarget.tarotMode = nextChoiceTarot;
        nextChoiceTarot = false;

        choiceTarget.compassMode = nextChoiceCompass;
        nextChoiceCompass = false;


        // Scrubbed choices are never timed or interaction-based, but they still consume the mode
        // flags.
        choiceTarget.SetTimer(-1, 0);
        choiceTarget.GenerateChoicesScrub(passedChoiceList, llMode);
    }

    #endregion

    public void ReachedEnd()
    {
        atEnd = true;
        WipeSpeech();
        Mgr_LevelFlow.Instance.EndThisScene();
    }

    public void FinishChoices(int choice)
    {
        Debug.Log("finish choice in ink");
        // The choice is applied before saving, so the save includes it. WaitingForChoice has to be
        // cleared before Continue, or Continue would return early.
        _inkStory.ChooseChoiceIndex(choice);
        Mgr_Saves.SaveGameplay();
        Mgr_PlayState.Instance.WaitingForChoice = false;
        checkForChoiceReaction = true;
        Continue();
    }
    #endregion Advancing through the story 

    #region setting time and autoplay stuff
    public void SetWaitTime(double t = -1)
    {
        waitTime = (float)t;

        // An argument of -1 derives the time from the text length. For example, 50 characters give
        // 1.5 + 1.0 = 2.5, before the padding settings are added and the MinWaitTime floor is
        // applied.
        if (waitTime == -1)
        {
            waitTime = 1.5f + CurrentInkContent.Length * 0.02f;
        }

        waitTime = waitTime + Mgr_Settings.VOPaddingEnd + Mgr_Settings.VOPaddingStart + Mgr_Settings.AdditionalDialogueWaitTime;

        if (waitTime < Mgr_Settings.MinWaitTime) waitTime = Mgr_Settings.MinWaitTime;
    }

    public void StopAutoplay()
    {
        // In clip-duration mode this does nothing, so that timer keeps running.
        if (AdvanceFromClipDuration) return;
        if (autoplayCoroutine != null) StopCoroutine(autoplayCoroutine);
        autoplayCoroutine = null;
    }

    IEnumerator ContinueAfterTime(float t)
    {
        float timeCount = 0;

        while (timeCount < t)
        {
            // Time spent paused does not count. When the time is up, the routine advances as
            // autoplay, which does not skip typing bubbles.
            if (!Mgr_PlayState.IsPaused()) timeCount += Time.deltaTime;
            yield return null;
        }
        Continue(true);
    }
    #endregion

    #region Different spawn methods and delegate input handlers
    public void InputTrigger()
    {
        // Input is ignored in clip-duration mode. Subscribers to onInputTrigger take the input
        // instead of advancing, and backlog ignores it.
        if (AdvanceFromClipDuration) return;


        if (onInputTrigger != null) { onInputTrigger(); return; }

        if (OldMessagesChunk) return;

        Continue();
    }

    public void BubbleDone()
    {
        // When the play state is looking for the next choice, a finished bubble advances after a
        // 0.2 pausable-second buffer.
        if (Mgr_PlayState.IsLookingForNextChoice()) StartCoroutine(ContinueToChoiceBuffer());
    }

    IEnumerator ContinueToChoiceBuffer()
    {
        yield return new Dratavex.PausableWaitForSeconds(0.20f);
        Continue();
    }

    public void RegisterInteraction(string i)
    {
        // Flags the next choice point as an interaction with this name, then advances to reach it.
        nextChoiceInteraction = true;
        interactionName = i;
        Continue();
    }
    #endregion

    #region misc functions
    public void Reset()
    {
        _inkStory.ResetState();
    }

    public void ResetCallStack()
    {
        if (_inkStory == null)
        {
            // Rebuilds the story from inkAsset if none exists before resetting its callstack.
            ReassignStory();
        }
        _inkStory.ResetCallstack();
    }

    public void ReassignStory(TextAsset story)
    {
        InkAsset = story;
        Debug.Log((inkAsset).name);
        // Replaces the story but leaves the currentState and prevState snapshots as they were.
        _inkStory = new Story(inkAsset.text);
    }

    public void ReassignStory()
    {
        _inkStory = new Story(inkAsset.text);
    }

    public void RegisterChoiceTimer(string timerLine)
    {
        nextChoiceTimed = true;
        // Reads the text after the first ':' as "duration, choice". A choice in parentheses, such
        // as "(1/3)", has its brackets stripped and one option picked at random with Random.Range
        // over all entries.
        timerInfo = timerLine.Split(':')[1].Trim();

        durString = timerInfo.Split(',')[0].Trim();
        choiceString = timerInfo.Split(',')[1].Trim();


        timerDuration = float.Parse(durString);

        if (choiceString.StartsWith("("))
        {
            choiceString = choiceString.Substring(0, choiceString.Length - 1).Substring(1);
            string[] possibleDefaultChoice = choiceString.Split('/');

            defaultChoice = int.Parse(possibleDefaultChoice[UnityEngine.Random.Range(0, possibleDefaultChoice.Length)]);
        }
        else
        {
            defaultChoice = int.Parse(choiceString);
        }
    }

    /// <summary>
    /// Stages VO for PlayNextVO, which plays it only once this tag equals ClipList.CurrentTag.
    /// </summary>
    public void SetupVOClip(AudioClip audioclip, TimelineAsset lipSynchTimeline, string speaker, string xtag)
    {
        nextVOClip = audioclip;
        nextVoTimeline = lipSynchTimeline;
        nextVOSpeaker = speaker;
        nextVOtag = xtag;
    }

    Coroutine nextVOcoroutine;
    int voTryCount;
    // hook into the ink progression instead of delay timer, because the delay didnt always work
    public void PlayNextVO(bool fromInkProgression = false)
    {
        // A call from ink progression resets the retry count, so each new line gets fresh retries.
        if (fromInkProgression)
        {
            if (nextVOcoroutine != null)
                StopCoroutine(nextVOcoroutine);
            voTryCount = 0;
        }

        // While the tags differ, it retries at the end of each frame, up to voAbortThreshold
        // times.
        if (nextVOtag != ClipList.CurrentTag)
        {
            StartCoroutine(WaitForVOToLoad());
            return;
        }

        StartCoroutine(VoClip(nextVOClip, nextVoTimeline, nextVOSpeaker));
    }
    public void PlayVOClip(AudioClip audioclip, TimelineAsset lipSynchTimeline, string speaker)
    {
        StartCoroutine(VoClip(audioclip, lipSynchTimeline, speaker));
    }

    IEnumerator WaitForVOToLoad()
    {
        voTryCount += 1;
        yield return new WaitForEndOfFrame();

        if (voTryCount <= voAbortThreshold)
        {
            PlayNextVO();
        }
    }

    IEnumerator VoClip(AudioClip audioClip, TimelineAsset lipSynchTimeline, string speaker)
    {
        // Waits VOPaddingStart pausable seconds, then prefers the lip-sync timeline over the plain
        // audio clip.
        yield return new Dratavex.PausableWaitForSeconds(Mgr_Settings.VOPaddingStart);
        if (lipSynchTimeline != null)
        {
            Mgr_Audio.Instance.LipSynchCtrl.PlayLipSynch(lipSynchTimeline, speaker);
        }
        else if (audioClip != null)
        {
            Mgr_Audio.Instance.VoiceOver.PlayVOClip(audioClip);
        }
    }

    public void LoadSaves(string state)
    {
        // Overwrites the live story state from JSON, such as a CurrentState snapshot.
        _inkStory.state.LoadJson(state);
    }
    #endregion
}
