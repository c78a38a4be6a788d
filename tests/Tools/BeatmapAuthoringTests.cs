/*
 * Records one live press through the beatmap editor's recorder on the shared rhythm clock and
 * checks where it lands. The editor is put in developing mode so that its recorder child is shown.
 * The clock then runs until a sixteenth past 2.1.1, a cross is tapped, and the single recorded
 * beat is compared with both the beatmap's contents and the OnBeatRecorded event.
 */
using UnityEngine;
using Xunit;

namespace Tests.Tools
{
    /// <summary>Beats recorded live in the beatmap editor.</summary>
    public class BeatmapAuthoringTests : Tests.MusicRhythm.RhythmScene
    {
        /// <summary>
        /// A cross pressed a sixteenth after 2.1.1 lands in the beatmap on 2.1.1 by the closest beat
        /// (the mode the recorder starts in), or on 2.1.2 after the left shoulder steps to sixteenths.
        /// </summary>
        [Theory]
        [InlineData(false, 2, 1, 1, Quantize.ClosestBeat)]
        [InlineData(true, 2, 1, 2, Quantize.ClosestSixteenth)]
        public void APressRecordedInTheEditorLandsInTheBeatmapAtItsTime(bool shoulderLeft, int measure, int beat, int sixteenth, Quantize mode)
        {
            var editor = Off("BeatmapEditor").AddComponent<BeatmapEditorController>();
            var recorderObject = Off("BeatmapRecorder", editor.transform);
            editor.ShowWhenEditing = new GameObject[0];
            editor.ShowWhenDeveloping = new[] { recorderObject };
            // Developing is set through its backing field. With it true, the editor is expected to
            // activate its ShowWhenDeveloping objects when enabled, which the assert below checks.
            Host.SplashScene.SetField(editor, "<Developing>k__BackingField", true);
            var recorder = recorderObject.AddComponent<BeatmapRecorder>();
            recorder.AudioClock = Clock;
            recorder.AudioLogger = Logger;
            recorder.Beatmap = new Beatmap();
            recorder.BeatmapEditorController = editor;
            BeatmapBeat recorded = null;
            recorder.OnBeatRecorded += (r, b, added) => recorded = b;
            editor.gameObject.SetActive(true);
            Assert.True(recorderObject.activeSelf);

            StartClock();
            EngineLoop.RunUntil(() => Clock.Started, 1000);
            if (shoulderLeft) { Player.Tap("MGShoulderLeft"); EngineLoop.RunFrame(); }
            double sixteenthLength = AudioClock.GetBeatLength(Clock.bpm) / 4;
            // Steps in 2 ms frames until the loose timer passes 2.1.1 by one sixteenth, a quarter
            // of the beat length. The press therefore falls just late of the beat: rounding to the
            // closest beat pulls it back to 2.1.1, while sixteenth mode keeps it at 2.1.2.
            EngineLoop.RunUntil(() => Clock.LooseTimer() >= Clock.GetQuantizedTime(2, 1, 1) + sixteenthLength, 100000, 0.002f);
            Player.Tap("MGPressCross");
            EngineLoop.RunFrame(0.002f);

            var only = Assert.Single(recorder.Beatmap.Beats);
            Assert.Same(only, recorded);
            Assert.Equal("qte_cross", only.BeatType);
            Assert.Equal(new BeatTiming(measure, beat, sixteenth), only.BeatTiming);
            Assert.Equal(mode, only.QuantizedAs);
        }
    }
}
