/*
 * Asset that pairs a PS5 activity id with its completion achievement asset.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Achievements/Activity")]
public class SO_AchievementActivity : ScriptableObject
{
    public string ps5Id;
    public SO_Achievement completionAchievement;
}
