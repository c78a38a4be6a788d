/*
 * Builds a thought-writing sequence from ThoughtsData, starting one frame after gameplay begins
 * with a roulette for the first choice group. Picking an option lays that thought's lines out
 * below the text already shown and fades them in. It then spawns the roulette of the group named
 * by JumpToChoice, or fades the whole canvas out and finishes. _currentPositionY carries the
 * layout cursor across groups, and _currentChoiceGroupIndex links a roulette's selection to its
 * group and vertical slot.
 */
using System.Collections;
using Rewired;
using TMPro;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class E502Thoughtswriting : Scr_MinigameControl
{
    public ThoughtsData ThoughtsData;

    public GameObject ThoughtsRoulettePrefab;

    /// <summary>
    /// Indexed by choice-group index, so it needs at least as many entries as ThoughtChoiceGroups
    /// has.
    /// </summary>
    public float[] RoulettePositionsY;

    public Transform RouletteParent;

    public Transform TextFieldsParent;

    public bool TranslateLabels;

    public float RouletteLabelWidthOverride;

    public GameObject LyricsTextPrefab;

    public float LyricSpacingY;

    public float GroupSpacingY;

    public float LyricsIndentX;

    public float LyricsFadeInDuration;

    public float LyricsFadeInInitialDelay;

    public float LyricsFadeInSpacingDelay;

    public float LyricsFadeOutDuration;

    /// <summary>
    /// Moves only downward: it drops by LyricSpacingY for each line and by GroupSpacingY after each
    /// group.
    /// </summary>
    public float _currentPositionY;

    public int _currentChoiceGroupIndex;

    public CanvasGroup _canvasGroup;

    public override int NumEndings => 0;

    public void Awake()
    {
    }

    public override void ChooseRandomEnding()
    {
        FinishMinigame(-1);
    }

    protected override void BeginGameplay()
    {
        StartCoroutine(StartThoughtsWriting());
    }

    public IEnumerator StartThoughtsWriting()
    {
        yield return null;
        // Read here, and later faded out by FadeOutAndEnd.
        _canvasGroup = GetComponent<CanvasGroup>();
        GoToChoice(ThoughtsData.ThoughtChoiceGroups[0].ChoiceName);
    }

    public void GoToChoice(string choiceName, float indentX = 0f)
    {
        // choiceName must match a group's ChoiceName; otherwise FindIndex gives -1 and the
        // indexing on the next line throws.
        _currentChoiceGroupIndex = System.Array.FindIndex(ThoughtsData.ThoughtChoiceGroups, g => g.ChoiceName == choiceName);
        MakeRoulette(ThoughtsData.ThoughtChoiceGroups[_currentChoiceGroupIndex], indentX);
    }

    public void MakeRoulette(ThoughtChoiceGroup choiceGroup, float indentX = 0f)
    {
        UiRoulette roulette = Instantiate(ThoughtsRoulettePrefab, RouletteParent).GetComponent<UiRoulette>();
        roulette.GetComponent<RectTransform>().anchoredPosition = new Vector2(indentX, RoulettePositionsY[_currentChoiceGroupIndex]);
        // Each label is either localised from the choice's InkTag or taken from its raw Text.
        roulette.labelTexts = System.Array.ConvertAll(choiceGroup.Choices, c => TranslateLabels ? Localise(c.Choice.InkTag) : c.Choice.Text);
        roulette.focused = true;
        roulette.onRouletteOptionSelect = HandleChoiceSelected;
        roulette.Initialise();
        // Every label keeps its height but gets the fixed override width.
        foreach (RectTransform label in roulette.labelTransforms)
            label.sizeDelta = new Vector2(RouletteLabelWidthOverride, label.sizeDelta.y);
    }

    public string Localise(string tag)
    {
        // The string table is named "EP" plus the current episode number, and the tag is trimmed.
        // If the async lookup has not finished yet, the label gets null.
        var op = LocalizationSettings.StringDatabase.GetLocalizedStringAsync("EP" + Mgr_Progression.CurrentEpNumber, tag.Trim());
        return op.IsDone ? op.Result : null;
    }

    public void HandleChoiceSelected(UiRoulette roulette)
    {
        StartCoroutine(ShowTexts(roulette));
    }

    public IEnumerator ShowTexts(UiRoulette roulette)
    {
        // The roulette's selected option indexes into the choices of the group that spawned it.
        Thought thought = ThoughtsData.ThoughtChoiceGroups[_currentChoiceGroupIndex].Choices[roulette.selectedRouletteOption];
        // The lines fade in one after another, each under the last; the next choice waits for the
        // last fade.
        float delay = LyricsFadeInInitialDelay;
        Coroutine fade = null;
        foreach (ThoughtText line in thought.Lines)
        {
            RectTransform text = Instantiate(LyricsTextPrefab, TextFieldsParent).GetComponent<RectTransform>();
            // With _currentPositionY at 0, LyricSpacingY at 40 and GroupSpacingY at 60, two lines
            // sit at 0 and -40, and the next group starts at -140.
            text.anchoredPosition = new Vector2(LyricsIndentX, _currentPositionY);
            text.GetComponent<TextMeshProUGUI>().SetText(TranslateLabels ? Localise(line.InkTag) : line.Text);
            // With an initial delay of 1 and a spacing of 0.5, three lines begin fading at 1, 1.5
            // and 2 seconds.
            fade = StartCoroutine(Dratavex.CoroutineAnimations.FullFadeAllChildrenRectTransform(false, text, LyricsFadeInDuration, AnimationCurve.Linear(0f, 0f, 1f, 1f), delay, true));
            _currentPositionY -= LyricSpacingY;
            delay += LyricsFadeInSpacingDelay;
        }
        _currentPositionY -= GroupSpacingY;
        // If the thought has no lines, fade stays null and this waits one frame.
        yield return fade;

        if (string.IsNullOrEmpty(thought.JumpToChoice))
            yield return FadeOutAndEnd();
        else
            GoToChoice(thought.JumpToChoice);
    }

    public IEnumerator FadeOutAndEnd()
    {
        yield return Dratavex.CoroutineAnimations.FadeCanvasGroup(true, _canvasGroup, LyricsFadeOutDuration, pausable: true);
        FinishMinigame();
    }
}
