using System;
using UnityEngine;

/// <summary>
/// Holds only the enums and parameter structs used to describe trigger effects; the class itself
/// has no behaviour.
/// </summary>
public class Ps5TriggerFeedback
{
    // Used to specify to a target where we want thr trigger feedback.
    [Serializable]
    public enum TriggerSide
    {
        // No Trigger
        None = 0,

        // Select the Left trigger
        Left = 1,

        // Select The Right trigger
        Right = 2,

        // Select both triggers
        Both = 3
    };

    // Specify the type of trigger effect we want to apply.
    [Serializable]
    public enum TriggerEffect
    {
        // No trigger effect
        None = 0,

        // Feedback that allows for a fast, low-latency vibration effect that allows control of the vibration amplitude and frequency but only within the lower half of the trigger travel
        Vibration = 1,

        // Feedback that allows a user resist against a press with adjustable resistance
        Feedback = 2,

        // Feedback that allows for a discrete weapon feel (cannot be hidden) within the prescribed trigger travel
        Weapon = 3
    }

    // Parameters for trigger feedback effect
    [Serializable]
    public struct TriggerEffectFeedbackParam
    {
        // Set the position between 0-9 where the arm starts resisting or vibration starts
        [Range(0, 9)]
        public byte position;
        // set strength between 0-8 where the effect takes places. This is how much arm resists against user action
        [Range(0, 8)]
        public byte strength;
    }

    // Specify parameters for a trigger vibration effect. vibration effect allows for vibration created within the lower half of the trigger’s travel.
    [Serializable]
    public struct TriggerEffectVibrationParam
    {
        //  Set the starting position after where the vibration starts
        [Range(0, 9)]
        public byte position;
        //  amplitude of vibration being produce by arm
        [Range(0, 8)]
        public byte amplitude;
        // frequency in which effect is being play out
        [Range(0, 255)]
        public byte frequency;
    }

    // Specify parameters for a weapon trigger effect like a discrete weapon feel
    [Serializable]
    public struct TriggerEffectWeaponParam
    {
        // Set the starting position for the section wher we want to apply weapon trigger effect
        [Range(2, 7)]
        public byte startPosition;
        // Set the ending position for the section wher we want to apply weapon trigger effect
        [Range(1, 8)]
        public byte endPosition;
        // Strength of resistance
        [Range(0, 8)]
        public byte strength;
    }
};
