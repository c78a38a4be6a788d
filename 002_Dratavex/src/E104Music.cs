/*
 * Runs a music minigame that is just a rhythm performance started immediately in BeginGameplay.
 * Beat callbacks show both slam catchers at set beats, and MinigameUpdate ends the game once the
 * song finishes or measure 48 is reached, picking ending 1 on success or 0 otherwise.
 */
using UnityEngine;
using TMPro;

public class E104Music : Scr_MinigameControl
{
	public override int NumEndings { get { return 2; } }

	bool _finished = false;

	public override void ChooseRandomEnding()
	{
		FinishMinigame(-1);
	}

	[Header("Scene references")]
	public Performance Performance;


	/// <summary>
	/// Performance must be assigned before enable; OnDisable unsubscribes the same handlers.
	/// </summary>
	void OnEnable()
	{
		Performance.AudioClock.OnBeat += OnBeat;
		Performance.MusicVideo.OnSetView += OnViewChange;
	}
	void OnDisable()
	{
		Performance.AudioClock.OnBeat -= OnBeat;
		Performance.MusicVideo.OnSetView -= OnViewChange;
	}

	protected override void BeginGameplay()
	{
		_finished = false;

		Debug.Log("E104Music Start()");
		
		QTETweaks.ringColor = Color.white;
		// Fill and shadow share one dark translucent color.
		QTETweaks.ringFillColor = QTETweaks.ringShadowColor = new Color(0, 0, 0, .2f);

		Performance.StartAudioGameplay();
	}

	protected override void MinigameUpdate()
	{
		// _finished keeps FinishMinigame from being called again on later frames.
		if (!_finished)
		{
			// Measure 48 ends the game even if SongFinished is never reported.
			bool beatcountFinished = Performance.AudioClock.BeatCount.measure >= 48;
			if (Performance.SongFinished || beatcountFinished)
			{
				_finished = true;
				Debug.Log("Song finished @ " + Performance.AudioClock.BeatCount + ", exiting Minigame");
				FinishMinigame(Performance.GetSuccess() ? 1 : 0);
			}
		
		}
	}

	void OnBeat(AudioClock audioClock)
	{
		// Slam catchers appear on beats 8, 24, 32 and 46.
		if (audioClock.BeatCount.Is(8)||audioClock.BeatCount.Is(24)|| audioClock.BeatCount.Is(32)|| audioClock.BeatCount.Is(46))
		{
			Performance.SlamCatchers[0].Show();
			Performance.SlamCatchers[1].Show();
		}
	}

	void OnViewChange(MusicVideoViewChange viewChange)
	{
	}
}
