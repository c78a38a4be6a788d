/*
 * Asset bundling one gamepad feedback cue: controller, TV and PS5 vibration audio clips plus left
 * and right vibration curves.
 */
using UnityEngine;
using UnityEngine.Serialization;

[CreateAssetMenu(fileName = "Gamepad feedback", menuName = "ScriptableObjects/Gamepad feedback", order = 10)]
public class SO_OneShotGamepadFeedback : ScriptableObject
{
    [FormerlySerializedAs("audioClip")] public AudioClip controllerAudio;
    public AudioClip tvAudio;
    public AudioClip ps5Vibration;
    
    public AnimationCurve vibrationCurveL;
    public AnimationCurve vibrationCurveR;
}
