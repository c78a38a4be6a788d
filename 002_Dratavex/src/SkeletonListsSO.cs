/*
 * Asset that pairs scene keys with lists of skeleton resource names through two index-matched
 * lists; cknotKey names one fixed key.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "Data", menuName = "ScriptableObjects/SkeletonListsSO")]
public class SkeletonListsSO : ScriptableObject
{
    public const string cknotKey = "cknots";
    
    public List<string> sceneSkeletonListKeys;
    public List<SkeletonDataAssetListWrapper> sceneSkeletonListValues;
}

[System.Serializable]
public class SkeletonDataAssetListWrapper
{
    public List<string> myList;
}
