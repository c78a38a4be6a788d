/*
 * Starts the tester scene. It hands its AudioClock to the tester, creates two child AudioSources
 * and cuts to the first view. It then schedules the track, and optionally the metronome, so the
 * tester begins PrefetchTime seconds ahead on the DSP clock.
 */
using System;
using UnityEngine;

public class MusicVideoTesterDriver : MonoBehaviour {
	public MusicVideoTester MusicVideoTester;
	public AudioClock AudioClock;
	public Metronome Metronome;

	public double PrefetchTime = 2.0;
	public bool StartMetronome;

	public Track Track;

	private AudioSource[] _sources = new AudioSource[2];

	bool _started;
	bool _finished;
	
	void Awake() {
		// Assigned in Awake so the tester holds the clock before any Start runs.
		MusicVideoTester.AudioClock = AudioClock;
	}

	void Start() {
		_started = true;

		Debug.Log("MusicVideoTesterDriver Start()");

		MusicVideoTester.ViewController.ChangeShotToInstant(MusicVideoTester.ViewsWithSpines[0].View, 0, 0);
		
		for (var i = 0; i < 2; i++) {
			var go = new GameObject(String.Format("Source {0}", i + 1));
			go.transform.SetParent(gameObject.transform);
			_sources[i] = go.AddComponent<AudioSource>();
		}

		StartAudioGameplay();
	}

	public void StartAudioGameplay(bool clearBeatmap = false) {
		// Scheduling ahead lets PlayScheduled start the clip at exactly this DSP time, the same
		// value the clock uses as its zero.
		double startTime = AudioSettings.dspTime + PrefetchTime;
		AudioClock.StartTime = startTime;
		AudioClock.bpm = Track.bpm;
		AudioClock.beatsPerMeasure = Track.beatsPerMeasure;
		AudioClock.enabled = true;
		
		_sources[0].clip = Track.clip;
		_sources[0].time = 0;
		_sources[0].PlayScheduled(startTime);
		
		if (Metronome != null) {
			Metronome.Stop();
			if (StartMetronome) {
				AudioClock.StartMetronome(Metronome);
			}
		}

		MusicVideoTester.Init();
	}

	private void PlayFrom(BeatTiming beatTiming) {
		if (_sources[0].clip == null) {
			Debug.Log("No clip to play");
			return;
		}
		_sources[0].Stop();
		double seek = AudioClock.GetQuantizedTime(beatTiming, true);
		_sources[0].time = (float)seek;
		double endTime = AudioSettings.dspTime + 1.0;
		_sources[0].PlayScheduled(endTime);
		// Back-dated so clock zero lines up with the clip's start: seeking 10 s and playing at DSP
		// 105 gives a StartTime of 95.
		AudioClock.StartTime = endTime - seek;
	}
}
