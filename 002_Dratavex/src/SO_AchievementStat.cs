/*
 * Asset that ties a Steam stat id to a trigger value and a linked achievement. It also has
 * optional collection-stat fields: a Steam collect stat id and a PlayStation title storage slot.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Achievements/Stat")]
public class SO_AchievementStat : ScriptableObject
{
    public string steamId;
    public int triggerValue;
    public SO_Achievement linkedAchievement;

    [Tooltip("Marks the stat as tracking a collection of items/tasks (ie 'collect all photos')")]
    public bool isCollectionStat;
    public string steamCollectStatId;
    public int psTitleStorageSlot;
}
