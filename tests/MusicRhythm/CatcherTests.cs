using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests.MusicRhythm
{
    public class CatcherTests : RhythmScene
    {
        const float Fine = 1f / 600f;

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

            var drawer = new GameObject("ConstellationDrawer").AddComponent<ConstellationDrawer>();
            drawer.AudioClock = Clock;
            drawer.AudioLogger = Logger;
            drawer.PerformanceEffects = Effects;
            drawer.RingQTEPrefab = prefab;
            drawer.RingQTEContainer = new GameObject("Rings");
            return drawer;
        }

        ConstellationDrawer PlayRings(Beatmap map)
        {
            var drawer = Drawer();
            StartClock();
            drawer.BuildFromBeatmap(map);
            drawer.Init();
            return drawer;
        }

        void PressAt(double dspTime, string action = "MGPressCross")
        {
            EngineLoop.RunUntil(() => Clock.LooseTimer() >= dspTime, 100000, Fine);
            Player.Tap(action);
            EngineLoop.RunFrame(Fine);
        }

        [Fact]
        public void RingPressedOnTheBeatScoresAHitAndAnUnpressedRingAMiss()
        {
            var drawer = PlayRings(Map("2.1.1  type: qte_cross", "3.1.1  type: qte_cross"));
            var hit = drawer.RingQTEs[0];
            var missed = drawer.RingQTEs[1];
            PressAt(hit.BeatTimeDsp);
            RunUntilDsp(missed.BeatTimeDsp + QTETweaks.W5 + 0.05);

            Assert.True(hit.Popped && hit.Success);
            Assert.True(missed.Popped);
            Assert.False(missed.Success);
            Assert.Contains("[QTE 2] Miss! (no press)", Logger.log.text);

            // The score over every catcher: one hit of two passes half and fails the default 75%.
            var performance = Off("Performance").AddComponent<Performance>();
            performance.ConstellationDrawer = drawer;
            performance.BeatCatcher = Off("BeatCatcher").AddComponent<BeatCatcher>();
            performance.SlamCatchers = new SlamCatcher[0];
            Assert.True(performance.GetSuccess(0.5f));
            Assert.False(performance.GetSuccess());
        }

        [Theory]
        [InlineData(0.0, "Perfect", true)]
        [InlineData(0.1, "Poor", true)]
        [InlineData(0.16, "Barely", true)]
        [InlineData(-0.3, "Miss!", false)]
        [InlineData(0.3, "Miss! (no press)", false)]
        public void RingJudgesAPressByItsOffsetFromTheBeat(double offset, string grade, bool success)
        {
            var ring = PlayRings(Map("3.1.1  type: qte_circle")).RingQTEs[0];
            PressAt(ring.BeatTimeDsp + offset);
            Assert.True(ring.Popped);
            Assert.Equal(success, ring.Success);
            Assert.EndsWith(grade, Logger.log.text);
        }

        [Fact]
        public void PressFarFromTheBeatIsIgnored()
        {
            var ring = PlayRings(Map("3.1.1  type: qte_cross")).RingQTEs[0];
            PressAt(ring.BeatTimeDsp - 0.7);
            Assert.False(ring.Popped);
            Assert.EndsWith("hit ignored, way out of range.", Logger.log.text);
        }

        SlamCatcher Slams(Beatmap map)
        {
            var prefab = Off("Slam");
            prefab.AddComponent<RectTransform>();
            var slam = prefab.AddComponent<Slam>();
            slam.SlamVisual = new GameObject("Visual");
            slam.SlamVisual.transform.SetParent(prefab.transform, false);
            slam.PopAnim = Flipbook(prefab, "Pop");
            slam.lightningAnim = Off("Lightning", prefab.transform).AddComponent<LightningAnim>();
            slam.lightningAnim.frames = new[] { new GameObject(), new GameObject(), new GameObject(), new GameObject(), new GameObject() };
            slam.FailAnimator = Child<Animator>(prefab, "Fail");

            var catcher = new GameObject("SlamCatcher").AddComponent<SlamCatcher>();
            catcher.AxisAction = "MGLeftStickX";
            catcher.AudioClock = Clock;
            catcher.AudioLogger = Logger;
            catcher.PerformanceEffects = Effects;
            catcher.SlamPrefab = prefab;
            catcher.SlamContainer = new GameObject("Slams");
            catcher.Target = new GameObject("Target").AddComponent<Image>();
            catcher.ArrivalFrames = new[] { new GameObject("A0"), new GameObject("A1") };
            EngineLoop.RunFrame();
            StartClock();
            catcher.BuildFromBeatmap(map);
            catcher.Init();
            return catcher;
        }

        [Fact]
        public void SlamFlickedOnTheBeatScoresAHitAndAnUnflickedSlamAMiss()
        {
            var catcher = Slams(Map("2.1.1  type: slam", "3.1.1  type: slam", "3.1.1  type: qte_cross"));
            Assert.Equal(2, catcher.Slams.Count);
            var hit = catcher.Slams[0];
            var missed = catcher.Slams[1];
            EngineLoop.RunUntil(() => Clock.LooseTimer() >= hit.BeatTimeDsp, 100000, Fine);
            Player.SetAxis("MGLeftStickX", -1f);
            EngineLoop.RunFrames(2, Fine);
            Player.SetAxis("MGLeftStickX", 0f);
            RunUntilDsp(missed.BeatTimeDsp + SlamCatcherTweaks.W5 + 0.05);

            Assert.True(hit.Popped && hit.Success);
            Assert.True(missed.Popped);
            Assert.False(missed.Success);
            Assert.Contains("[Slam 2] Miss! (no press)", Logger.log.text);
        }

        BeatCatcher Lanes(Beatmap map)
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
            beat.BeatVisual = new GameObject("Visual");
            beat.BeatVisual.transform.SetParent(prefab.transform, false);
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
            EngineLoop.RunFrame();
            StartClock();
            catcher.BuildFromBeatmap(map);
            catcher.Init();
            return catcher;
        }

        /// <summary>The engine stand-in sends no FixedUpdate yet (asked of the lead), so the input's
        /// fixed step, which smooths the stick, is sent here once a frame.</summary>
        void RunWithFixedStep(BeatCatcherInput input, double dspTime)
        {
            var fixedUpdate = typeof(BeatCatcherInput).GetMethod("FixedUpdate", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
            EngineLoop.RunUntil(() => { fixedUpdate.Invoke(input, null); return Clock.LooseTimer() >= dspTime; });
        }

        [Fact]
        public void BeatCaughtInItsLaneScoresAHitAndOneInAnotherLaneAMiss()
        {
            var catcher = Lanes(Map("2.1.1  type: catch_<", "3.1.1  type: catch_>", "3.2.1  type: slam"));
            Assert.Equal(2, catcher.Beats.Count);
            Player.SetAxis("UIHorizontal", -1f);
            RunWithFixedStep(catcher.input, catcher.Beats[0].BeatTimeDsp + 0.05);
            Assert.Equal(0, catcher.input.SelectedIndex);
            Assert.True(catcher.Beats[0].Popped && catcher.Beats[0].Success);
            Assert.Equal(BeatCatcherTweaks.CatchWheelIncrease, catcher.wheel.selectionTimeFrac, 4);

            RunWithFixedStep(catcher.input, catcher.Beats[1].BeatTimeDsp + 0.05);
            Assert.True(catcher.Beats[1].Popped);
            Assert.False(catcher.Beats[1].Success);
            Assert.Equal(0f, catcher.wheel.selectionTimeFrac);
        }
    }
}
