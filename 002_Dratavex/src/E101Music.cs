/*
 * Runs an episode's music minigame as a phase machine: title card, intro shot sequence, tutorial,
 * then a rhythm performance. BeginGameplay resets visuals, binds input and jumps to the phase set
 * in the inspector, and MinigameUpdate sends each frame to that phase's update. The title card and
 * intro let the player press TuneAction on the Tuning prompt, and intro completion and the
 * tutorial's finished event carry the game forward. During the performance, beat callbacks script
 * fades, slam catchers and audio filtering, and PerformanceUpdate ends the minigame once the song
 * or a measure limit is reached.
 */
using UnityEngine;
using TMPro;

public class E101Music : Scr_MinigameControl
{
	public override int NumEndings => 2;

	/// <summary>
	/// Inspector-set start point; BeginGameplay treats None as TitleCard, and Writing neither
	/// enters nor updates anything.
	/// </summary>
	public enum Phase
	{
		None,
		TitleCard,
		Intro,
		Writing,
		Tutorial,
		Performance
	}
	public Phase phase = Phase.None;

	public Track[] BetaTrackOptions;
	public LyricGroupBeta[] LyricPairs;
	AudioSource lyricSource;


	public string TuneAction = "MGPressCross";

	/// <summary>
	/// Guards PerformanceUpdate so FinishMinigame runs once per run.
	/// </summary>
	bool _finished;

	Rewired.Player rewired;

	public override void ChooseRandomEnding()
	{
		// -1 is passed instead of a chosen ending index.
		FinishMinigame(-1);
	}

	[Header("Scene references")]
	public Performance Performance;
	public GameObject AudioUI;
	public GameObject TitleCard;
	public TextMeshProUGUI TitleCardText;
	public NoodlingPrompt Tuning;
	public ParticleSystem FirstParticles;
	public SpriteRenderer BlackOverlay;
	public ShotSequence Intro;
	public SimpleTweenTransform LastIntroTween;
	public Tutorial Tutorial;


	SimpleTweenAlt _titleCardTween;
	SimpleTweenAlt _blackTween;
	int _selectedLyricIndex;

	protected override void BeginGameplay()
	{
		
		_finished = false;
		QTETweaks.ringColor = Color.white;
		QTETweaks.ringFillColor = new Color(1, 1, 1, .2f);
		QTETweaks.ringShadowColor = new Color(0, 0, 0, .2f);
		// Applied up front so the music video begins in its set-up pose before any phase shows it.
		Performance.MusicVideo.ForceApplySetupAnimations(Performance.Beatmap);

		LastIntroTween.EasingMethod = Easing.EaseOutSine;
		SetupRewired();
		// Runs after the Rewired player is fetched and before the phase is entered, so the title
		// text starts transparent and particles start stopped.
		Reset();

		switch (phase)
		{
			case Phase.None:
			case Phase.TitleCard:
				EnterTitleCardPhase();
				break;
			case Phase.Intro:
				EnterIntroPhase();
				break;
			case Phase.Tutorial:
				EnterTutorialPhase();
				break;
			case Phase.Performance:
				EnterPerformancePhase();
				break;
			case Phase.Writing:
				break;
		}
	}

	protected override void MinigameUpdate()
	{
		switch (phase)
		{
			case Phase.TitleCard:
				TitlecardUpdate();
				break;
			case Phase.Intro:
				IntroUpdate();
				break;
			case Phase.Performance:
				PerformanceUpdate();
				break;
			case Phase.Writing:
			case Phase.Tutorial:
				break;
		}
	}

	void EnterTitleCardPhase()
	{
		phase = Phase.TitleCard;
		TitleCardText.transform.parent.gameObject.SetActive(true);
		TitleCardText.color = new Color(1, 1, 1, 0);
		float titlePlaytime = 1f;
		// The title text's alpha follows this tween's fraction in TitlecardUpdate.
		_titleCardTween = new SimpleTweenAlt(Dratavex.Common.AeTimeToSeconds("0:00 - 0:50"));
		_titleCardTween.startIn(titlePlaytime);
		// Tuning turns on only after the title card's playtime plus an extra delay, so tuning
		// input is impossible until then.
		StartCoroutine(Dratavex.Common.SetActive(Tuning.gameObject, true, titlePlaytime + Dratavex.Common.AeTimeToSeconds("2:53")));
	}
	void TitlecardUpdate()
	{
		if (_titleCardTween.Tweening)
		{
			TitleCardText.color = new Color(1, 1, 1, _titleCardTween.getFrac());
		}
		// Tuning both plays the noodle and skips straight to the intro, so an early press cuts the
		// title card short.
		if (Tuning.gameObject.activeSelf && Tuning.ButtonFace.activeSelf && rewired.GetButtonDown(TuneAction))
		{
			Tuning.Noodle();
			EnterIntroPhase();
		}
	}
	void EnterIntroPhase()
	{
		phase = Phase.Intro;
		// Forced on so an intro entered directly from BeginGameplay still shows the tuning prompt.
		Tuning.gameObject.SetActive(true);
		TitleCard.SetActive(false);
		Intro.Run(true);
	}
	void IntroUpdate()
	{
		Intro.Step();

		// Tuning can still be played during the intro until OnIntroViewChange hides the button
		// face; it no longer changes phase.
		if (Tuning.gameObject.activeSelf && Tuning.ButtonFace.activeSelf && rewired.GetButtonDown(TuneAction))
		{
			Tuning.Noodle();
		}
		if (Intro.Finished)
		{
			EnterTutorialPhase();
		}
	}
	public void EnterTutorialPhase()
	{
		phase = Phase.Tutorial;
		TitleCard.SetActive(false);
		Tutorial.FadeIn();
		// The performance starts from the tutorial's event, not from an update poll.
		Tutorial.onTutorialFinished += EnterPerformancePhase;
	}
	void EnterPerformancePhase()
	{
		phase = Phase.Performance;
		TitleCard.SetActive(false);
		Tuning.gameObject.SetActive(false);
		AudioUI.SetActive(true);
		Performance.StartAudioGameplay();
	}
	

	void FadeInBlack()
	{
		// The null check makes the fade start once; later calls leave the running tween alone.
		if (_blackTween == null)
		{
			_blackTween = new SimpleTweenAlt(2.5f);
			_blackTween.startIn();
		}
	}
	bool _firstParticlesStarted = false;

	void PerformanceUpdate()
	{
		if (_blackTween != null)
		{
			if (_blackTween.Tweening)
			{
				// Black alpha rises with the tween fraction, and once the tween finishes the
				// particles start exactly once.
				BlackOverlay.color = new Color(0, 0, 0, _blackTween.getFrac());
			}
			if (!_firstParticlesStarted && _blackTween.Finished)
			{
				_firstParticlesStarted = true;
				FirstParticles.Play();
			}
		}

		if (!_finished)
		{
			// Measure 34 is a fallback end point in case SongFinished is not reported.
			bool beatcountFinished = Performance.AudioClock.BeatCount.measure >= 34;
			if (Performance.SongFinished || beatcountFinished)
			{
				_finished = true;
				// Ending 1 on success, 0 otherwise.
				FinishMinigame(Performance.GetSuccess() ? 1 : 0);
			}
		}
	}
	void OnEnable()
	{
		// Performance and Intro must be assigned before the component is enabled, and OnDisable
		// removes the same handlers.
		Performance.AudioClock.OnBeat += OnBeat;
		Performance.MusicVideo.OnSetView += OnViewChange;

		Intro.OnSetShot += OnIntroViewChange;
	}
	void OnDisable()
	{
		Performance.AudioClock.OnBeat -= OnBeat;
		Performance.MusicVideo.OnSetView -= OnViewChange;

		Intro.OnSetShot -= OnIntroViewChange;
	}
	void OnBeat(AudioClock audioClock)
	{
		// Beat cues are ignored outside the performance phase.
		if (phase == E101Music.Phase.Performance)
		{
			if (audioClock.BeatCount.Is(8))
			{
				FadeInBlack();
			}
			// Both slam catchers are shown on beats 8 and 24.
			if (audioClock.BeatCount.Is(8) || audioClock.BeatCount.Is(24))
			{
				Performance.SlamCatchers[0].Show();
				Performance.SlamCatchers[1].Show();
			}
			if (audioClock.BeatCount.Is(31))
			{
				AudioUI.SetActive(false);
				AudioSource PerformanceSong = Performance.AudioSources[0];
				// Reuses an existing high-pass filter on the first audio source or adds one, then
				// sets its cutoff to 1068.
				var highPassFilter = PerformanceSong.GetComponent<AudioHighPassFilter>();
				if (highPassFilter == null)
					highPassFilter = PerformanceSong.gameObject.AddComponent<AudioHighPassFilter>();
				highPassFilter.cutoffFrequency = 1068f;
			}
			if (audioClock.BeatCount.Is(33))
			{
				AudioSource PerformanceSong = Performance.AudioSources[0];
				// Fades the first audio source to 0 over 3.5 near the end, before the measure-34
				// cutoff in PerformanceUpdate.
				StartCoroutine(Dratavex.Audio.StartFadeNaive(PerformanceSong, 3.5f, 0, false));
			}
		}
	}

	void OnViewChange(MusicVideoViewChange viewChange)
	{
		if (viewChange.View.ViewID == "6 Outside")
		{
			// The "6 Outside" view switches camera pulses off and starts every
			// SimpleTweenTransform under it; any other view switches pulses back on.
			Performance.PerformanceEffects.CameraPulsesEnabled(false, true);

			SimpleTweenTransform[] tweens = viewChange.View.GetComponentsInChildren<SimpleTweenTransform>();
			foreach (SimpleTweenTransform tween in tweens)
				tween.Run();
		}
		else
		{
			Performance.PerformanceEffects.CameraPulsesEnabled(true, false);
		}
	}
	void OnIntroViewChange(ShotSequence sequence,ShotWrapper shot)
	{
		if(shot.Key == "1 View Fang and Trish Turn")
		{
			// From this shot onward the tuning button face is hidden, so the TuneAction checks
			// stop matching.
			Tuning.ButtonFace.gameObject.SetActive(false);
		}
	}

	void Reset()
	{
		AudioUI.SetActive(false);

		TitleCardText.color = new Color(1, 1, 1, 0);

		_firstParticlesStarted = false;
		FirstParticles.Clear();
		FirstParticles.Stop();
	}

	

	void SetupRewired()
	{
		rewired = Rewired.ReInput.players.GetPlayer(0);
	}
}
