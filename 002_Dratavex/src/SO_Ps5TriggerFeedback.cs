/*
 * Asset describing one PS5 adaptive-trigger setting: the effect kind, its feedback, vibration and
 * weapon parameter blocks, and the trigger side, Both by default. HapticsTest passes these to
 * Scr_GamepadManager.SetTriggerHaptics.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "PS5 trigger feedback", menuName = "ScriptableObjects/PS5 trigger feedback", order = 20)]
public class SO_Ps5TriggerFeedback : ScriptableObject
{
    public Ps5TriggerFeedback.TriggerEffect triggerEffect;
    public Ps5TriggerFeedback.TriggerEffectFeedbackParam feedbackParams;
    public Ps5TriggerFeedback.TriggerEffectVibrationParam vibrationParams;
    public Ps5TriggerFeedback.TriggerEffectWeaponParam weaponParams;
    public Ps5TriggerFeedback.TriggerSide triggerSide = Ps5TriggerFeedback.TriggerSide.Both;
}
