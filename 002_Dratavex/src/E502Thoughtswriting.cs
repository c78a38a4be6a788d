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
    /// Vertical positions for the roulettes, one entry per slot.
    /// </summary>
    public float[] RoulettePositionsY;

    public Transform RouletteParent;

    public Transform TextFieldsParent;

    public bool TranslateLabels;

    /// <summary>
    /// Label width applied to the roulettes.
    /// </summary>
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
    /// Running vertical layout cursor for the texts placed so far.
    /// </summary>
    public float _currentPositionY;

    /// <summary>
    /// Index of the choice group currently being shown.
    /// </summary>
    public int _currentChoiceGroupIndex;

    public CanvasGroup _canvasGroup;

    /// <summary>
    /// This minigame reports zero endings.
    /// </summary>
    public override int NumEndings => 0;

    public void Awake()
    {
    }

    public override void ChooseRandomEnding()
    {
    }

    protected override void BeginGameplay()
    {
    }

    public IEnumerator StartThoughtsWriting()
    {
        return default(IEnumerator);
    }

    /// <summary>
    /// With the default indentX of zero, the choice is placed without indentation.
    /// </summary>
    public void GoToChoice(string choiceName, float indentX = 0f)
    {
    }

    public void MakeRoulette(ThoughtChoiceGroup choiceGroup, float indentX = 0f)
    {
    }

    /// <summary>
    /// Returns a string for the given tag, or null.
    /// </summary>
    public string Localise(string tag)
    {
        return null;
    }

    public void HandleChoiceSelected(UiRoulette roulette)
    {
    }

    /// <summary>
    /// Coroutine, so it must be started with StartCoroutine to run.
    /// </summary>
    public IEnumerator ShowTexts(UiRoulette roulette)
    {
        return default(IEnumerator);
    }

    public IEnumerator FadeOutAndEnd()
    {
        return default(IEnumerator);
    }
}
