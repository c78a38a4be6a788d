using UnityEngine;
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
            double start = StartClock();
            EngineLoop.RunFrames(10);
            Assert.False(Clock.Started);
            Assert.Equal(0, beats);

            // 120 bpm in 4/4: a bar lasts 2 s, so 2.05 s after the start the clock is in bar 2.
            RunUntilDsp(start + 2.05);
            Assert.True(Clock.BeatCount.Is(2));
            Assert.Equal(5, beats);
            Assert.Equal(2, bars);
            Assert.Equal(start + 2.25, Clock.GetQuantizedTime(2, 1, 3), 6);
            Assert.True(Clock.NearestBeatFromTime(start + 0.52).Is(1, 2, 1));
        }

        [Fact]
        public void CalibrationFoldsTheMeanOfAgreeingSamplesOnly()
        {
            var calibration = new AudioCalibrationData(4);
            Assert.False(calibration.AddSample(0.04));
            Assert.False(calibration.AddSample(0.05));
            Assert.False(calibration.AddSample(0.06));
            Assert.True(calibration.AddSample(0.05));
            Assert.Equal(0.05, calibration.Correction, 6);

            // A window that spreads wider than the threshold leaves the correction alone.
            foreach (var s in new[] { 0.0, 0.2, 0.0 }) calibration.AddSample(s);
            Assert.False(calibration.AddSample(0.2));
            Assert.Equal(0.05, calibration.Correction, 6);
        }

        const string Markup = "Beatmap\nversion: 8.26.2022\n2.1.3  type: slam\n\n[group: 2]\n\n3.2.1  type: qte_cross  row: 4\n\n4.1.1  type: mv_view  view: Front View\n";

        [Fact]
        public void BeatmapFromMarkupGivesItsBeats()
        {
            var map = BeatmapMarkup.Parse(Markup);
            Assert.Equal(3, map.Beats.Count);
            Assert.Equal("slam", map.Beats[0].BeatType);
            Assert.True(map.Beats[0].BeatTiming.Is(2, 1, 3));
            Assert.Equal(-1, map.Beats[0].Group);
            Assert.Equal(2, map.Beats[1].Group);
            Assert.Equal(4, map.Beats[1].EditorRow);
            Assert.Equal("Front View", Assert.IsType<BeatmapViewBeat>(map.Beats[2]).ViewID);
            Assert.Equal("Front View", map.InferCurrentViewAt(new BeatTiming(5)));

            var again = BeatmapMarkup.Parse(map.AsMarkup());
            Assert.Equal(new[] { "slam", "qte_cross", "mv_view" }, again.Beats.ConvertAll(b => b.BeatType));
        }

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
        public void DuplicateBeatsAreNotRecordedTwice()
        {
            var map = new Beatmap();
            Assert.NotNull(map.AddBeatIfNotExists(new BeatTiming(2), BeatTypes.SLAM, Quantize.ClosestSixteenth));
            Assert.Null(map.AddBeatIfNotExists(new BeatTiming(2), BeatTypes.SLAM, Quantize.ClosestSixteenth));
            Assert.NotNull(map.RemoveBeatIfExists(new BeatTiming(2), BeatTypes.SLAM));
            Assert.Empty(map.Beats);
        }
    }
}
