/*
 * Runs a lyric game timed on the DSP clock. Each verse section's background loop is scheduled on
 * one of two alternating sources just before a loop boundary. Once that loop starts, roulette
 * choices offer verse lines, and a picked line joins the on-screen stack while its clip is queued
 * on the next measure. When the clip ends, the next choice, group or section follows. After the
 * last section a build-up loop plays, and the Title scene loads when it starts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;

public class LyricsGame : MonoBehaviour
{
	public bool kyleMode;

	[SerializeField] protected LyricPhase phase;

	public bool useAllVerses = true; // toggle this to decide whether or not to play through all of the verses in a given section

	public string[] songList;
	public VerseSection[] verseSections;
	public ChorusSection chorusSection;
	public LyricsLog log = new LyricsLog();

	public int vsIndex = 0;

	public GameObject canvas;
	public AudioTools audioTools;
	public AudioClock audioClock;
	public GameObject lyricPrefab;
	public GameObject songChoicePrefab;
	public GameObject verseChoicePrefab;
	public GameObject chorusChoicePrefab;

	/// <summary>
	/// Two sources let the next loop be scheduled while the current one still plays; flip indexes
	/// the source to schedule next.
	/// </summary>
	AudioSource[] stichSources = new AudioSource[2];

	double prefetchTime = 1.0;

	int flip = 0;

	double nextSectionTime = 0.0;
	double nextEventTime = -1.0;

	public float lyricSpacing = 105.0f; // pixels
	List<GameObject> lyricLines = new List<GameObject>();
	double lyricFadeInTime = -1.0;

	GameObject activeUi;
	bool animatingLyric = false;
	bool playingLyric = false;
	bool chorusConfirmed = false;
	bool versePhaseComplete = false;

	Metronome metronome;

    bool buildUp = true;
    
	void Start ()
	{
		for ( int i  = 0; i < 2; i++ )
		{
			GameObject source = new GameObject(string.Format("Source {0}", i + 1));
			source.transform.SetParent(gameObject.transform);
			stichSources[i] = source.AddComponent<AudioSource>();
		}

		GameObject metronomeObj = new GameObject("Metronome");
		metronomeObj.transform.SetParent(gameObject.transform);
		metronome = metronomeObj.AddComponent<Metronome>();

		EnterVersePhase();
	}

	void Update ()
	{
		switch ( phase )
		{
			case LyricPhase.Verses:
				VersePhaseUpdate();
				break;
			case LyricPhase.Chorus:
				ChorusPhaseUpdate();
				break;
			default:
				break;
		}
	}

	void EnterVersePhase()
	{
		phase = LyricPhase.Verses;

		SetupVerseSection(0, -1.0);
	}

	void SetupVerseSection(int n, double startTime)
	{
		vsIndex = n;
		VerseSection verseSection = verseSections[vsIndex];
		// Runs only while nextSectionTime is still 0: the clock starts 2 s of DSP time from now
		// with this section's tempo and metre, and the metronome starts with it.
		if ( nextSectionTime == 0.0 )
		{
			nextSectionTime = AudioSettings.dspTime + 2.0;
			audioClock.StartTime = nextSectionTime;
			audioClock.bpm = verseSection.bpm;
			audioClock.beatsPerMeasure = verseSection.beatsPerMeasure;
			audioTools.gameObject.SetActive(true);
			metronome.Run(audioClock.StartTime);
		}
	}

	void ShowNextVerseChoice()
	{
		VerseSection verseSection = verseSections[vsIndex];

		string[] lines = verseSection.verseGroups[verseSection.vgIndex].verses.Select(verse=>verse.text).ToArray();

		activeUi = GameObject.Instantiate(verseChoicePrefab, canvas.transform);
		UiRoulette roulette = activeUi.GetComponent<UiRoulette>();
		roulette.focused = true;
		roulette.labelTexts = lines;
		roulette.onRouletteOptionSelect = HandleVerseSelection;
	}

	void HandleVerseSelection(UiRoulette component)
	{
		VerseSection verseSection = verseSections[vsIndex];

		Debug.Assert(0 <= component.selectedRouletteOption, "No active focus");

		VerseGroup verseGroup = verseSection.verseGroups[verseSection.vgIndex];
		Verse verse = verseGroup.verses[component.selectedRouletteOption];
		Debug.Log(string.Format("Selected {0}: {1}", component.selectedRouletteOption, verse.text));

		GameObject lyricLine = GameObject.Instantiate(lyricPrefab, canvas.transform);
		TextMeshProUGUI label = lyricLine.GetComponent<TextMeshProUGUI>();
		label.SetText(component.labelTexts[component.selectedRouletteOption]);
		label.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
		RectTransform rt = lyricLine.GetComponent<RectTransform>();
		// Each line sits lyricSpacing below the one before: with 105 and two lines already shown,
		// the new one is placed 210 lower.
		rt.anchoredPosition = new Vector2(rt.anchoredPosition.x, rt.anchoredPosition.y - (lyricSpacing * lyricLines.Count));
		lyricLines.Add(lyricLine);

		if ( !audioClock.PlayOneShot(verse.clip, Quantize.NextMeasure, StackMode.Combine) )
		{
			Debug.LogError("Did not queue " + verse.text + " clip.");
			return;
		}
		
		// The shot just queued is the list's last entry; its start sets the fade-in, and its end
		// sets when the next choice appears.
		ScheduledOneShot shot = audioClock.scheduledOneShots.Last();
		nextEventTime = shot.time + shot.clip.length;
		lyricFadeInTime = shot.time;
		playingLyric = true;

		// Removing the chosen verse keeps it from being offered again and lets the group end once
		// its list is empty.
		if ( useAllVerses )
			verseGroup.verses.Remove(verse);
	}

	void ShowNextChorusChoice()
	{
	}

	void VersePhaseUpdate ()
	{
		VerseSection verseSection = verseSections[vsIndex];
		double now = AudioSettings.dspTime;

		if ( versePhaseComplete )
		{
			if ( buildUp && now + prefetchTime > nextSectionTime )
			{
				stichSources[1 - flip].loop = false;
				stichSources[flip].clip = chorusSection.buildUpLoop;
				stichSources[flip].PlayScheduled(nextSectionTime);
				stichSources[flip].loop = true;
				flip = 1 - flip;
				buildUp = false;
			}

			if ( now > nextSectionTime )
			{
				phase = LyricPhase.None;
                Mgr_LevelFlow.Instance.LoadScene("Title", null, null);
			}
		}
		else
		{
			if ( !verseSection.armed && now + prefetchTime > nextSectionTime )
			{
				// Clearing loop on the playing source lets it finish its current pass exactly
				// where the newly scheduled loop begins.
				stichSources[1 - flip].loop = false;
				stichSources[flip].clip = verseSection.bgLoop;
				stichSources[flip].PlayScheduled(nextSectionTime);
				stichSources[flip].loop = true;
				flip = 1 - flip;
				verseSection.armed = true;
			}
			else if ( verseSection.armed && !verseSection.complete )
			{
				if ( now > nextSectionTime )
				{
					// vgIndex -1 marks a section whose first group has not started; the previous
					// section's lyric lines are destroyed when its loop begins.
					if ( verseSection.vgIndex == -1 )
					{
						for ( int i = 0; i < lyricLines.Count; i++ )
							Destroy(lyricLines[i]);

						lyricLines.Clear();

						verseSection.vgIndex = 0;
						ShowNextVerseChoice();
					}

					// Moves the boundary one loop length later, so sections arm and hand over only
					// at loop edges.
					nextSectionTime += verseSection.bgLoop.length;
				}

				if ( playingLyric )
				{
					if ( now > nextEventTime )
					{
						Debug.Log("lyric clip finished playback");
						playingLyric = false;
						VerseGroup verseGroup = verseSection.verseGroups[verseSection.vgIndex];
						List<Verse> remainingVerses = verseGroup.verses;

						// With useAllVerses the group continues until every verse is picked;
						// otherwise a single pick moves on to the next group.
						if ( useAllVerses && remainingVerses.Count > 0 )
						{
							ShowNextVerseChoice();
						}
						else
						{
							verseSection.vgIndex++;

							if ( verseSection.vgIndex >= verseSection.verseGroups.Length )
							{
								Debug.Log("section complete");
								verseSection.complete = true;
								// The next section has armed still false, so the branch above
								// schedules its loop on the following boundary.
								vsIndex++;

								if ( vsIndex >= verseSections.Length )
								{
									Debug.Log("verse phrase complete");
									// Steps back so verseSections[vsIndex] stays in range for the
									// read at the top of this method.
									vsIndex--;
									versePhaseComplete = true;
								}
							}
							else
							{
								ShowNextVerseChoice();
							}
						}
					}
					else
					{
						float fadeTime = 1.0f;
						// Fades the newest line in over one second from its clip's start; before
						// the start the value clamps to 0, and 0.5 s after the start it gives
						// alpha 0.5.
						float alpha = Mathf.Clamp((float)(now - lyricFadeInTime) / fadeTime, 0.0f, 1.0f);
						Color color = new Color(1.0f, 1.0f, 1.0f, alpha);
						GameObject lastLine = lyricLines.Last();
						TextMeshProUGUI text = lastLine.GetComponent<TextMeshProUGUI>();
						text.color = color;
					}
				}
			}
		}
	}

	void ChorusPhaseUpdate ()
	{

	}
}
