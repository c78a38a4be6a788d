/*
 * An on/off settings row drawn as a Slider that is eased between 0 and 1. targetValue holds the
 * logical state. A click or the matching player-0 button flips it, updates the label, applies the
 * setting and starts an animation that FixedUpdate advances from the slider's current value to the
 * target.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Rewired;

public class SettingsItemToggle : SettingsItem
{
    [SerializeField] private TextMeshProUGUI textLabel;
    [SerializeField] private float animTotalTime = 0.1f;
    Player player;

    private Slider slider;
    private AnimationCurve animCurve;
    private int targetValue;
    private bool isAnimating;
    private float animStartTime;
    private float animStartVal;

    public void UiSliderChanged()
    { }

    public void UiSliderClicked()
    {
        // ApplyToggle and FixedUpdate both read the new target, so it must be flipped before
        // either runs.
        targetValue = targetValue == 1 ? 0 : 1;
        ApplyToggle();

        isAnimating = true;
        animStartTime = Time.time;
        animStartVal = slider.value;

        if (targetValue == 0)
            Scr_GamepadManager.Instance.PlayGamepadFeedback(Scr_GamepadManager.SettingsListLeft, Dratavex.Side.Left);
        else
            Scr_GamepadManager.Instance.PlayGamepadFeedback(Scr_GamepadManager.SettingsListRight, Dratavex.Side.Right);
    }

    private void GetInitialSetting()
    { }

    private void SetLabelText()
    {
        textLabel.text = (targetValue == 0) ? "Off" : "On";
    }

    private void ApplyToggle()
    {
        SetLabelText();

        // Only the row whose LocNameIndex is exactly this string writes a setting: it stores the
        // haptics flag, applies settings and pushes the flag to the gamepad manager.
        if (LocNameIndex == "Disable Haptics")
        {
            Mgr_Settings.ToggleHaptics = targetValue == 1;
            Mgr_Settings.ApplySettings();
            Scr_GamepadManager.Instance.SetHapticsEnabled(Mgr_Settings.ToggleHaptics);
        }
    }

    private void Start()
    {
        Initialise();

        slider = settingWidget.GetComponent<Slider>();
        // Anything above 0.5 counts as on, so the initial state follows the slider's serialized
        // value.
        targetValue = (slider.value > 0.5f) ? 1 : 0;

        animCurve = Dratavex.Math.GetAnimCurveExpoOut();
        SetLabelText();
    }

    private void Update()
    {
        CheckSelected();

        if (player == null)
        {
            player = ReInput.players.GetPlayer(0);
        }

        if (isSelected && player != null)
        {
            // Only the button that changes the state is read: "SettingsLeft" turns an on toggle
            // off, and "SettingsRight" turns an off toggle on.
            if (targetValue == 1)
            {
                // "Click" left
                if (player.GetButtonDown("SettingsLeft"))
                {
                    UiSliderClicked();
                }
            }
            else if (targetValue == 0)
            {
                // "Click" right
                if (player.GetButtonDown("SettingsRight"))
                {
                    UiSliderClicked();
                }
            }            
        }
    }

    private void FixedUpdate()
    {
        if (isAnimating)
        {
            float currentTime = Time.time;
            // Elapsed time as a fraction of animTotalTime. For example, 0.05 s into a 0.1 s
            // animation gives 0.5, so the slider sits at animStartVal plus curve(0.5) of the way
            // to the target.
            float dtNorm = (currentTime - animStartTime) / animTotalTime;
            if (dtNorm < 1f)
            {
                float curveVal = animCurve.Evaluate(dtNorm);
                slider.value = animStartVal + (curveVal * (targetValue - animStartVal));
            }
            else
            {
                // Once the fraction reaches 1, the slider snaps exactly to the target and the
                // animation stops.
                isAnimating = false;
                slider.value = targetValue;
            }
        }
    }
}
