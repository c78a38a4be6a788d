/*
 * Serializable lyric data: a verse pairs text with a clip, a group holds a verse list, and a
 * section holds a background loop, tempo, groups and runtime progress flags.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Verse
{
	public string text;
	public AudioClip clip;
	[Header("Not yet supported")]
	public int playOnBeat = -1;
}

[System.Serializable]
public class VerseGroup
{
	[Header("Only for Kyle mode")]
	public string[] linesAfter;
	public List<Verse> verses = new List<Verse>();
}

[System.Serializable]
public class VerseSection
{
	public int beatsPerMeasure = 16;
	public AudioClip bgLoop;
	public int bpm;
	public float measures;
	public int vgIndex = -1;
	public VerseGroup[] verseGroups;
	public bool complete;
	public bool armed;
}
