/*
 * Component that holds an inspector-assigned array of LyricGroup entries.
 */
using UnityEngine;

public class LyricsLegacy : MonoBehaviour
{
    public LyricGroup[] groups;
}
