/*
 * A settings row that cycles through a list of text choices with left and right arrows, driven by
 * clicks or by the player-0 "SettingsLeft" and "SettingsRight" buttons while the row is selected.
 * Start fills the choices according to listType and picks the starting index. Each press moves the
 * index, plays gamepad feedback, applies the choice (only Language does so here) and refreshes the
 * label and arrow alphas.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Rewired;

public class SettingsItemList : SettingsItem
{
    public enum ListType
    {
        Unknown = 0,
        Language = 10,
        AudioMode = 20,
        GraphicsQuality = 30,
        FPS = 40,
        Resolution = 50
    }
    public ListType listType;

    [SerializeField] private TextMeshProUGUI textLabel;
    [SerializeField] private Image imgLeftButton;
    [SerializeField] private Image imgRightButton;
    [SerializeField] private float arrowOffAlpha = 0.2f;
    private List<string> choices = new List<string>();
    private int currentChoiceIndex;

    /// <summary>
    /// The index stays within 0..choices.Count-1. A press at either end leaves it unchanged but
    /// still plays feedback and reapplies; for example, with three choices at index 2, a right
    /// press keeps 2.
    /// </summary>
    public void UiPressArrow(bool clickLeft)
    {
        if (clickLeft && 0 < currentChoiceIndex)
            currentChoiceIndex--;
        else if (!clickLeft && currentChoiceIndex < choices.Count - 1)
            currentChoiceIndex++;

        if (clickLeft)
            Scr_GamepadManager.Instance.PlayGamepadFeedback(Scr_GamepadManager.SettingsListLeft, Dratavex.Side.Left);
        else
            Scr_GamepadManager.Instance.PlayGamepadFeedback(Scr_GamepadManager.SettingsListRight, Dratavex.Side.Right);

        switch (listType)
        {
            case ListType.Unknown:
                break;
            case ListType.Language:
                ApplyChangedLanguage();
                break;
            case ListType.AudioMode:
                break;
            case ListType.GraphicsQuality:
                break;
            case ListType.FPS:
                break;
            case ListType.Resolution:
                break;
        }

        SetLabel();
    }

    /// <summary>
    /// AudioMode, GraphicsQuality and FPS replace the list with fixed entries and a fixed start
    /// index, while Unknown leaves it empty.
    /// </summary>
    private void PopulateChoices()
    {
        choices.Clear();

        switch (listType)
        {
            case ListType.Language:
                PopulateLanguageList();
                break;
            case ListType.AudioMode:
                choices = new List<string> { "Stereo", "Surround" };
                currentChoiceIndex = 0;
                break;
            case ListType.GraphicsQuality:
                choices = new List<string> { "Low", "Medium", "High" };
                currentChoiceIndex = 2;
                break;
            case ListType.FPS:
                choices = new List<string> { "24", "Unlimited" };
                currentChoiceIndex = 0;
                break;
            case ListType.Resolution:
                PopulateResolutionList();
                break;
        }

        SetLabel();
    }

    /// <summary>
    /// The start index is the position whose entry maps back to the current Mgr_Settings.Language,
    /// and it stays 0 if none matches.
    /// </summary>
    private void PopulateLanguageList()
    {
        int i = 0;
        LocalisationManager.Language currentLanguage = Mgr_Settings.Language;
        currentChoiceIndex = 0;
        List<string> languageList = new List<string>(LocalisationManager.GetLanguageListHumanReadable());
        foreach (string language in languageList)
        {
            choices.Add(language);
            if (currentLanguage == LocalisationManager.StringToLanguage(LocalisationManager.GetLanguageFromHumanReadableString(language)))
                currentChoiceIndex = i;

            i++;
        }
    }

    /// <summary>
    /// Screen.resolutions can list the same size more than once at different refresh rates, so
    /// duplicate "WxH" texts are dropped; 1920x1080 at 60 and 144 Hz gives one entry.
    /// </summary>
    private void PopulateResolutionList()
    {
        foreach (Resolution resolution in Screen.resolutions)
        {
            string text = string.Format("{0}x{1}", resolution.width, resolution.height);
            if (!choices.Contains(text))
                choices.Add(text);
        }

        currentChoiceIndex = 0;
    }

    private void GetInitialSetting()
    { }

    /// <summary>
    /// Needs a non-empty choices list and an index inside it. Each arrow is fully opaque while a
    /// move in its direction is possible and drops to arrowOffAlpha at the matching end.
    /// </summary>
    private void SetLabel()
    {
        textLabel.text = choices[currentChoiceIndex];

        Color c = imgLeftButton.color;
        c.a = currentChoiceIndex > 0 ? 1f : arrowOffAlpha;
        imgLeftButton.color = c;

        c = imgRightButton.color;
        c.a = currentChoiceIndex < choices.Count - 1 ? 1f : arrowOffAlpha;
        imgRightButton.color = c;
    }

    private void ApplyChangedLanguage()
    {
        // The displayed name is turned back into a language string and then into the enum before
        // it goes to SetLanguage.
        string languageStr = LocalisationManager.GetLanguageFromHumanReadableString(choices[currentChoiceIndex]);
        LocalisationManager.Instance.SetLanguage(LocalisationManager.StringToLanguage(languageStr), false);
    }

    private void Start()
    {
        Initialise();

        PopulateChoices();
    }

    Player player;

    private void Update()
    {
        CheckSelected();

        // The player is fetched lazily and is retried each frame until Rewired returns one.
        if (player == null)
        {
            player = ReInput.players.GetPlayer(0);
        }

        if (isSelected && player != null)
        {
            // Left takes priority if both buttons go down in the same frame.
            if (player.GetButtonDown("SettingsLeft"))
            {
                UiPressArrow(true); // "Click" left
            }
            else if (player.GetButtonDown("SettingsRight"))
            {
                UiPressArrow(false); // "Click" right
            }
        }
    }
}
