/*
 * Test harness that steps through every view and every configured animation of that view's
 * skeletons at a fixed interval, against an AudioClock. BuildBeatmap lays out the sequence and
 * Init syncs it to the clock, marking what has already passed. Update then cuts views and plays
 * animations as their times arrive, logging each to the console and an optional text label.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using Dratavex;

public class MusicVideoTester : MonoBehaviour {
	public ViewController ViewController;
	public ViewWithSpines[] ViewsWithSpines;
	public PerformanceSkeletonSettings Settings;
	public List<MusicVideoSyncedEvent> Events = new();

	private bool initialized;

	public AudioClock AudioClock;
	public BeatTiming StartAt;
	public BeatTiming Interval;
	public TextMeshProUGUI Text;

	void Start() {
		if (Events.Count == 0) {
			BuildBeatmap();
		}
	}

	public void BuildBeatmap() {
		initialized = false;

		Events.Clear();
		var clock = StartAt.Clone();
		// Each view gets a cut at the running clock, then one animation per setting of each of its
		// skeletons, each step one Interval later. With two skeletons of three animations each,
		// the cut lands at step 0, the animations at steps 1 to 6 and the next view at step 7.
		for (var viewIndex = 0; viewIndex < ViewsWithSpines.Length; viewIndex++) {
			var viewWithSpines = ViewsWithSpines[viewIndex];
			var viewChange = new MusicVideoViewChange {
				BeatTiming = clock.Clone(),
				View = viewWithSpines.View,
			};
			Events.Add(viewChange);
			clock.Add(Interval);
			for (int spineIndex = 0; spineIndex < viewWithSpines.Spines.Length; spineIndex++) {
				var spine = viewWithSpines.Spines[spineIndex];
				var skeletonSetting = Settings.GetSkeletonSetting(spine.SkeletonName());
				for (int animationIndex = 0; animationIndex < skeletonSetting.AnimationSettings.Length; animationIndex++) {
					var animationSetting = skeletonSetting.AnimationSettings[animationIndex];
					var animate = new MusicVideoAnimate {
						BeatTiming = clock.Clone(),
						Spine = spine,
						Settings = animationSetting,
					};
					Events.Add(animate);
					clock.Add(Interval);
				}
			}
		}
	}

	public void Init(bool resetAll = false) {
		if (Events.Count == 0) {
			BuildBeatmap();
		}

		double dspTime = AudioClock.LooseTimer();
		for (int i = 0; i < Events.Count; i++) {
			var evt = Events[i];
			evt.SyncTo(AudioClock);
			// Unless resetAll is set, events already behind the clock are marked fired, so
			// starting mid-song does not replay them all in one frame.
			evt.Fired = !resetAll && evt.DspTime < dspTime;
		}

		initialized = true;
	}

	void Update() {
		if (!initialized) { return; }

		double dspTime = AudioClock.LooseTimer();
		for (int i = 0; i < Events.Count; i++) {
			var evt = Events[i];
			if (!evt.Fired && dspTime >= evt.DspTime && !evt.Fired) {
				switch (evt) {
					case MusicVideoViewChange viewChange:
						ViewController.ChangeShotToInstant(viewChange.View, viewChange.SwayDistMult, viewChange.SwaySpdMult);
						break;
					case MusicVideoAnimate animate:
						string beatOffsetStr = "";
						if (animate.BeatOffset != 0) {
							var sign = animate.BeatOffset > 0 ? System.String.Format("+{0:F2}", animate.BeatOffset) : System.String.Format("{0:F2}", animate.BeatOffset);;
							beatOffsetStr = " " + sign;
						}
						string log = System.String.Format("[{0}]{1}: Play {2}.{3} on track {4} ({5}/{6})", animate.BeatTiming, beatOffsetStr, animate.Spine.name, animate.Settings.AnimationName, animate.Settings.TrackIndex, i + 1, Events.Count);
						Debug.Log(log);
						if (Text != null) {
							Text.text = log;
						}
						// Played once without looping on the setting's track, whatever the
						// animation name.
						animate.Spine.AnimationState.SetAnimation(animate.Settings.TrackIndex, animate.Settings.AnimationName, false);
						break;
				}
				evt.Fired = true;
			}
		}
	}
}
