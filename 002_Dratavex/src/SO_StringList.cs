/*
 * Asset wrapping a single list of strings, empty when created.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "StringList", menuName = "String list", order = 1)]
public class SO_StringList : ScriptableObject
{
    public List<string> list = new List<string>();
}
