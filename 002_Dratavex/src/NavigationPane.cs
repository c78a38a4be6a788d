/*
 * Static, shared navigation store: names and timeline clips kept in two lists, with AddKnot
 * appending to both and WipeNavi clearing both.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Timeline;

public class NavigationPane : MonoBehaviour
{
    [SerializeField]
    public static List<string> knots = new List<string>();
    public static List<string> strings = new List<string>();
    public static List<TimelineClip> clips = new List<TimelineClip>();

    public static void GrabClipList(List<string> list)
    {
        // Replaces the strings list with the caller's own list object, so later changes on either
        // side show in both; clips is left unchanged.
        strings = list;
    }
    public static void AddKnot(string name, TimelineClip clip)
    {
        strings.Add(name);
        clips.Add(clip);
    }
    public static void WipeNavi()
    {
        strings.Clear();
        clips.Clear();
    }
}
