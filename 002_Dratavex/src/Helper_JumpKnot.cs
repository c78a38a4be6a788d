using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.SceneManagement;
using UnityEngine.Timeline;
using UnityEngine.Playables;

public class Helper_JumpKnot : MonoBehaviour
{
    public TMP_Dropdown dropdown;

    public void JumpTo() {
        JumpToKnot(dropdown.options[dropdown.value].text.Trim());
    }

    /// <summary>
    /// Jumps to a knot via the timeline magic. Try not to use this anywhere.
    /// </summary>
    public static void JumpToKnot(string knot) {
        PlayableDirector pd = InkMaster.ActiveInstance.PlayableDir;
        var tTrack = TLTracksUtil.GetKnotsTrack(pd.playableAsset as TimelineAsset, false);
        // Compares against the knot clip on the timeline. A knot name that has no clip leaves this
        // false, which means a forward jump.
        bool backwards = false;     // Is the knot before our current timeline pos
        foreach (var clip in tTrack.GetClips()) {
            if (clip.displayName == knot) {
                backwards = clip.start < pd.time;
                break;
            }
        }
        
        // The timeline position is always read, but story changes happen only in play mode.
        if (Application.isPlaying) {
            // Clean up various interruptions
            switch (Mgr_PlayState.Instance.GameState) {
                case Mgr_PlayState.GameStates.Playing:
                    if (InkMaster.ActiveInstance.PlayingInterstitial) {
                        InkMaster.ActiveInstance.ClipList.FinishIntNoAdvance();
                    }
                    break;
                case Mgr_PlayState.GameStates.InMinigame:
                    Mgr_PlayState.AbortMinigame();
                    break;

                // We're clearing choices anyway	
                case Mgr_PlayState.GameStates.Paused:
                case Mgr_PlayState.GameStates.SocialMediaPaused:
                default:
                    break;
            }

            // If we are at a choice, then we want to clear that
            if (Mgr_PlayState.Instance.WaitingForChoice) {
                Mgr_PlayState.Instance.WaitingForChoice = false;
                InkMaster.ActiveInstance.ChoiceTarget.HideAllChoicesScrub();
            }

            // Text messages are a little too complex and f'n huge to reliably recreate using ink, Pretty much just gonna have to recreate them manually in every scene, might change later tho
            if (Mgr_PlayState.InPhone()) {
                UIUtil.ExitPhone(false);
            }
            if (Mgr_PlayState.Instance.WaitingForTitlecard) {
                Mgr_PlayState.Instance.WaitingForTitlecard = false;
                Mgr_PlayState.Instance.HideTitlecard();
            }

            // Actually jump to the knot

            if (backwards) {
                // Reset variables and start a new story so all the variable states are set to default
                InkMaster.ActiveInstance.ResetVariables();
                InkMaster.ActiveInstance.NewStory();
            }

            // We preserve variable states but it also means we only get the right ink VAR values when jumping forward
            InkMaster.ActiveInstance.InkStory.ChoosePathString(knot);
            // The story is continued immediately so that the content of the target knot is shown.
            InkMaster.ActiveInstance.Continue(false);
        }
    }

    void Start()
    {
        RefreshKnots();
    }

    private void OnEnable() {
        SceneManager.sceneLoaded += OnSceneLoaded;
        dropdown.Select();
        RefreshKnots();
    }

    private void OnDisable() {
        SceneManager.sceneLoaded -= OnSceneLoaded;
    }

    private void OnSceneLoaded(Scene scene, LoadSceneMode mode) {
        RefreshKnots();
    }

    public void RefreshKnots() {
        var knots = Scr_DebugState.Instance.GetKnots();
        var temp = new List<TMP_Dropdown.OptionData>();
        foreach (string knot in knots) {
            temp.Add(new TMP_Dropdown.OptionData(knot));
        }
        // This replaces the whole option list, and the dropdown's selected index is kept as it is.
        dropdown.options = temp;
    }
}
