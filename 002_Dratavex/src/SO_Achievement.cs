/*
 * Asset that holds one achievement's numeric PS4 and PS5 ids and its Steam string id.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Achievements/Achievement")]
public class SO_Achievement : ScriptableObject
{
    public int ps4Id;
    public int ps5Id;
    public string steamId;
}
