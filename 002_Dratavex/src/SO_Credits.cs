/*
 * Asset that gathers the credits JSON text with the prefabs for two-column, one-column and
 * corporate credit groups.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "ScriptableObjects/Credits")]
[System.Serializable]
public class SO_Credits : ScriptableObject
{
    public GameObject twoColumnGroupPrefab;
    public GameObject twoColumnElementPrefab;
    public GameObject oneColumnGroupPrefab;
    public GameObject corporateGroupPrefab;
    
    public TextAsset creditsJson;
}
