/*
 * Drives the first-launch sequence as a single coroutine started by StartFtux. With game input
 * disabled, it waits for the background textures, fades in the logo and waits for Start. It then
 * offers a settings prompt that can load the Settings scene additively and wait for its back
 * button, shows a choices card, and fades the background to opaque. Finally it asks the level flow
 * manager to load the first scene. The object survives scene loads, and FinishFtux fades both
 * ambience tracks and destroys it.
 */
using System.Collections;
using Rewired;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class FtuxController : MonoBehaviour
{
    [Header("FTUX flow properties")]
    [SerializeField]
    private AnimationCurve ftuxFadeInCurve;
    [SerializeField]
    private AnimationCurve logoFadeOutCurve;
    [SerializeField]
    private AnimationCurve settingsFadeInCurve;
    [SerializeField]
    private AnimationCurve choicesFadeInCurve;

    [Header("Audio")]
    [SerializeField]
    private AnimationCurve ftuxAudioFadeOutCurve;
    [SerializeField]
    private float ftuxAudioFadeOutTime = 5f;
    [SerializeField]
    private float ftuxAudioFadeOutTimeFast = 0.5f;

    [Header("Prefab references")]
    [SerializeField]
    private Camera ftuxCam;
    [SerializeField]
    private Image backgroundFade;
    [SerializeField]
    private Image foregroundFade;
    [SerializeField]
    private CanvasGroup mainCanvasGroup;
    [SerializeField]
    private CanvasGroup logoCanvasGroup;
    [SerializeField]
    private CanvasGroup settingsCanvasGroup;
    [SerializeField]
    private CanvasGroup choicesCanvasGroup;
    [SerializeField]
    private GameObject objTitleBackground;

    [SerializeField]
    private UiSelectable4WayButton btnStart;

    [SerializeField]
    private UiSelectable4WayButton btnSettingsYes;
    [SerializeField]
    private UiSelectable4WayButton btnSettingsNo;
    
    [SerializeField]
    private TextMeshProUGUI loadingText;

    [HideInInspector]
    public Scene splashScene;

    public GameObject backgroundHolder;

    private bool pressedStart = false;

    // ==================================================================================================================

    private bool playerChoseSettingsOption = false;
    private bool doShowSettings = false;
    private bool finishedSettings = false;

    // ==================================================================================================================

    RewiredInputButton startInputButton;

    void OnEnable()
    {
        // Paired with the removal in OnDisable, which also runs when FinishFtux destroys this
        // object.
        SceneManager.sceneLoaded += OnSceneLoaded;
    }

    // ==================================================================================================================

    public void StartFtux()
    {
        StartCoroutine(I_FTUX());
    }

    void FinishFtux(bool fastAudioFade = false)
    {
        var primaryAudio = Mgr_AudioPersistant.Instance.mainAmbienceCtrl1;
        var secondaryAudio = Mgr_AudioPersistant.Instance.mainAmbienceCtrl2;
        
        // Both ambience controllers fade their current clip with the same curve, over 0.5 s on the
        // fast path or 5 s otherwise, by default.
        primaryAudio.FadeOutClip(primaryAudio.CurrentSource.clip, fastAudioFade ? ftuxAudioFadeOutTimeFast : ftuxAudioFadeOutTime, ftuxAudioFadeOutCurve);
        secondaryAudio.FadeOutClip(secondaryAudio.CurrentSource.clip, fastAudioFade ? ftuxAudioFadeOutTimeFast : ftuxAudioFadeOutTime, ftuxAudioFadeOutCurve);

        Destroy(gameObject);
    }

    public void UiPressFtuxStartButton()
    {
        // These UI callbacks only set flags; the coroutines poll them each frame.
        pressedStart = true;
    }

    public void UiPressSettingsYes()
    {
        playerChoseSettingsOption = true;
        doShowSettings = true;
    }

    public void UiPressSettingsNo()
    {
        playerChoseSettingsOption = true;
        doShowSettings = false;
    }

    void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        // Any scene load undoes the input lock set at the start of I_FTUX and tells the active
        // InkMaster to advance on start.
        if (Scr_InputMaster.Instance != null) Scr_InputMaster.Instance.enabled = true;
        if (InkMaster.ActiveInstance != null) InkMaster.ActiveInstance.AdvanceOnStart = true;

        // Settings and Title scenes belong to this flow. Any other loaded scene ends it early with
        // the fast audio fade.
        if (!scene.name.Contains("Settings") && !scene.name.Contains("Title"))
        {
            FinishFtux(true); // Kill this script
        }
    }

    private IEnumerator I_FTUX()
    {
        Scr_InputMaster.Instance.enabled = false;

        yield return I_WaitForTextureStream();
        yield return I_FadeInMainLogo();

        yield return I_ShowSettingsPrompt();
        yield return I_ShowChoicesMatter();

        // Final fade to opaque, matching I_FadeBgLayer(true). The curve's last key time sets the
        // length. GameTime stops while paused, so the fade does too, and alpha is forced to 1
        // afterwards because the last sample may fall short.
        Color clr = backgroundFade.color;

        var startTime = GameTime.time;
        var totalTime = settingsFadeInCurve[(settingsFadeInCurve.length - 1)].time;
        float elapsed = 0f;

        while (elapsed < totalTime)
        {
            elapsed = GameTime.time - startTime;

            clr.a = settingsFadeInCurve.Evaluate(elapsed);
            backgroundFade.color = clr;
            yield return null;
        }
        clr.a = 1.0f;
        backgroundFade.color = clr;

        // The FTUX camera is turned off once the screen is covered.
        ftuxCam.enabled = false;

        loadingText.text = "Loading...";

        Mgr_LevelFlow.Instance.LoadScene("E1_01_Morning", AfterFirstSceneLoad);
    }

    /// <summary>
    /// splashScene is public but hidden in the Inspector, so other code must set it before this
    /// runs.
    /// </summary>
    private void AfterFirstSceneLoad()
    {
        // Solely for safety.
        SceneManager.UnloadSceneAsync(splashScene);

        FinishFtux();
    }

    private IEnumerator I_WaitForTextureStream()
    {
        // Requests a load of every sprite texture under backgroundHolder, then polls each frame
        // until View reports all of them loaded.
        var backgroundTextures = View.GetAllSpriteTexturesInChildren(backgroundHolder);

        foreach (var bgTex in backgroundTextures)
        {
            View.LoadOrUnloadTexture(bgTex, true);
        }

        while (!View.AreTexturesLoaded(backgroundTextures))
        {
            yield return null;
        }
    }

    private IEnumerator I_FadeInMainLogo()
    {
        // The logo group becomes fully opaque at once; the visible reveal comes from
        // foregroundFade. Its alpha follows ftuxFadeInCurve, is then forced to 0, and it stops
        // blocking clicks so the Start button can be used.
        logoCanvasGroup.alpha = 1.0f;
        logoCanvasGroup.blocksRaycasts = true;

        Color clr = foregroundFade.color;

        var startTime = GameTime.time;
        var totalTime = ftuxFadeInCurve[(ftuxFadeInCurve.length - 1)].time;
        float elapsed = 0f;

        objTitleBackground.SetActive(true);
        btnStart.SetSelectedStyle();

        while (elapsed < totalTime)
        {
            elapsed = GameTime.time - startTime;

            clr.a = ftuxFadeInCurve.Evaluate(elapsed);
            foregroundFade.color = clr;
            yield return null;
        }
        clr.a = 0.0f;
        foregroundFade.color = clr;
        foregroundFade.raycastTarget = false;

        logoCanvasGroup.interactable = true;
        btnStart.enabled = true;

        btnStart.active = true;
        btnStart.focused = true;
        // Cleared here so that a press made before the button became active is ignored.
        pressedStart = false;

        while (!pressedStart)
        {
            yield return null;
        }
        logoCanvasGroup.interactable = false;

        startTime = GameTime.time;
        totalTime = logoFadeOutCurve[(logoFadeOutCurve.length - 1)].time;
        elapsed = 0f;

        while (elapsed < totalTime)
        {
            elapsed = GameTime.time - startTime;
            logoCanvasGroup.alpha = logoFadeOutCurve.Evaluate(elapsed);
            yield return null;
        }

        logoCanvasGroup.alpha = 0.0f;
        logoCanvasGroup.blocksRaycasts = false;
        logoCanvasGroup.interactable = false;
    }

    private IEnumerator I_FadeBgLayer(bool fadingIn = true)
    {
        Color clr = backgroundFade.color;

        var startTime = GameTime.time;
        var totalTime = settingsFadeInCurve[(settingsFadeInCurve.length - 1)].time;
        float elapsed = 0f;

        while (elapsed < totalTime)
        {
            elapsed = GameTime.time - startTime;

            // Fading out inverts the same curve over the same length.
            clr.a = fadingIn ? settingsFadeInCurve.Evaluate(elapsed) : 1.0f - settingsFadeInCurve.Evaluate(elapsed);
            backgroundFade.color = clr;
            yield return null;
        }
        clr.a = fadingIn ? 1 : 0;
        backgroundFade.color = clr;
    }

    private IEnumerator I_ShowSettingsPrompt()
    {
        // Show the UI.
        settingsCanvasGroup.alpha = 1.0f;
        settingsCanvasGroup.blocksRaycasts = true;

        btnSettingsNo.enabled = true;
        // No is focused and styled as selected by default.
        btnSettingsNo.focused = true;
        btnSettingsNo.SetSelectedStyle();
        btnSettingsYes.enabled = true;

        var startTime = GameTime.time;
        var totalTime = settingsFadeInCurve[(settingsFadeInCurve.length - 1)].time;
        float elapsed = 0f;

        while (elapsed < totalTime)
        {
            elapsed = GameTime.time - startTime;
            var frac = settingsFadeInCurve.Evaluate(elapsed);
            settingsCanvasGroup.alpha = frac;
            yield return null;
        }
        settingsCanvasGroup.alpha = 1.0f;
        // The buttons become clickable only after the fade-in completes.
        settingsCanvasGroup.interactable = true;


        // Wait for the player to pick.
        while (!playerChoseSettingsOption)
        {
            yield return null;
        }

        // The player made a choice, hide the settings prompt.
        settingsCanvasGroup.alpha = 0.0f;
        settingsCanvasGroup.blocksRaycasts = false;
        settingsCanvasGroup.interactable = false;

        // If it was a yes, show the main settings.
        if (doShowSettings)
        {
            // The load is additive, so the current scenes stay. OnSceneLoaded sees the name
            // Settings and lets the flow continue.
            AsyncOperation settingsSceneLoading = SceneManager.LoadSceneAsync("Settings", LoadSceneMode.Additive);
            
            while (!settingsSceneLoading.isDone)
            {
                yield return null;
            }

            // Not yielded: the background fade-in runs alongside the settings menu setup below.
            StartCoroutine(I_FadeBgLayer());

            SettingsMenuController settingsController = FindObjectOfType<SettingsMenuController>();
            // The settings menu's own background is made transparent when it appears.
            Color clr = settingsController.settingsBg.color;
            clr.a = 0;
            settingsController.settingsBg.color = clr;

            // Override the back pressing so it will eventually set this as finished later.
            settingsController.GetSettingsBackButton().onClick = new Button.ButtonClickedEvent();
            // The event was just replaced, which drops every listener the back button had. This
            // listener alone exits the settings menu and sets finishedSettings, which the wait
            // below polls.
            settingsController.GetSettingsBackButton().onClick.AddListener(delegate
            {
                Mgr_Settings.Instance.ExitSettingsMenu();
                finishedSettings = true;
            });

            while (!finishedSettings)
            {
                yield return null;
            }
            yield return StartCoroutine(I_FadeBgLayer(false));
        }

        // Wait a bit.
        yield return new Dratavex.PausableWaitForSeconds(1.0f);
    }

    private IEnumerator I_ShowChoicesMatter()
    {
        // Fade in the secondary logo.
        choicesCanvasGroup.alpha = 1.0f;
        choicesCanvasGroup.blocksRaycasts = true;

        var startTime = GameTime.time;
        var totalTime = choicesFadeInCurve[choicesFadeInCurve.length - 1].time;
        float elapsed = 0f;

        while (elapsed < totalTime)
        {
            elapsed = GameTime.time - startTime;
            var frac = choicesFadeInCurve.Evaluate(elapsed);
            choicesCanvasGroup.alpha = frac;
            yield return null;
        }
        // When the curve's time ends, the card disappears at once; any gradual fade-out has to
        // come from the curve's own keys.
        choicesCanvasGroup.alpha = 0.0f;
        choicesCanvasGroup.blocksRaycasts = false;
        choicesCanvasGroup.interactable = false;
    }

    /// <summary>
    /// Hides all three groups and clears the background fade before any frame is drawn;
    /// foregroundFade keeps its authored alpha.
    /// </summary>
    void Awake()
    {
        // Initialize these as invisible.
        logoCanvasGroup.alpha = 0.0f;
        logoCanvasGroup.blocksRaycasts = false;
        logoCanvasGroup.interactable = false;

        settingsCanvasGroup.alpha = 0.0f;
        settingsCanvasGroup.blocksRaycasts = false;
        settingsCanvasGroup.interactable = false;

        choicesCanvasGroup.alpha = 0.0f;
        choicesCanvasGroup.blocksRaycasts = false;
        choicesCanvasGroup.interactable = false;

        Color clr = backgroundFade.color;
        clr.a = 0.0f;
        backgroundFade.color = clr;
    }

    // Start is called before the first frame update
    void Start()
    {
        loadingText.text = "";
        // The Start button stays disabled until I_FadeInMainLogo re-enables it after the logo
        // fade-in.
        btnStart.enabled = false;

        // Keeps this object alive through the scene loads that happen during and at the end of the
        // flow.
        DontDestroyOnLoad(gameObject);
    }

    void OnDisable()
    {
        SceneManager.sceneLoaded -= OnSceneLoaded;
    }
}
