/*
 * Drives a music video from a beatmap in time with an AudioClock. BuildFromBeatmap turns view and
 * animate beats into synced events tied to views and Spine skeletons. Setup converts their beat
 * timings to DSP times against the clock and resets every skeleton, and each Update then fires the
 * events whose time has passed. Only the latest due view change per frame is applied, while each
 * animation starts on its track, fast-forwarded by how late it is. ForceApplySetupAnimations
 * separately poses skeletons with the end state of animations at or before beat zero.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalmeTor;
using Spine.Unity;
using UnityEngine;

public class MusicVideo : MonoBehaviour {
	public ViewController ViewController;
	public ViewWithSpines[] ViewsWithSpines;
	public PerformanceSkeletonSettings SkeletonSettings;
	public List<MusicVideoSyncedEvent> SyncedEvents = new();

	string[] chords = { "C", "Dm", "F", "G" };
	private int _tempChord = -1;

	double frameTime = 1.0 / 12.0;

	bool _initialized;

	public AudioClock AudioClock;

	public Action<MusicVideoViewChange> OnSetView;

	public void Setup() {
		// A negative StartTime means the clock has no start yet. Setup stops here, _initialized
		// stays false and Update does nothing.
		if (AudioClock.StartTime < 0) {
			PrettyPrint.perror("AudioClock.StartTime is not set");
			return;
		}

		if (SyncedEvents.Count == 0) { return; }

		// Fired is cleared so a repeated Setup replays the whole list against the current clock.
		for (int i = 0; i < SyncedEvents.Count; i++) {
			MusicVideoSyncedEvent syncedEvent = SyncedEvents[i];
			syncedEvent.SyncTo(AudioClock);
			syncedEvent.Fired = false;
		}

		ResetSpines();

		Evaluate();

		_initialized = true;
	}

	private void ResetSpines() {
		foreach (var view in ViewsWithSpines) {
			foreach (var spine in view.Spines) {
				spine.AnimationState.ClearTracks();
				spine.Skeleton.SetToSetupPose();
			}
		}
	}

	public void BuildFromBeatmap(Beatmap beatmap) {
		// Cleared so Update stops evaluating the rebuilt list until Setup syncs it to the clock.
		_initialized = false;
		SyncedEvents.Clear();
		
		foreach (var b in beatmap.Beats) {
			if (b is BeatmapViewBeat viewBeat) {
				var viewChange = new MusicVideoViewChange {
					BeatTiming = viewBeat.BeatTiming.Clone(),
				};

				// Beats whose ViewID matches no entry in ViewsWithSpines are logged and dropped,
				// as are animate beats with an unknown skeleton name.
				var viewWithSpine = ViewsWithSpines.FirstOrDefault(v => v.View.ViewID == viewBeat.ViewID);
				if (viewWithSpine == null) {
					Debug.LogWarning("View " + viewBeat.ViewID + " not found in ViewsWithSpines");
					continue;
				}
				viewChange.View = viewWithSpine?.View;

				viewChange.SwayDistMult = viewBeat.SwayDistMult;
				viewChange.SwaySpdMult = viewBeat.SwaySpdMult;
				SyncedEvents.Add(viewChange);
			}
			
			if (b is BeatmapAnimateBeat animateBeat) {
				var animate = new MusicVideoAnimate {
					BeatTiming = animateBeat.BeatTiming.Clone(),
				};

				var viewWithSpine = ViewsWithSpines.FirstOrDefault(v => v.View.ViewID == animateBeat.ViewID);
				if (viewWithSpine == null) {
					Debug.LogWarning("View " + animateBeat.ViewID + " not found in ViewsWithSpines");
					continue;
				}

				var skeletonSetting = SkeletonSettings.GetSkeletonSetting(animateBeat.SkeletonName);
				if (skeletonSetting == null) {
					Debug.LogWarning("SkeletonSetting " + animateBeat.SkeletonName + " not found in SkeletonSettings");
					continue;
				}

				// The Spine component is picked by its SkeletonDataAsset name, which must equal
				// the skeleton setting's Name plus the _SkeletonData suffix.
				string skeletonAssetName = skeletonSetting.Name + "_SkeletonData";

				var spine = viewWithSpine.Spines.FirstOrDefault(s => s.SkeletonDataAsset.name == skeletonAssetName);
				var animSetting = skeletonSetting.AnimationSettings
					.FirstOrDefault(a => a.AnimationName == animateBeat.AnimationName);
				// With no matching animation setting, the beat's own name is kept and Settings
				// stays null. That gives a zero BeatOffset and makes Evaluate play the animation
				// on track 1.
				if (animSetting == null) {
					animate.AnimationName = animateBeat.AnimationName;
				} else {
					animate.AnimationName = animSetting.AnimationName;
				}

				animate.Spine = spine;
				animate.Settings = animSetting;
				SyncedEvents.Add(animate);
			}
		}
	}
	
	private void Evaluate() {
		if (!_initialized) { return; }

		// The time is read once, so every event this frame is judged against the same value.
		double dspTime = AudioClock.LooseTimer();
		MusicVideoViewChange lastViewChange = null;

		// Events fire in list order. A due view change is only remembered here, so when several
		// are due in one frame, for example after a stall, just the last is applied below.
		for (int i = 0; i < SyncedEvents.Count; i++) {
			MusicVideoSyncedEvent syncedEvent = SyncedEvents[i];
			if (!syncedEvent.Fired && dspTime >= syncedEvent.DspTime) {
				// When the helper treats the current time and the event time as within one 12 fps
				// frame, the animation plays from its start. Otherwise TrackTime is advanced by
				// the lateness, capped at the animation's duration.
				var hasNegativeBeatOffset = Dratavex.Math.DspApproximately(dspTime, syncedEvent.DspTime, frameTime);
				switch (syncedEvent) {
					case MusicVideoViewChange viewChange:
						lastViewChange = viewChange;
						break;
					case MusicVideoAnimate animate:
						// Names containing LOOP loop, except any name that also contains look
						// around room.
						bool loop = animate.AnimationName.Contains("LOOP");
						if (animate.AnimationName.Contains("look around room")) {
							loop = false;
						}

						string beatOffsetStr = "";
						if (animate.BeatOffset != 0) {
							var sign = animate.BeatOffset > 0 ? System.String.Format("+{0:F2}", animate.BeatOffset) : System.String.Format("{0:F2}", animate.BeatOffset);;
							beatOffsetStr = " " + sign;
						}
						
						if (animate.Settings != null) {
							var trackEntry = animate.Spine.AnimationState.SetAnimation(animate.Settings.TrackIndex, animate.Settings.AnimationName, loop);
							if (!hasNegativeBeatOffset) {
								trackEntry.TrackTime = Mathf.Min((float)(dspTime - syncedEvent.DspTime), trackEntry.Animation.Duration);
							}
						} else {
							Debug.LogError(System.String.Format("[{0}]{1}: AnimationSetting not found for {2} {3}.{4}, defaulting to track 1", animate.BeatTiming, beatOffsetStr, animate.Spine, animate.Spine.name, animate.AnimationName));
							var track = animate.Spine.AnimationState.SetAnimation(1, animate.AnimationName, loop);
							if (!hasNegativeBeatOffset) {
								track.TrackTime = Mathf.Min((float)(dspTime - syncedEvent.DspTime), track.Animation.Duration);
							}
						}
						break;
				}
				syncedEvent.Fired = true;
			}
		}
		if (lastViewChange != null) {
			// The outgoing view is stored on the event before switching, so OnSetView listeners
			// see both the old and the new view.
			lastViewChange.OldView = ViewController.CurrentView != null ? ViewController.CurrentView.GetComponent<View>() : null;
			ViewController.SetViewIfNotAlready(lastViewChange.View, lastViewChange.SwayDistMult, lastViewChange.SwaySpdMult);
			OnSetView?.Invoke(lastViewChange);
			var view = ViewsWithSpines.FirstOrDefault(v => v.View == lastViewChange.View);
			// Every skeleton in the new view is updated at once, so it shows the animations set
			// this frame.
			foreach (var spine in view.Spines) {
				spine.gameObject.GetComponent<SkeletonAnimationFixedTimestep>().ForceUpdate();
			}
		}
	}

	/// <summary>
	/// Poses skeletons for a start at or before beat zero. After resetting all skeletons, each
	/// animate beat with TotalSixteenths of zero or less is set on its track using the same lookup
	/// and loop rules as above. It then jumps to its last frame by setting TrackTime to the full
	/// duration.
	/// </summary>
	public void ForceApplySetupAnimations(Beatmap beatmap) {
		ResetSpines();
		
		foreach (var b in beatmap.Beats) {
			if (b is BeatmapAnimateBeat animateBeat) {
				if (animateBeat.BeatTiming.TotalSixteenths <= 0) {
					var viewWithSpine = ViewsWithSpines.FirstOrDefault(v => v.View.ViewID == animateBeat.ViewID);
					if (viewWithSpine == null) {
						Debug.LogWarning("View " + animateBeat.ViewID + " not found in ViewsWithSpines");
						continue;
					}

					var skeletonSetting = SkeletonSettings.GetSkeletonSetting(animateBeat.SkeletonName);
					if (skeletonSetting == null) {
						Debug.LogWarning("SkeletonSetting " + animateBeat.SkeletonName + " not found in SkeletonSettings");
						continue;
					}

					string skeletonAssetName = skeletonSetting.Name + "_SkeletonData";

					var spine = viewWithSpine.Spines.FirstOrDefault(s => s.SkeletonDataAsset.name == skeletonAssetName);
					var animSetting = skeletonSetting.AnimationSettings.FirstOrDefault(a => a.AnimationName == animateBeat.AnimationName);
					Spine.TrackEntry trackEntry;
					if (animSetting != null) {
						var animName = animSetting.AnimationName;
						var loop = animName.Contains("LOOP");
						if (animName.Contains("look around room")) {
							loop = false;
						}
						trackEntry = spine.AnimationState.SetAnimation(animSetting.TrackIndex, animName, loop);
					} else {
						var animName = animateBeat.AnimationName;
						var loop = animName.Contains("LOOP");
						if (animName.Contains("look around room")) {
							loop = false;
						}
						trackEntry = spine.AnimationState.SetAnimation(1, animName, loop);
					}

					trackEntry.TrackTime = trackEntry.Animation.Duration;
				}
			}
		}
	}

	[ContextMenu("Auto-populate View Data")]
	private void PopulateViewData() {
		var iconColors = new Color[] {
			"#F0F0FA".ToColor(), // white
			"#ffb88c".ToColor(), // orange
			"#ff9999".ToColor(), // red
			"#fcbad3".ToColor(), // pink
			"#f0cafc".ToColor(), // light purple
			"#a991e8".ToColor(), // purple
			"#6772e5".ToColor(), // dark blue
			"#99ccff".ToColor(), // light blue
			"#38b2a5".ToColor(), // teal
			"#62d2a2".ToColor(), // green
			"#82ffb0".ToColor(), // light green 
			"#ffe676".ToColor(), // light yellow
			"#ffdd99".ToColor(), // light orange
			"#ffbb42".ToColor(), // yellow
			"#ff9e42".ToColor(), // orange
			"#9c6343".ToColor(), // brown 
			"#8d6262".ToColor(), // dark red
		};

		ViewController = FindObjectOfType<ViewController>();
		if (ViewController == null) {
			Debug.LogError("ViewController not found in scene");
			return;
		}
		
		View[] views = ViewController.GetComponentsInChildren<View>(true);
		if (views == null) {
			Debug.LogError("No views found in ViewController");
			return;
		}
		
		var vws = new List<ViewWithSpines>();
		for (int i = 0; i < views.Length; i++) {
			var view = views[i];
			var spines = view.GetComponentsInChildren<SkeletonAnimation>(true);
			if (spines == null) {
				Debug.LogError("No spines found in " + view.name);
				continue;
			}	
			var viewWithSpines = new ViewWithSpines() {
				View = view,
				Spines = spines,
				IconColor = iconColors[i % iconColors.Length]
			};
			vws.Add(viewWithSpines);
		}

		ViewsWithSpines = vws.ToArray();
	}

	private void Update() {
		Evaluate();
	}
}

public abstract class MusicVideoSyncedEvent {
	/// <summary>
	/// Length of one animation frame in seconds at 12 fps, used to turn a frame count into a time
	/// offset.
	/// </summary>
	public const double FrameTime = 1.0 / 12.0;
	public BeatTiming BeatTiming;

	private double _beatTimeDsp;
	public bool Fired { get; set; }

	public void SyncTo(AudioClock AudioClock) {
		// Must run before DspTime is read, since until then _beatTimeDsp is zero and DspTime
		// equals just the offset.
		_beatTimeDsp = BeatTiming.AsDspTime(AudioClock);
	}

	public double DspTime {
		get {
			return _beatTimeDsp + BeatOffset;
		}
	}

	public virtual double BeatOffset {
		get {
			return 0;
		}
	}
}

public class MusicVideoViewChange : MusicVideoSyncedEvent {
	public View View;
	public View OldView;
	public float SwayDistMult = 1.0f;
	public float SwaySpdMult = 1.0f;
}

public class MusicVideoAnimate : MusicVideoSyncedEvent {
	public Spine.Unity.SkeletonAnimation Spine;
	public PerformanceAnimationSetting Settings;
	public string AnimationName;

	public override double BeatOffset {
		get {
			if (Settings == null) {
				return 0;
			}

			// Fires BeatFrame frames early: a BeatFrame of 3 gives -0.25 s, so the animation's
			// third 12 fps frame falls on the beat.
			return -Settings.BeatFrame * FrameTime;
		}
	}
}
