/*
 * Plays a single trailer performance, starting it in BeginGameplay and ending once the song
 * finishes or measure 48 is reached. Every ending, natural or chosen, goes through
 * FinishMinigame(-1), and _finished keeps the natural end from firing twice.
 */
using UnityEngine;
using TMPro;

public class SoPTrailer : Scr_MinigameControl
{
	public override int NumEndings { get { return 1; } }

	bool _finished = false;


	public override void ChooseRandomEnding()
	{
		FinishMinigame(-1);
	}

	[Header("Scene references")]
	public Performance Performance;

	protected override void BeginGameplay()
	{
		_finished = false;

		Debug.Log("E104Music Start()");

		QTETweaks.ringColor = Color.white;
		QTETweaks.ringFillColor = QTETweaks.ringShadowColor = new Color(0, 0, 0, .2f);

		Performance.StartAudioGameplay();
	}

	protected override void MinigameUpdate()
	{
		if (!_finished)
		{
			bool beatcountFinished = Performance.AudioClock.BeatCount.measure >= 48;
			if (Performance.SongFinished || beatcountFinished)
			{
				_finished = true;
				Debug.Log("Song finished @ " + Performance.AudioClock.BeatCount + ", exiting Minigame");
				FinishMinigame(-1);
			}
		}
	}
}
