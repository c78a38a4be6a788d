/*
 * Asset holding two independent lists, sprites and call strings, both starting empty and not
 * linked by any logic.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "PhoneMediaList", menuName = "ScriptableObjects/PhoneMediaList", order = 1)]
public class SO_PhoneMediaList : ScriptableObject
{
    public List<Sprite> assets = new List<Sprite>();
    public List<string> calls = new List<string>();
}
