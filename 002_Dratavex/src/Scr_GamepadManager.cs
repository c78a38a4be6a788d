using System.Collections;
using System.Collections.Generic;
using Rewired.ControllerExtensions;
using Rewired;
using Rewired.Platforms.PS4;
using UnityEngine;

/// <summary>
/// This class is responsible for managing all of the gamepad functionality which triggers haptics and visual feedback
/// Currently only implemented on PS4 and PS5. Could be expanded to other platforms should the need arise.
/// </summary>
public class Scr_GamepadManager : MonoBehaviour
{

    [SerializeField] private SO_Ps5TriggerFeedback resistantChoiceTriggerFeedback;

    [SerializeField]
    private SO_UIHapticsManifest uiHapticsManifest;

    private static Scr_GamepadManager m_instance;
    public static Scr_GamepadManager Instance
    {
        get
        {
            if (m_instance == null)
            {
                // Requires a scene object named InputMaster carrying this component; otherwise
                // Find returns null and this throws.
                m_instance = GameObject.Find("InputMaster").GetComponent<Scr_GamepadManager>();
            }

            return m_instance;
        }

    }
    
    /// <summary>
    /// Static so callers can pass these feedbacks without holding a manager reference; they are
    /// filled in Awake from the manifest.
    /// </summary>
    public static SO_OneShotGamepadFeedback ChoiceHover{get; private set;}
    public static SO_OneShotGamepadFeedback ChoiceFillTick{get; private set;}
    public static SO_OneShotGamepadFeedback ChoicePop{get; private set;}
    public static SO_OneShotGamepadFeedback ChoiceEvolve{get; private set;}
    public static SO_OneShotGamepadFeedback SettingsMove{get; private set;}
    public static SO_OneShotGamepadFeedback SettingsChangeTab{get; private set;}
    public static SO_OneShotGamepadFeedback SettingsListLeft{get; private set;}
    public static SO_OneShotGamepadFeedback SettingsListRight{get; private set;}
    

    private Rewired.Player rewiredPlayer;

    List<AudioSource> gamepadAudioSources= new List<AudioSource>();
    List<AudioSource> tvAudioSources = new List<AudioSource>();

    private int playerId = 0;

    private bool hasSetupGamepad = false;

    private bool canPlayGamepadAudio = false;
    private bool hapticsEnabled = true;

    private void ToggleGamePad(bool active)
    {
    }

    private void CheckGamepadConnectivity()
    {
        // The player id is fixed at 0, so this check never fails as written.
        if (this.playerId < 0 || this.playerId > 3)
        {
            Debug.LogError(string.Format("PlayerId {0} is out of range, it should be in the range 0 - 3", 0));
        }
    }

    void Awake()
    {
        // Runs in Awake so the static feedbacks exist before other objects' Start calls use them.
        ChoiceHover = uiHapticsManifest.choiceHover;
        ChoiceFillTick = uiHapticsManifest.choiceFillTick;
        ChoicePop = uiHapticsManifest.choicePop;
        ChoiceEvolve = uiHapticsManifest.choiceEvolve;
        SettingsMove = uiHapticsManifest.settingsMove;
        SettingsChangeTab = uiHapticsManifest.settingsChangeTab;
        SettingsListLeft = uiHapticsManifest.settingsListLeft;
        SettingsListRight = uiHapticsManifest.settingsListRight;
    }

    // Start is called before the first frame update
    void Start()
    {
        canPlayGamepadAudio = Dratavex.Common.IsPs4() || Dratavex.Common.IsPs5();
        rewiredPlayer = ReInput.players.GetPlayer(0);
    }

    // Update is called once per frame
    void Update()
    {
        CheckGamepadConnectivity();
    }

    public void PlayGamepadFeedback(SO_OneShotGamepadFeedback feedback)
    {
        // Passes a float pan of 0, selecting the float overload rather than the Side overload.
        PlayGamepadFeedback(feedback, 0f, 1f, 1f);
    }

    // Probably don't even need side anymore since we can create different SOs for each side effect we want to create since
    // they're pretty simple and atomic
    public void PlayGamepadFeedback(SO_OneShotGamepadFeedback feedback, Dratavex.Side side = Dratavex.Side.Both, float speedMult = 1f, float volMult = 1f)
    {
        // Maps Both to centre (0), Left to -1 and anything else to +1.
        int panInt = side == Dratavex.Side.Both ? 0  : side == Dratavex.Side.Left ? -1 : 1;
        PlayGamepadFeedback(feedback, panInt, speedMult, volMult);
    }
    public void PlayGamepadFeedback(SO_OneShotGamepadFeedback feedback, float pan, float speedMult, float volMult)
    {
        if (feedback == null)
        {
            return;
        }

        // TV audio plays even when haptics are disabled; only vibration is gated.
        if (feedback.tvAudio != null)
        {
            PlayTvAudio(feedback.tvAudio, speedMult, volMult);
        }

        // The saved setting (and the older settings row) only sets Mgr_Settings.ToggleHaptics.
        if (!hapticsEnabled || !Mgr_Settings.ToggleHaptics)
        {
            return;
        }

        // Each call starts its own coroutine, so overlapping feedbacks can write the motors
        // alternately.
        StartCoroutine(I_OneShotVibrationStandalone(feedback, speedMult, volMult));
    }

    // Audio Structure For Gamepad Feedback
    // Plays Gamepad audio using a pool of audio sources to cut down on initialisation costs
    //Might not actually need pan?
    public void PlayAudio(System.Func<AudioSource> GetSource, System.Action<AudioSource> PlaySource, AudioClip clip, float pan, float speedMult, float volMult)
    {
        // The source comes from a pool, so every property is reassigned to clear values left by
        // its previous clip.
        AudioSource src = GetSource();

        src.pitch = speedMult; 
        src.volume = volMult;
        src.clip = clip;
        src.panStereo = pan; 

        PlaySource(src);        
    }

    public void PlayTvAudio(AudioClip clip, float speedMult = 1, float volMult = 1)
    {
        PlayAudio(getFreeTvAudioSource, PlayTvSourceProxy, clip, 0, speedMult, volMult);
    }

    /// <summary>
    /// Reuses the first idle source; the pool only grows, and sources are never removed.
    /// </summary>
    private AudioSource getFreeAudioSource(List<AudioSource> pool, string typeLabel, System.Func<AudioSource> CreateSource)
    {
        AudioSource src = null;
        for (int i = 0; i < pool.Count; i++)
        {
            var audioSource = pool[i];
            if (!audioSource.isPlaying)
            {
                src = audioSource;
                break;
            }
        }

        if (src == null)
        {
            src = CreateSource();
            pool.Add(src);
            Debug.Log($"{typeLabel} pool increased to {pool.Count}");
        }

        return src;
    }

    private AudioSource getFreeTvAudioSource()
    {
        return getFreeAudioSource(tvAudioSources, "tvAudio", CreateTvAudioSource);
    }

    private void PlayTvSourceProxy(AudioSource tvAudioSource)
    {
        tvAudioSource.Play();
    }

    private AudioSource CreateTvAudioSource()
    {
        AudioSource newSrc = this.gameObject.AddComponent<AudioSource>();
        // Prevents a newly added source from playing before its clip is set.
        newSrc.playOnAwake = false;
        return newSrc;
    }

    // Generic Gamepad Rumble Methods


    public void StartVibration(float strength)
    {
        SetBothVibMotors(rewiredPlayer, strength);
    }
    
    public void StopVibration()
    {
        rewiredPlayer.StopVibration();
    }

    public void SetHapticsEnabled(bool enabled)
    {
        hapticsEnabled = enabled;
    }

    IEnumerator I_OneShotVibrationStandalone(SO_OneShotGamepadFeedback feedback, float speedMult = 1f, float volMult = 1f)
    {
        // Recording of gamepad vibration seems to be broken so use procedural recordings with
        //  curve keyframes being processed here instead
        AnimationCurve curveL = feedback.vibrationCurveL;
        AnimationCurve curveR = feedback.vibrationCurveR;

        // Only the first joystick assigned to the player is checked, while vibration is sent
        // through the player.
        Controller controller = rewiredPlayer.controllers.GetController(ControllerType.Joystick, 0);

        //Do nothing if there is no controller or no data to play
        if (controller == null ||
            ((curveL == null && curveR == null)
                || (curveL.length <= 1 && curveR.length <= 1)
            ))
        {
            yield break;
        }

        float startTime = Time.time;
        // Duration is taken from the left curve's last key, or the right curve's when the left has
        // no keys; the other curve is sampled over the same span.
        float totalTime = curveL.length > 0 ? curveL[curveL.length - 1].time : curveR[curveR.length - 1].time;

        var dualShockController = controller.GetExtension<IDualShock4Extension>();

        float elapsed = 0f;

        do
        {
            // speedMult scales playback rate, e.g. 2 finishes a 1 s curve in 0.5 s of real time.
            elapsed = (Time.time - startTime) * speedMult;

            rewiredPlayer.SetVibration(0, curveL.Evaluate(elapsed) * volMult);
            rewiredPlayer.SetVibration(1, curveR.Evaluate(elapsed) * volMult);
            yield return null;
        } while (elapsed < totalTime);

        // Stops all motors after the curve ends so the last sampled value does not persist.
        rewiredPlayer.StopVibration();
    }



    #region PS5 Trigger Feedback API
    public static void SetTriggerHaptics(SO_Ps5TriggerFeedback triggerFeedback)
    {
    }

    public static void SetTriggerResisting()
    {
    }

    public static void SetTriggerModeFeedback(Ps5TriggerFeedback.TriggerSide triggerSide, byte position, byte strength)
    {
    }

    public static void SetTriggerModeVibration(Ps5TriggerFeedback.TriggerSide triggerSide, byte position, byte amplitude, byte frequency)
    {
    }

    public static void SetTriggerModeWeapon(Ps5TriggerFeedback.TriggerSide triggerSide, byte start, byte end, byte strength)
    {
    }

    public static void ClearTriggerHaptics()
    {
    }

    #endregion

    public static void SetLightBarColour(Color clr)
    {
        // Only applied off PS5; each PS4 gamepad joystick of the player gets the colour.
        if (!Dratavex.Common.IsPs5())
        {
            foreach (Joystick js in Instance.rewiredPlayer.controllers.Joysticks)
            {
                var ds4Ext = js.GetExtension<PS4GamepadExtension>();

                // Check if it is supported.
                if (ds4Ext != null) ds4Ext.SetLightColor(clr);
            }
        }
    }

    /// <summary>
    /// Sets both vibration motors of the player's last active controller to the same strength,
    /// if that controller is a joystick.
    /// </summary>
    /// <param name="player"></param>
    /// <param name="strength"></param>
    private void SetBothVibMotors(Player player, float strength)
    {
        // Only joysticks are vibrated; keyboard, mouse or no active controller do nothing.
        Controller c = player.controllers.GetLastActiveController();
        if (c != null && c.type == ControllerType.Joystick)
        {
            ((Joystick)c).SetVibration(strength, strength);
        }
     }

}
