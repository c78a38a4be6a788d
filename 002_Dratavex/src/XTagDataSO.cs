/*
 * Asset holding a list of tag strings that starts out empty.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "XTagData", menuName = "ScriptableObjects/XTag Data", order = 1)]
public class XTagDataSO : ScriptableObject
{
    public List<string> storedTags = new List<string>();
}
