/*
 * Test behaviour that toggles gamepad feedback each time player 0 presses Submit and shows the
 * resulting state as on-screen text. Start fetches the Rewired player and draws the first caption,
 * Update flips the toggle, and SetUiCaption applies the state. It pushes one of two
 * trigger-feedback assets on every call, and off PS5 it also drives vibration and light colour on
 * each joystick through whichever Sony extension that controller has.
 */
using UnityEngine;
using Rewired;
using Rewired.ControllerExtensions;
using Rewired.Platforms.PS4;
using TMPro;
using Dratavex;

public class HapticsTest : MonoBehaviour
{
    public AudioClip sndControllerAudio;
    public AudioClip hapTestHaptics;
    public TextMeshProUGUI tmProText;
    public SO_Ps5TriggerFeedback triggerFeedbackOn;
    public SO_Ps5TriggerFeedback triggerFeedbackOff;

    Player rewiredPlayer;

    bool feedbackOn = false;

    void ToggleGamepadFeedback() {

        feedbackOn = !feedbackOn;
        
        SetUiCaption();

    }

    void SetUiCaption() {

        bool vibrationActive = false;
        bool triggerResistanceActive = false;

        // A random opaque colour for the light bar, picked again on every call; alpha is pinned at
        // 1.
        var col = Random.ColorHSV(
            hueMin: 0, hueMax: 1,
            saturationMin: 0, saturationMax: 1,
            valueMin: 0, valueMax: 1,
            alphaMin: 1, alphaMax: 1
        );
        
        Scr_GamepadManager.SetTriggerHaptics(feedbackOn ? triggerFeedbackOn : triggerFeedbackOff);

        // Trigger resistance is only reported as active on PS5 with feedback on, although a
        // trigger asset is sent on every platform.
        if (feedbackOn && Common.IsPs5()) {
            triggerResistanceActive = true;
        }


        // Per-controller vibration and lights are driven only off PS5, so on PS5 vibrationActive
        // stays false.
        if (!Common.IsPs5()) {
        
            foreach (Controller ctrlr in rewiredPlayer.controllers.Joysticks) {
                var ds4Ext = ctrlr.GetExtension<IDualShock4Extension>();
                var ps4Ext = ctrlr.GetExtension<PS4GamepadExtension>();
                var dsExt = ctrlr.GetExtension<DualSenseExtension>();
                // When on, each controller uses only the first extension found in the order PS4,
                // DualSense, DualShock 4; when off, every extension present is stopped and its
                // light reset.
                if (feedbackOn) {
                    if (ps4Ext != null) {
                        ps4Ext.SetVibration(PS4GamepadMotorType.WeakMotor, 1f);
                        ps4Ext.SetVibration(PS4GamepadMotorType.StrongMotor, 1f);
                        ps4Ext.SetLightColor(col);
                        vibrationActive = true;
                    } else if (dsExt != null) {
                        dsExt.SetVibration(DualShock4MotorType.WeakMotor, 1f);
                        dsExt.SetVibration(DualShock4MotorType.StrongMotor, 1f);
                        dsExt.SetLightColor(col);
                        vibrationActive = true;
                    } else if (ds4Ext != null) {
                        ds4Ext.SetVibration(1, 1);
                        ds4Ext.SetLightColor(col);
                        vibrationActive = true;
                    }
                } else {
                    if (ds4Ext != null) {
                        ds4Ext.StopVibration();
                        ds4Ext.SetLightColor(Color.white);
                        vibrationActive = false;
                    }
                    if (ps4Ext != null) {
                        ps4Ext.StopVibration();
                        ps4Ext.ResetLight();
                        vibrationActive = false;
                    }
                    if (dsExt != null) {
                        dsExt.StopVibration();
                        dsExt.SetLightColor(Color.white);
                        vibrationActive = false;
                    }
                }
            }

        }

        // Booleans print as True or False, e.g. "Gamepad vibration: True."
        tmProText.text = string.Format("Gamepad vibration: {0}.\nTrigger resistance: {1}.", vibrationActive, triggerResistanceActive);
    }
    void Start() {
        rewiredPlayer = ReInput.players.GetPlayer(0);
        SetUiCaption();
    }
    void Update() {

        // Guards against GetPlayer having returned no player.
        if (rewiredPlayer != null && rewiredPlayer.GetButtonDown("Submit")) {
            ToggleGamepadFeedback();
        }

    }
}
