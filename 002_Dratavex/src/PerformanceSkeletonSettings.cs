/*
 * Asset holding performance settings for several skeletons, looked up by exact skeleton name.
 */
using System.Linq;
using UnityEngine;

[CreateAssetMenu(fileName = "PerformanceSkeletonSettings", menuName = "ScriptableObjects/Other/PerformanceSkeletonSettings")]
public class PerformanceSkeletonSettings : ScriptableObject
{
    [SerializeField]
    public PerformanceSkeletonSetting[] SkeletonSettings;

    public PerformanceSkeletonSetting GetSkeletonSetting(string skeletonName)
    {
        // Returns the first entry whose Name matches exactly, or null when none does; later
        // duplicates are never returned.
        return SkeletonSettings.FirstOrDefault(s => s.Name == skeletonName);
    }
    
    public void OnValidate()
    {
        RefreshRefs();
    }

    public void RefreshRefs()
    {
    
    }
}
