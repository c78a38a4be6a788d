/*
 * Serializable pairing of a skeleton name with its per-animation performance settings.
 */
using UnityEngine;

[System.Serializable]
public class PerformanceSkeletonSetting
{
    public string Name;
    public PerformanceAnimationSetting[] AnimationSettings;
}
