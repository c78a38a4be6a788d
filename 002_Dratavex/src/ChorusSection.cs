/*
 * Serializable chorus settings: build-up and chorus loop clips with tempo and measure counts, plus
 * verse groups.
 */
using UnityEngine;

[System.Serializable]
public class ChorusSection
{
	public AudioClip buildUpLoop;
	public int buildUpBpm;
	public float buildUpMeasurs;
	public AudioClip chorusLoop;
	public int chorusBpm;
	public float chorusMeasures;
	public VerseGroup[] verseGroups;
    public float beatsPerMeasure = 16;
}
