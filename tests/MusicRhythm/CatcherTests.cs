/*
 * Checks the rhythm catchers against the audio clock. Each helper builds a catcher, and the prefab
 * it spawns, from bare GameObjects; Play then builds the catcher from a beatmap parsed from markup
 * and starts it. The tests move clock time and input forward with RhythmScene's StartClock,
 * PressAt, RunUntilDsp and Player, then read each beat's Popped and Success flags and the logger's
 * text. From a mixed beatmap, each catcher keeps only its own beat types, as the asserted counts
 * show. The last two tests wire all three catchers into a Performance and check how the round's
 * hits turn into GetSuccess.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests.MusicRhythm
{
    public class CatcherTests : RhythmScene
    {
        /// <summary>
        /// Each argument is one markup line, such as "3.1.1  type: qte_circle", joined with
        /// newlines.
        /// </summary>
        Beatmap Map(params string[] lines) => BeatmapMarkup.Parse(string.Join("\n", lines));

        ConstellationDrawer Drawer()
        {
            var prefab = Off("RingQTE");
            var ring = prefab.AddComponent<RingQTE>();
            ring.Ring = Meter(prefab, "Ring");
            ring.IntroBlobFill = Meter(prefab, "IntroBlobFill");
            ring.IntroBlobRing = Meter(prefab, "IntroBlobRing");
            ring.RingFader = Child<CanvasGroup>(prefab, "Fader");
            ring.ButtonPrompt = Child<CanvasGroup>(prefab, "Prompt");
            ring.PopAnim = Flipbook(prefab, "Pop");
            ring.FailAnimator = Child<Animator>(prefab, "Fail");
            ring.lightningFrames = new RawImage[0];

            // The drawer shares the scene's Clock, Logger and Effects, so rings are timed against
            // the clock that PressAt and RunUntilDsp move, and their grades end up in Logger.log.
            var drawer = new GameObject("ConstellationDrawer").AddComponent<ConstellationDrawer>();
            drawer.AudioClock = Clock;
            drawer.AudioLogger = Logger;
            drawer.PerformanceEffects = Effects;
            drawer.RingQTEPrefab = prefab;
            drawer.RingQTEContainer = new GameObject("Rings");
            return drawer;
        }

        /// <summary>Builds and starts a catcher on the beatmap as Performance.StartAudioGameplay does.</summary>
        T Play<T>(T catcher, Beatmap map) where T : Component
        {
            // One frame runs before the clock starts, so the new components get their first frame
            // before the beatmap is built.
            EngineLoop.RunFrame();
            StartClock();
            // Each catcher type gets BeatmapFromBeatmap then Init, in that order; any other
            // component type is returned unbuilt.
            switch (catcher)
            {
                case ConstellationDrawer d: d.BuildFromBeatmap(map); d.Init(); break;
                case SlamCatcher s: s.BuildFromBeatmap(map); s.Init(); break;
                case BeatCatcher b: b.BuildFromBeatmap(map); b.Init(); break;
            }
            return catcher;
        }

        ConstellationDrawer PlayRings(Beatmap map) => Play(Drawer(), map);

        /// <summary>
        /// Offsets are seconds from the ring's beat, negative being early: 0 grades Perfect, 0.1
        /// late Poor and 0.16 late Barely; 0.3 early or late pops the ring as a miss (late is
        /// logged as no press), and 0.7 early leaves it unpopped.
        /// </summary>
        [Theory]
        [InlineData(0.0, "Perfect", true, true)]
        [InlineData(0.1, "Poor", true, true)]
        [InlineData(0.16, "Barely", true, true)]
        [InlineData(-0.3, "Miss!", true, false)]
        [InlineData(0.3, "Miss! (no press)", true, false)]
        [InlineData(-0.7, "hit ignored, way out of range.", false, false)]
        public void RingPressedNearItsBeatScoresAHitAndOneMissedAMiss(double offset, string grade, bool popped, bool success)
        {
            // A single qte_circle at 3.1.1 gives the only ring, RingQTEs[0].
            var ring = PlayRings(Map("3.1.1  type: qte_circle")).RingQTEs[0];
            PressAt(ring.BeatTimeDsp + offset);
            Assert.Equal(popped, ring.Popped);
            Assert.Equal(success, ring.Success);
            // EndsWith checks the last grade written to the log.
            Assert.EndsWith(grade, Logger.log.text);
        }

        SlamCatcher Slams()
        {
            var prefab = Off("Slam");
            prefab.AddComponent<RectTransform>();
            var slam = prefab.AddComponent<Slam>();
            slam.SlamVisual = Child<Transform>(prefab, "Visual").gameObject;
            slam.PopAnim = Flipbook(prefab, "Pop");
            slam.lightningAnim = Off("Lightning", prefab.transform).AddComponent<LightningAnim>();
            // The lightning animation gets five empty GameObjects as its frames; new int[5] only
            // supplies the count.
            slam.lightningAnim.frames = System.Array.ConvertAll(new int[5], i => new GameObject());
            slam.FailAnimator = Child<Animator>(prefab, "Fail");

            var catcher = new GameObject("SlamCatcher").AddComponent<SlamCatcher>();
            // The flick is read from MGLeftStickX, the same axis the test drives.
            catcher.AxisAction = "MGLeftStickX";
            catcher.AudioClock = Clock;
            catcher.AudioLogger = Logger;
            catcher.PerformanceEffects = Effects;
            catcher.SlamPrefab = prefab;
            catcher.SlamContainer = new GameObject("Slams");
            catcher.Target = new GameObject("Target").AddComponent<Image>();
            catcher.ArrivalFrames = new[] { new GameObject("A0"), new GameObject("A1") };
            return catcher;
        }

        [Fact]
        public void SlamFlickedOnTheBeatScoresAHitAndAnUnflickedSlamAMiss()
        {
            // The SlamCatcher keeps the two slams and leaves out the qte_cross, even though it
            // shares 3.1.1 with the second slam.
            var catcher = Play(Slams(), Map("2.1.1  type: slam", "3.1.1  type: slam", "3.1.1  type: qte_cross"));
            Assert.Equal(2, catcher.Slams.Count);
            var hit = catcher.Slams[0];
            var missed = catcher.Slams[1];
            // Steps with Fine until the clock reaches the first slam's beat, then holds the stick
            // left for two frames.
            EngineLoop.RunUntil(() => Clock.LooseTimer() >= hit.BeatTimeDsp, 100000, Fine);
            Player.SetAxis("MGLeftStickX", -1f);
            EngineLoop.RunFrames(2, Fine);
            Player.SetAxis("MGLeftStickX", 0f);
            // Runs to SlamCatcherTweaks.W5 plus 0.05 s past the second slam's beat with the stick
            // at rest, so that slam can only be graded as unflicked.
            RunUntilDsp(missed.BeatTimeDsp + SlamCatcherTweaks.W5 + 0.05);

            Assert.True(hit.Popped && hit.Success);
            Assert.True(missed.Popped);
            Assert.False(missed.Success);
            // Slams are numbered from 1 in the log, so the second one appears as "Slam 2".
            Assert.Contains("[Slam 2] Miss! (no press)", Logger.log.text);
        }

        BeatCatcher Lanes()
        {
            var wheel = Off("Wheel").AddComponent<Scr_Wheel>();
            wheel.countdownBar = Meter(wheel.gameObject, "Countdown");
            wheel.selectionBar = Meter(wheel.gameObject, "Selection");
            wheel.blackSupport = Meter(wheel.gameObject, "BlackSupport").gameObject;
            wheel.choiceMeterSupport = Meter(wheel.gameObject, "ChoiceMeterSupport").gameObject;
            wheel.resistantIcon1 = Child<Image>(wheel.gameObject, "Resist1");
            wheel.resistantIcon2 = Child<Image>(wheel.gameObject, "Resist2");

            var prefab = Off("Beat");
            prefab.AddComponent<RectTransform>();
            var beat = prefab.AddComponent<BeatCatcherBeat>();
            beat.BeatVisual = Child<Transform>(prefab, "Visual").gameObject;
            beat.PopAnim = Flipbook(prefab, "Pop");
            beat.XAnimator = Child<Animator>(prefab, "X");

            var catcher = new GameObject("BeatCatcher").AddComponent<BeatCatcher>();
            catcher.AudioClock = Clock;
            catcher.wheel = wheel;
            catcher.input = Child<BeatCatcherInput>(catcher.gameObject, "Input");
            catcher.input.wheel = wheel;
            catcher.PerformanceEffects = Effects;
            catcher.BeatPrefab = prefab;
            catcher.WhiteArrivalFader = Meter(catcher.gameObject, "WhiteFader");
            catcher.HidePop = Flipbook(catcher.gameObject, "HidePop");
            // Three lanes, indexes 0 to 2, each with its own ring, beam and lightning children.
            catcher.BeatTracks = new BeatTrack[3];
            for (int i = 0; i < 3; i++)
            {
                var track = Child<BeatTrack>(catcher.gameObject, "Track " + i);
                track.BeatContainer = track.gameObject;
                track.BeatRing = Child<BeatRing>(track.gameObject, "Ring");
                track.BeatRing.Ring = Meter(track.BeatRing.gameObject, "Circle");
                track.BeatRing.Beam = Child<RawImage>(track.gameObject, "Beam");
                track.BeatRing.LightningFrames = new[] { new GameObject("L0"), new GameObject("L1") };
                track.BeatRing.LightningHolder = Child<RectTransform>(track.gameObject, "Lightning");
                catcher.BeatTracks[i] = track;
            }
            return catcher;
        }

        [Fact]
        public void BeatCaughtInItsLaneScoresAHitAndOneInAnotherLaneAMiss()
        {
            // The two catch beats are kept and the slam at 3.2.1 is left out, so Beats has two
            // entries.
            var catcher = Play(Lanes(), Map("2.1.1  type: catch_<", "3.1.1  type: catch_>", "3.2.1  type: slam"));
            Assert.Equal(2, catcher.Beats.Count);
            // UIHorizontal stays at -1 throughout, so index 0 is selected for the first beat and
            // is still selected when the catch_> beat arrives.
            Player.SetAxis("UIHorizontal", -1f);
            RunUntilDsp(catcher.Beats[0].BeatTimeDsp + 0.05);
            Assert.Equal(0, catcher.input.SelectedIndex);
            Assert.True(catcher.Beats[0].Popped && catcher.Beats[0].Success);
            // A catch raises selectionTimeFrac from 0 to CatchWheelIncrease (compared to 4
            // decimals), and the following miss resets it to 0.
            Assert.Equal(BeatCatcherTweaks.CatchWheelIncrease, catcher.wheel.selectionTimeFrac, 4);

            RunUntilDsp(catcher.Beats[1].BeatTimeDsp + 0.05);
            Assert.True(catcher.Beats[1].Popped);
            Assert.False(catcher.Beats[1].Success);
            Assert.Equal(0f, catcher.wheel.selectionTimeFrac);
        }

        [Fact]
        public void PerformancePlaysItsMarkupAgainstTheClockAndScoresTheRound()
        {
            var go = Off("Performance");
            var performance = go.AddComponent<Performance>();
            // One beat per catcher: the cross ring at 2.1.1, the up catch at 3.1.1 and the slam at
            // 4.1.1.
            performance.Markup = "2.1.1  type: qte_cross\n3.1.1  type: catch_^\n4.1.1  type: slam";
            // 48000 * 10 samples at 48 kHz make a 10 s stereo clip; at 120 bpm bar 4 begins 6 s
            // in, so all the beats fall inside it.
            performance.Track = new Track { clip = AudioClip.Create("song", 48000 * 10, 2, 48000, false), bpm = 120 };
            performance.AudioClock = Clock;
            performance.Metronome = new GameObject("Metronome").AddComponent<Metronome>();
            performance.MusicGameplayRoot = new GameObject("MusicGameplay");
            performance.ConstellationDrawer = Drawer();
            performance.BeatCatcher = Lanes();
            performance.SlamCatchers = new[] { Slams() };
            performance.MusicVideo = new GameObject("MusicVideo").AddComponent<MusicVideo>();
            performance.MusicVideo.AudioClock = Clock;
            performance.MusicVideo.ViewsWithSpines = new ViewWithSpines[0];
            performance.BeatmapRecorder = new GameObject("BeatmapRecorder").AddComponent<BeatmapRecorder>();
            performance.BeatmapRecorder.AudioClock = Clock;
            performance.BeatmapRecorder.AudioLogger = Logger;
            performance.BeatmapRendererSelectable = Off("BeatmapRenderer").AddComponent<BeatmapRendererSelectable>();
            performance.BeatmapRendererSelectable.enabled = false;
            performance.AudioLogger = Logger;
            // Every reference is set before activation, and a frame is run, so the Performance
            // starts with everything it needs.
            go.SetActive(true);
            EngineLoop.RunFrame();

            performance.StartAudioGameplay();
            // StartAudioGameplay moves the game into InMinigame.
            Assert.Equal(Mgr_PlayState.GameStates.InMinigame, Mgr_PlayState.Instance.GameState);
            var ring = performance.ConstellationDrawer.RingQTEs[0];
            // Only the ring is pressed, on its beat; the lane beat and the slam get no input.
            PressAt(ring.BeatTimeDsp);
            // Runs to 0.3 s past bar 4's downbeat, so the slam's beat has passed.
            RunUntilDsp(Clock.GetQuantizedTime(4, 1, 1) + 0.3);

            Assert.True(performance.AudioSources[0].isPlaying);
            Assert.True(ring.Success);
            Assert.False(performance.BeatCatcher.Beats[0].Success);
            Assert.True(performance.SlamCatchers[0].Slams[0].Popped);
            // One hit of three passes a third and fails the default 75%.
            Assert.True(performance.GetSuccess(0.3f));
            Assert.False(performance.GetSuccess());
        }

        [Fact]
        public void RoundWithNothingToCatchFails()
        {
            // No beatmap is built, so no catcher holds beats, and even a threshold of 0 gives a
            // fail.
            var performance = Off("Performance").AddComponent<Performance>();
            performance.ConstellationDrawer = Drawer();
            performance.BeatCatcher = Lanes();
            performance.SlamCatchers = new SlamCatcher[0];
            Assert.False(performance.GetSuccess(0f));
        }
    }
}
