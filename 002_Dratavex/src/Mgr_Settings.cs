using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Localization.Settings;
using UnityEngine.SceneManagement;
using UnityEngine.Localization;
#if UNITY_PS4
using UnityEngine.PS4;
#endif

/// <summary>
/// Game's settings manager - handles settings loading/setting on game launch, sends out updates on settings change, etc.
/// </summary>
[ExecuteInEditMode]
public class Mgr_Settings : MonoBehaviour
{
    #region VARIABLES: PARAMETERS
    private static Mgr_Settings instance;

    // Toggles
    public static bool FromGameplay = false;

    // Localisation
    public static LocalisationManager.Language Language = LocalisationManager.Language.en;

    // In-game values        
    private static bool autoplay = true;
    public static bool SlowDialogueMode;
    public static float AdditionalDialogueWaitTime;
    public static bool PlayVO = true;
    public static bool GridLines;

    // Graphics Options
    public static int FrameRate = 60;
    public static bool ToggleVsync = false;
    public static bool ToggleFullscreen = true;

    // Audio Options
    public static float MasterVolume = 1f;
    public static float SFXVolume = 1f;
    public static float MusicVolume = 1f;
    public static float VOVolume = 1f;

    // Control Options
    public static bool GenerousTimer = false;
    public static float GenerousTimerFactor = 2f;
    public static float JoystickSensitivity = 1f;
    public static float ResistanceStrength = 1f;

    // More graphics Options
    public static int Antialiasing = 2;
    public static string Resolution = "1920×1080";
    public static bool ToggleHaptics = true;
    public static int FontSizeChange = 0;
    public static float UIScale = 1f;

    // Non-player-facing vars
    public static bool VSScene = true;
    public static int FontSize = 16;

    public static float VOPaddingEnd = .4f;
    public static float VOPaddingStart = .1f;
    public static float MinWaitTime = 1f;
    public static float NoVOWaitTime = 1.5f;
    public static float PhoneWaitTime = 2f;

    private static float timeScale = 1f;

    public static Mgr_Settings Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<Mgr_Settings>();
            }
            return instance;
        }
    }

    public static bool Autoplay
	{
        get { return autoplay; }
		set
		{
            autoplay = value;
		}
	}

    public static float TimeScale
    {
        get{ return Mgr_Settings.timeScale; }
        set{ Mgr_Settings.timeScale = value; }
    }
    #endregion

    #region EVENTS: UI SCALING + FONT SIZE CHANGE
    public delegate void UIScaleChanged();
    public static event UIScaleChanged onUIScaleChanged;

    public delegate void FontSizeChanged();
    public static event FontSizeChanged onFontSizeChanged;
    #endregion


    #region APPLY SETTINGS
    public static void ApplySettings()
    {
        if (Application.isPlaying)
        {
            // Your code to be run every time a property value changes
            // To be driven by managerial delegates... and save everything we've edited
            onUIScaleChanged?.Invoke();
            onFontSizeChanged?.Invoke();
        }

        Mgr_Saves.SaveSettings(); // Writes to disk
    }
    #endregion

    #region SETTINGS MENU ENTRY/EXIT
    public void EnterSettingsMenu(bool fromGameplay = true)
    {
        FromGameplay = fromGameplay;

        SceneManager.LoadSceneAsync("Settings", LoadSceneMode.Additive);
    }

    public void ExitSettingsMenu()
    {
        SceneManager.UnloadSceneAsync("Settings");
    }
    #endregion

    #region UNITY EVENT FUNCS
    private void Awake()
    {
        if (instance == null || instance == this)
        {
            instance = this;
			if (Application.isPlaying)
			{
				DontDestroyOnLoad(transform.parent.gameObject);
			}
        }
		else if (Application.isPlaying)
		{
			Destroy(gameObject);
			return;
		}

        Time.timeScale = TimeScale;
    }
    #endregion

}
