using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Dratavex;
using UnityEngine.SceneManagement;
using Rewired;

/// <summary>
/// Plays two studio logos in turn, each fading by a curve, and lets Submit or a mouse click cut the
/// current logo short; it then either starts the intro or loads the title scene additively and
/// unloads itself.
/// </summary>
public class SplashScreen : MonoBehaviour
{
    [SerializeField] private AnimationCurve normalFadeCurve;
    [SerializeField] private AnimationCurve immediateFadeCurve;

    [Header("FTUX Intro Scene")]
    [SerializeField] private GameObject pfbFtux;
    [SerializeField] private AudioClip ftuxFireAudioClip;
    [SerializeField] private AudioClip ftuxWavesAudioClip;
    [SerializeField] private AnimationCurve ftuxAudioFadeInCurve;

    [Header("Animation properties")]
    [Tooltip("How long are we completely black?")]
    [SerializeField] private float initialHoldTime = 1;
    [SerializeField] private float fireVol = 0.25f;
    [SerializeField] private float wavesVol = 0.02f;

    [Header("Scene references")]
    [SerializeField] private GameObject objDratavex;
    [SerializeField] private GameObject objEvtaNor;

    private Camera sceneCam;

    private Player rewiredPlayer;

    private SpriteRenderer dratavexRender;
    private SpriteRenderer evtaNorRender;

    private bool hasSaveData;
    private bool isDoingFtux;

    private bool nextSceneReady = false;
    private AsyncOperation loadSceneOp;
    private GameObject ftuxObj;

    void Awake()
    {
        dratavexRender = objDratavex.GetComponent<SpriteRenderer>();
        var clr = dratavexRender.color;
        clr.a = 0.0f;
        dratavexRender.color = clr;

        evtaNorRender = objEvtaNor.GetComponent<SpriteRenderer>();
        clr = evtaNorRender.color;
        clr.a = 0.0f;
        evtaNorRender.color = clr;
    }

    IEnumerator Start()
    {
        hasSaveData = false;
        sceneCam = FindObjectOfType<Camera>();

        // Save data must finish loading before hasSaveData is read, otherwise a returning player
        // would be treated as having no save.
        while (Mgr_Saves.LoadState != Mgr_Saves.LoadStates.LoadDone) {
            yield return null;
        }

        Mgr_LevelFlow.Instance.sceneSkeletonPreloader.StartPreloadingFromScene("100", true);

        hasSaveData = (Mgr_Saves.saveData != null);
        isDoingFtux = false;

        Mgr_LevelFlow.Instance.ReadyToRevealNewScene(null);

        yield return new WaitForSeconds(initialHoldTime);

        float startTime = 0;
        float curveDuration = 0;
        SpriteRenderer currRender = dratavexRender;
        Color clr = Color.white;
        bool fastForward = false;
        float fadeStartAlpha = 1;
        bool finishedLogos = false;

        rewiredPlayer = Rewired.ReInput.players.GetPlayer(0);

        startTime = GameTime.time;
        // The fade length is the time of the curve's last key, so the curve needs at least one
        // key.
        curveDuration = normalFadeCurve[normalFadeCurve.length - 1].time;

        while (!finishedLogos) {
            LogoAnimUpdate(ref currRender, ref startTime, ref curveDuration, ref clr, ref fastForward, ref fadeStartAlpha, ref finishedLogos);

            bool input = (rewiredPlayer.GetButtonDown("Submit") || Input.GetMouseButtonDown(0));
            // A skip only takes effect once per logo; fastForward is reset when the next logo
            // begins.
            if (!fastForward && input) {
                startTime = GameTime.time;
                curveDuration = immediateFadeCurve[immediateFadeCurve.length - 1].time;
                // Scaling by the current alpha keeps the quick fade from jumping, e.g. a logo at
                // alpha 0.6 with a quick curve at 0.5 draws at 0.3.
                fadeStartAlpha = currRender.color.a;

                fastForward = true;
            }

            yield return null;
        }

        if (isDoingFtux) {
            //Is FTUX
            ftuxObj = Instantiate(pfbFtux);

            FtuxController ftuxCtrl = ftuxObj.GetComponent<FtuxController>();
            ftuxCtrl.StartFtux();
            ftuxCtrl.splashScene = gameObject.scene;

            Mgr_AudioPersistant.Instance.mainAmbienceCtrl1.PlayNextClip(ftuxFireAudioClip, fadeDur: 1.0f, fadeCurve: ftuxAudioFadeInCurve, goToVol: fireVol, loop: true);
            Mgr_AudioPersistant.Instance.mainAmbienceCtrl2.PlayNextClip(ftuxWavesAudioClip, fadeDur: 1.0f, fadeCurve: ftuxAudioFadeInCurve, goToVol: wavesVol, loop: true);

            // The intro prefab is expected to bring its own camera, so this scene's camera is
            // turned off.
            sceneCam.enabled = false;
        } else {
            loadSceneOp = SceneManager.LoadSceneAsync("Title", LoadSceneMode.Additive);

            while (!loadSceneOp.isDone) {
                yield return null;
            }

            // This scene is unloaded only after the title scene has fully loaded, so there is
            // never a frame without a scene.
            SceneManager.UnloadSceneAsync(this.gameObject.scene);
        }

        yield break;
    }

    /// <summary>
    /// Moves from the first logo to the second when its curve ends and sets finishedLogos after the
    /// second one ends.
    /// </summary>
    void LogoAnimUpdate(ref SpriteRenderer currRender, ref float startTime, ref float curveDuration, ref Color clr, ref bool fastForward, ref float fadeStartAlpha, ref bool finishedLogos)
    {
        float elapse = GameTime.time - startTime;

        if (elapse >= curveDuration) {
            if (currRender == dratavexRender) {
                currRender = evtaNorRender;
                startTime = GameTime.time;
                curveDuration = normalFadeCurve[normalFadeCurve.length - 1].time;
                fadeStartAlpha = 1;
                fastForward = false;

                // Elapsed time is reset so the second logo starts at the beginning of its curve on
                // this same frame.
                elapse = 0;
            } else if (currRender == evtaNorRender) {
                finishedLogos = true;
            }
        }

        float alpha = fastForward ? immediateFadeCurve.Evaluate(elapse) : normalFadeCurve.Evaluate(elapse);
        alpha = fadeStartAlpha * alpha;

        clr = currRender.color;
        clr.a = alpha;
        currRender.color = clr;
    }
}
