/*
 * Serializable log record with a single song title field.
 */
using UnityEngine;

[System.Serializable]
public class LyricsLog
{
	public string songTitle;
}
