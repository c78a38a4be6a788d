/*
 * Extracts pose letters from Spine animation names and lists the Idle animations' pose strings.
 */
using UnityEngine;
using System.Text.RegularExpressions;
using System.Linq;
using System.Runtime.CompilerServices;

public class PerformanceAnimationCommon
{
    public const char MAX_POSE = 'F';

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static char[] GetPoseLetters(string animationName)
    {
        // Keeps only the letters A to F from the part after the underscore: "Idle_ABXC" gives A, B
        // and C, since X is past MAX_POSE.
        return animationName.SubstringAfter("_").Where(c => c >= 'A' && c <= PerformanceAnimationCommon.MAX_POSE).ToArray();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string[] TestablePerformanceAnimationSequence(Spine.Unity.SkeletonDataAsset skeletonDataAsset)
    {
        // Selects animations whose names are Idle_ followed by capitals, sorts them by duration
        // from longest to shortest, and joins each one's pose letters: "Idle_ABZ" gives "AB".
        return skeletonDataAsset.FindAnimationsMatchingRegex(new Regex(@"^Idle_([A-Z]+)$")).OrderByDescending(a => a.Duration).Select(a => GetPoseLetters(a.Name).Select(c => c).Aggregate("", (a, b) => a + b)).ToArray();
    }
}
