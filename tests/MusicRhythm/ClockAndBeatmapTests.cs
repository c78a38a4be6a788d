/*
 * Checks the timing the catchers rest on: the beat clock's counting and quantizing from dsp time,
 * the calibration's averaging of press offsets, beatmap markup parsing and its round trip, and the
 * music video switching views on its beats. Time moves through RhythmScene's StartClock, PressAt
 * and RunUntilDsp.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests.MusicRhythm
{
    public class ClockAndBeatmapTests : RhythmScene
    {
        [Fact]
        public void BeatClockCountsBeatsAndBarsFromDspTime()
        {
            int beats = 0, bars = 0;
            Clock.OnBeat += c => beats++;
            Clock.OnMeasure += c => bars++;
            Clock.Metronome = new GameObject("Metronome").AddComponent<Metronome>();
            Clock.RunMetronone = true;
            double start = StartClock();
            // For the ten frames after StartClock the clock still reports not started and has
            // counted no beats, while the metronome already runs at 120 bpm.
            EngineLoop.RunFrames(10);
            Assert.False(Clock.Started);
            Assert.Equal(0, beats);
            Assert.True(Clock.Metronome.Running);
            Assert.Equal(120, Clock.Metronome.bpm);

            // 120 bpm in 4/4: a bar lasts 2 s, so 2.05 s after the start the clock is in bar 2.
            RunUntilDsp(start + 2.05);
            Assert.True(Clock.BeatCount.Is(2));
            // Five beats are the four of bar 1 plus the downbeat of bar 2, and the two bars are
            // bars 1 and 2.
            Assert.Equal(5, beats);
            Assert.Equal(2, bars);
            // Bar 2 begins 2 s in and a beat lasts 0.5 s, so subdivision 3 at 2.25 s means 0.125 s
            // steps, four per beat.
            Assert.Equal(start + 2.25, Clock.GetQuantizedTime(2, 1, 3), 6);
            // 0.52 s is nearest 0.5 s, the second beat of bar 1.
            Assert.True(Clock.NearestBeatFromTime(start + 0.52).Is(1, 2, 1));
        }

        [Fact]
        public void CalibrationSceneFoldsTheMeanOffsetOfThePressesIntoItsCorrection()
        {
            var go = Off("CalibrationTest");
            var test = go.AddComponent<CalibrationTest>();
            test.audioClock = Clock;
            test.metronome = new GameObject("Metronome").AddComponent<Metronome>();
            test.debugOffset = Child<Text>(go, "Offset");
            test.debugImage = Child<Image>(go, "Image");
            go.SetActive(true);
            // One press a bar, 40 ms after each downbeat, for the 12 samples of its window.
            for (int bar = 2; bar <= 13; bar++) PressAt(Clock.GetQuantizedTime(bar, 1, 1) + 0.04);
            Assert.InRange(test.calibration.Correction, 0.04, 0.045);

            // A window that spreads wider than the threshold leaves the correction alone.
            for (int i = 0; i < 11; i++) test.calibration.AddSample(i % 2 * 0.2);
            Assert.False(test.calibration.AddSample(0.2));
            Assert.InRange(test.calibration.Correction, 0.04, 0.045);
        }

        /// <summary>
        /// A header, blank lines, a group section, and beats carrying row and view fields.
        /// </summary>
        const string Markup = "Beatmap\nversion: 8.26.2022\n2.1.3  type: slam\n\n[group: 2]\n\n3.2.1  type: qte_cross  row: 4\n\n4.1.1  type: mv_view  view: Front View\n";

        [Fact]
        public void BeatmapFromMarkupGivesItsBeats()
        {
            var map = BeatmapMarkup.Parse(Markup);
            Assert.Equal(3, map.Beats.Count);
            Assert.Equal("slam", map.Beats[0].BeatType);
            Assert.True(map.Beats[0].BeatTiming.Is(2, 1, 3));
            // The slam comes before any [group: N] line and gets -1; the qte_cross after [group:
            // 2] gets 2.
            Assert.Equal(-1, map.Beats[0].Group);
            Assert.Equal(2, map.Beats[1].Group);
            Assert.Equal(4, map.Beats[1].EditorRow);
            Assert.Equal("Front View", Assert.IsType<BeatmapViewBeat>(map.Beats[2]).ViewID);
            // Beat 5 lies after the mv_view at 4.1.1, so Front View is inferred there.
            Assert.Equal("Front View", map.InferCurrentViewAt(new BeatTiming(5)));

            // Parsing AsMarkup's output again gives the same beat types in the same order.
            var again = BeatmapMarkup.Parse(map.AsMarkup());
            Assert.Equal(new[] { "slam", "qte_cross", "mv_view" }, again.Beats.ConvertAll(b => b.BeatType));
        }

        /// <summary>
        /// Each case yields null: a header with no beats, an unknown type, a beat with no type, and
        /// a differing version when quitOnVersionMismatch is set.
        /// </summary>
        [Theory]
        [InlineData("Beatmap\nversion: 8.26.2022\n")]
        [InlineData("1.1.1  type: drum\n")]
        [InlineData("1.1.1  row: 2\n")]
        [InlineData("version: 1.1.2000\n1.1.1  type: slam\n")]
        public void MarkupWithoutUsableBeatsGivesNoBeatmap(string markup)
        {
            Assert.Null(BeatmapMarkup.Parse(markup, quitOnVersionMismatch: true));
        }

        [Fact]
        public void MusicVideoChangesViewOnItsBeats()
        {
            var controller = new GameObject("ViewController").AddComponent<ViewController>();
            View MakeView(int id)
            {
                var view = Child<View>(controller.gameObject, "V" + id + "_Shot");
                view.ID = id;
                // Both cameras get orthographic size 5.
                Child<Transform>(view.gameObject, "CameraController").gameObject.AddComponent<Camera>().orthographicSize = 5;
                return view;
            }
            var a = MakeView(1);
            var b = MakeView(2);
            var video = Off("MusicVideo").AddComponent<MusicVideo>();
            video.ViewController = controller;
            video.AudioClock = Clock;
            video.ViewsWithSpines = new[] { new ViewWithSpines { View = a, Spines = new Spine.Unity.SkeletonAnimation[0] }, new ViewWithSpines { View = b, Spines = new Spine.Unity.SkeletonAnimation[0] } };
            var label = Off("Label");
            label.AddComponent<Text>();
            label.AddComponent<MusicVideoAnimationLabel>().MusicVideo = video;
            label.SetActive(true);
            video.gameObject.SetActive(true);
            EngineLoop.RunFrame();

            double start = StartClock();
            // V1 starts at 1.1.1 and V2 at 2.1.1, which is 2 s in, since bar 2 begins 2 s after
            // the start.
            video.BuildFromBeatmap(BeatmapMarkup.Parse("1.1.1  type: mv_view  view: V1\n2.1.1  type: mv_view  view: V2"));
            video.Setup();
            // Each view is checked 0.1 s after its switch time.
            RunUntilDsp(start + 0.1);
            Assert.Same(a.gameObject, ViewController.CurrentView);
            RunUntilDsp(start + 2.1);
            Assert.Same(b.gameObject, ViewController.CurrentView);
            // The outgoing view's camera is disabled once the next view takes over.
            Assert.False(a.Cam.enabled);
            // The label reflects the switch from view 1 to view 2.
            Assert.Equal("[1 (5) -> 2 (5)]", label.GetComponent<Text>().text);
        }
    }
}
