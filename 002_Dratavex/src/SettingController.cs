/*
 * Binds one settings widget (toggle, dropdown or slider, picked by settingType and the matching
 * sub-enum) to the values held in Mgr_Settings. At start it copies the current setting into the
 * widget; the public Change methods are UI event handlers that write the new value back and, for
 * audio, display and frame rate, apply it to the engine at once. The object destroys itself in
 * Awake when PC is false.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;
using static LocalisationManager;

public class SettingController : MonoBehaviour {

    public enum SettingType {
        toggle,
        option,
        percent
    }

    /// <summary>
    /// Unity serializes these fields as the explicit numbers, so renumbering a member changes which
    /// setting existing objects pick.
    /// </summary>
    public enum SettingOptionType {
        Unknown = 0,
        Language = 1,
        GraphicsQuality = 10,
        AntiAliasing = 20,
        Resolution = 30,
        ScreenMode = 40,
        FPS = 50
    }

    public enum SettingPercentType {
        Unknown = 0,
        MasterVolume = 10,
        MusicVolume = 20,
        VOVolume = 30,
        SFXVolume = 40,
        FontSize = 50,
        UIScale = 60,
        JoystickSensitivity = 70,
        ResistanceStrength = 80
    }

    public enum SettingToggleType {
        Unknown = 0,
        Autoplay = 1,
        PlayVO = 10,
        SlowDialogueMode = 20,
        GenerousTimer = 30,
        GridLines = 40,
        ToggleHaptics = 50
    }

    public SettingType settingType;
    public SettingOptionType settingOptionType;
    public SettingPercentType settingPercentType;
    public SettingToggleType settingToggleType;

    public TMP_Dropdown optionDropdown;
    public Toggle toggle;
    public Slider slider;
    public AudioMixer masterMixer;

    public bool PS4 = true;
    public bool PS5 = true;
    public bool PC = true;

    private void Awake() {
        if (!PC) { Destroy(transform.gameObject); }
    }

    IEnumerator Start() {
        if (Application.isEditor) { yield return null; } //this is to let localisationmanager spin up before this code runs
        InitialiseUI(); 
    }

    /// <summary>
    /// Setting toggle.isOn, dropdown.value or slider.value fires the widget's change event when the
    /// value differs, so the bound Change handler may run once here; only the language case uses
    /// SetValueWithoutNotify.
    /// </summary>
    void InitialiseUI() {
        switch (settingType) {
            case SettingType.toggle:
                // Unknown toggle types show off.
                bool val = false;

                switch (settingToggleType) {
                    case SettingToggleType.PlayVO:
                        val = Mgr_Settings.PlayVO;
                        break;
                    case SettingToggleType.Autoplay:
                        val = Mgr_Settings.Autoplay;
                        break;
                    case SettingToggleType.SlowDialogueMode:
                        val = Mgr_Settings.SlowDialogueMode;
                        break;
                    case SettingToggleType.GenerousTimer:
                        val = Mgr_Settings.GenerousTimer;
                        break;
                    case SettingToggleType.GridLines:
                        val = Mgr_Settings.GridLines;
                        break;
                    case SettingToggleType.ToggleHaptics:
                        val = Mgr_Settings.ToggleHaptics;
                        break;
                }
                toggle.isOn = val;
                return;
            case SettingType.option:
                string currentValue = "";

                switch (settingOptionType) {
                    case SettingOptionType.Language:
                        optionDropdown.ClearOptions();
                        optionDropdown.AddOptions(new List<string>(LocalisationManager.GetLanguageListHumanReadable()));

                        //Set the initial value of the settings language
                        string[] languages = System.Enum.GetNames(typeof(LocalisationManager.Language));
                        // The index found among the enum names is used as a dropdown index, so the
                        // human-readable list must follow enum order; with no match the selection
                        // is left as is.
                        for (int i = 0; i < languages.Length; i++) {
                            if (languages[i] == Mgr_Settings.Language.ToString()) {
                                optionDropdown.SetValueWithoutNotify(i);
                                break;
                            }
                        }
                        break;

                    case SettingOptionType.AntiAliasing:
                        // Sample count to dropdown index, the inverse of ChangeAntialiasing: 0→0,
                        // 2→1, 4→2, 8→3; counts 1 and 3 leave the dropdown unchanged.
                        switch (Mgr_Settings.Antialiasing) {
                            case 1: break;
                            case 3: break;
                            case 0: optionDropdown.value = 0; break;
                            case 2: optionDropdown.value = 1; break;
                            case 4: optionDropdown.value = 2; break;
                            case 8: optionDropdown.value = 3; break;
                        }
                        break;
                    case SettingOptionType.Resolution:
                        currentValue = Mgr_Settings.Resolution;
                        break;

                    case SettingOptionType.ScreenMode:
                        currentValue = Mgr_Settings.Resolution;
                        // Index 0 is fullscreen and 1 windowed, matching ChangeToggleFullscreen.
                        if (Mgr_Settings.ToggleFullscreen) {
                            optionDropdown.value = 0;
                        } else {
                            optionDropdown.value = 1;
                        }
                        break;

                    case SettingOptionType.FPS:
                        // Any frame rate other than 60 shows as "30".
                        if (Mgr_Settings.FrameRate == 60) {
                            currentValue = "60";
                        } else {
                            currentValue = "30";
                        }
                        break;

                    case SettingOptionType.GraphicsQuality:
                        break;
                }

                // Picks the option whose text equals currentValue; with several matches the last
                // wins, with none the dropdown keeps its value. A stored resolution must match an
                // option text exactly.
                for (int i = 0; i < optionDropdown.options.Count; i++) {
                    if (optionDropdown.options[i].text == currentValue) {
                        optionDropdown.value = i;
                    }
                }

                return;

            case SettingType.percent:

                // Unknown slider types get 1.
                float currentVal = 1f;

                switch (settingPercentType) {
                    case SettingPercentType.MasterVolume:
                        currentVal = Mgr_Settings.MasterVolume;
                        break;

                    case SettingPercentType.MusicVolume:
                        currentVal = Mgr_Settings.MusicVolume;
                        break;

                    case SettingPercentType.VOVolume:
                        currentVal = Mgr_Settings.VOVolume;
                        break;

                    case SettingPercentType.SFXVolume:
                        currentVal = Mgr_Settings.SFXVolume;
                        break;

                    case SettingPercentType.FontSize:
                        currentVal = Mgr_Settings.FontSize;
                        break;

                    case SettingPercentType.UIScale:
                        currentVal = Mgr_Settings.UIScale;
                        break;

                    case SettingPercentType.JoystickSensitivity:
                        currentVal = Mgr_Settings.JoystickSensitivity;
                        break;

                    case SettingPercentType.ResistanceStrength:
                        currentVal = Mgr_Settings.ResistanceStrength;
                        break;
                }

                slider.value = currentVal;

                return;
        }
    }
    #region toggles
    /// <summary>
    /// Walks the enum values in declaration order, so index 2 selects the third Language value; an
    /// index past the end changes nothing.
    /// </summary>
    public void ChangeLanguage(int i) {
        int itterate = 0;
        foreach (Language value in System.Enum.GetValues(typeof(LocalisationManager.Language))) {
            if (itterate++ == i) {
                LocalisationManager.Instance.SetLanguage(value, false);
                return;
            }
        }
    }

    public void ChangeSlowDialogueMode(bool val) {
        Debug.Log("SlowDialogueMode = " + val);
        Mgr_Settings.SlowDialogueMode = val;

        // Slow mode adds 3 seconds of extra dialogue wait; turning it off resets that to 0.
        if (Mgr_Settings.SlowDialogueMode) {
            Mgr_Settings.AdditionalDialogueWaitTime = 3f;
        } else {
            Mgr_Settings.AdditionalDialogueWaitTime = 0f;
        }
    }

    public void ChangeAutoplay(bool val) {
        Debug.Log("Autoplay changed from Settings controller "+val);
        Mgr_Settings.Autoplay = val;
    }

    public void ChangeGridLines(bool val) {
        Debug.Log("Gridlines = " + val);
        Mgr_Settings.GridLines = val;
    }

    public void ChangePlayVO(bool val) {
        Mgr_Settings.PlayVO = val;
        Debug.Log("play VO as " + Mgr_Settings.PlayVO);
    }

    public void ChangeToggleVsync(bool val) {
        Mgr_Settings.ToggleVsync = val;
    }

    /// <summary>
    /// Index 1 means windowed, any other index fullscreen; the mode is stored and applied to the
    /// screen immediately.
    /// </summary>
    public void ChangeToggleFullscreen(int i) {
        bool b = true;

        if (i == 1) { b = false; }

        Mgr_Settings.ToggleFullscreen = b;
        Screen.fullScreen = b;
    }
    #endregion
    #region Sliders
    /// <summary>
    /// Each volume handler stores the slider value and passes it unchanged to the named exposed
    /// mixer parameter, so the slider range must be in that parameter's units.
    /// </summary>
    public void ChangeMasterVolume(float val) {
        Mgr_Settings.MasterVolume = val;
        masterMixer.SetFloat("MasterVol", val);
        Debug.Log("mastervol set to " + val);
    }

    public void ChangeSFXVolume(float val) {
        Mgr_Settings.SFXVolume = val;
        masterMixer.SetFloat("SFXVol", val);
    }

    public void ChangeMusicVolume(float val) {
        Mgr_Settings.MusicVolume = val;
        masterMixer.SetFloat("MusicVol", val);
    }

    public void ChangeVOVolume(float val) {
        Mgr_Settings.VOVolume = val;
        masterMixer.SetFloat("VOVol", val);
    }

    public void ChangeGenerousTimer(bool val) {
        Mgr_Settings.GenerousTimer = val;
    }

    public void ChangeJoystickSensitivity(float val) {
        Mgr_Settings.JoystickSensitivity = val;
    }

    public void ChangeResistanceStrength(float val) {
        Mgr_Settings.ResistanceStrength = val;
    }
    #endregion
    #region Options
    public void ChangeGraphicsQuality(int i) {
        string optionName = optionDropdown.options[i].text;

        switch (optionName) {
            case "High":
                break;
            case "Medium":
                break;
            case "Low":
                break;
        }
    }

    /// <summary>
    /// Index to MSAA samples: 0→off, 1→2, 2→4, 3→8, setting the engine and the stored value
    /// together; other indices do nothing.
    /// </summary>
    public void ChangeAntialiasing(int i) {
        switch (i) {
            case 0:
                QualitySettings.antiAliasing = 0;
                Mgr_Settings.Antialiasing = 0;
                break;
            case 1:
                QualitySettings.antiAliasing = 2;
                Mgr_Settings.Antialiasing = 2;
                break;
            case 2:
                QualitySettings.antiAliasing = 4;
                Mgr_Settings.Antialiasing = 4;
                break;
            case 3:
                QualitySettings.antiAliasing = 8;
                Mgr_Settings.Antialiasing = 8;
                break;
        }
    }

    /// <summary>
    /// Chooses by option text, not index, so 30 and 60 may be listed in either order; other texts
    /// change nothing.
    /// </summary>
    public void ChangeFPS(int i) {
        string optionName = optionDropdown.options[i].text;

        switch (optionName) {
            case "60":
                Mgr_Settings.FrameRate = 60;
                Application.targetFrameRate = 60;
                break;
            case "30":
                Mgr_Settings.FrameRate = 30;
                Application.targetFrameRate = 30;
                break;
        }
    }

    /// <summary>
    /// Matches the trimmed option text against fixed "W x H" strings; e.g. "1920 x 1080 " sets
    /// 1920×1080 with the stored fullscreen flag. Unmatched text changes no resolution.
    /// </summary>
    public void ChangeResolution(int i) {
        string optionName = this.optionDropdown.options[i].text;
        switch (optionName.Trim()) {
            case "3840 x 2160":
                Screen.SetResolution(3840, 2160, Mgr_Settings.ToggleFullscreen);
                break;

            case "2560 x 1600":
                Screen.SetResolution(2560, 1600, Mgr_Settings.ToggleFullscreen);
                break;

            case "2560 x 1440":
                Screen.SetResolution(2560, 1440, Mgr_Settings.ToggleFullscreen);
                break;

            case "2048 x 1536":
                Screen.SetResolution(2048, 1536, Mgr_Settings.ToggleFullscreen);
                break;

            case "2048 x 1080":
                Screen.SetResolution(2048, 1080, Mgr_Settings.ToggleFullscreen);
                break;

            case "1920 x 1200":
                Screen.SetResolution(1920, 1200, Mgr_Settings.ToggleFullscreen);
                break;

            case "1920 x 1080":
                Screen.SetResolution(1920, 1080, Mgr_Settings.ToggleFullscreen);
                break;

            case "1768 x 992":
                Screen.SetResolution(1768, 992, Mgr_Settings.ToggleFullscreen);
                break;

            case "1680 x 1050":
                Screen.SetResolution(1680, 1050, Mgr_Settings.ToggleFullscreen);
                break;

            case "1600 x 1200":
                Screen.SetResolution(1600, 1200, Mgr_Settings.ToggleFullscreen);
                break;

            case "1680 x 1024":
                Screen.SetResolution(1680, 1024, Mgr_Settings.ToggleFullscreen);
                break;

            case "1280 x 768":
                Screen.SetResolution(1280, 768, Mgr_Settings.ToggleFullscreen);
                break;
        }

        // The untrimmed text is stored even when nothing matched, and InitialiseUI later looks it
        // up among option texts.
        Mgr_Settings.Resolution = optionName;
    }
    #endregion

    public void ChangeToggleHaptics(bool val) {
        Mgr_Settings.ToggleHaptics = val;
    }

    /// <summary>
    /// The slider value is truncated toward zero (2.7 → 2, −1.5 → −1) before ApplySettings pushes
    /// it out.
    /// </summary>
    public void ChangeFontScale(float val) {
        Mgr_Settings.FontSizeChange = (int)val;
        Mgr_Settings.ApplySettings();
    }

    public void ChangeUIScale(float val) {
        Mgr_Settings.UIScale = val;
        Mgr_Settings.ApplySettings();
    }
}
