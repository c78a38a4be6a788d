using UnityEngine;
using UnityEngine.UI;
using Rewired;
using Xunit;

namespace Tests.MusicRhythm
{
    /// <summary>
    /// A rhythm minigame scene over the game's persistent rig, with the Minigames maps alone on as
    /// a minigame that has begun its gameplay leaves them, and the scene's shared pieces: the audio clock, the on-screen log,
    /// the performance effects over the views and the pad feedback manager.
    /// </summary>
    public abstract class RhythmScene : EngineTest
    {
        protected readonly AudioClock Clock;
        protected readonly AudioLogger Logger;
        protected readonly PerformanceEffects Effects;
        protected readonly Player Player;

        protected RhythmScene()
        {
            Host.SplashScene.ConfigureProject();
            Host.SplashScene.BuildRig();
            EngineLoop.RunFrame();
            Mgr_PlayState.Instance.EnterMinigameComplete();
            Player = ReInput.players.GetPlayer(0);
            Clock = new GameObject("AudioClock").AddComponent<AudioClock>();
            Clock.bpm = 120;

            var log = Off("AudioLogger");
            Logger = log.AddComponent<AudioLogger>();
            Logger.log = log.AddComponent<TMPro.TextMeshProUGUI>();

            var views = Off("Views");
            Effects = new GameObject("PerformanceEffects").AddComponent<PerformanceEffects>();
            Effects.ViewController = views.AddComponent<ViewController>();
            Effects.ChromaticAberration = views.AddComponent<WholeShotChromaticAberrationPseudograb>();

        }

        protected static GameObject Off(string name, Transform parent = null)
        {
            var go = new GameObject(name);
            go.SetActive(false);
            if (parent != null) go.transform.SetParent(parent, false);
            return go;
        }

        protected static T Child<T>(GameObject parent, string name) where T : Component
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent.transform, false);
            return go.AddComponent<T>();
        }

        protected static CircleMeter Meter(GameObject parent, string name)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent.transform, false);
            go.AddComponent<Image>();
            go.AddComponent<MarginImage>();
            return go.AddComponent<CircleMeter>();
        }

        /// <summary>An inactive pop flipbook, as the prefabs hold them.</summary>
        protected static ImageFlipbook Flipbook(GameObject parent, string name)
        {
            var go = Off(name, parent.transform);
            go.AddComponent<RawImage>();
            var book = go.AddComponent<ImageFlipbook>();
            book.totalFrames = 1;
            book.framesW = 1;
            return book;
        }


        /// <summary>Starts the clock a second from now, as Performance schedules the song.</summary>
        protected double StartClock()
        {
            Clock.StartTime = AudioSettings.dspTime + 1.0;
            return Clock.StartTime;
        }

        public override void Dispose()
        {
            var caught = EngineLoop.CaughtExceptions.ToArray();
            base.Dispose();
            Assert.Empty(caught);
        }

        protected const float Fine = 1f / 600f;

        /// <summary>Presses cross on the first frame at or after the DSP time (frames of 1/600 s).</summary>
        protected void PressAt(double dspTime)
        {
            EngineLoop.RunUntil(() => Clock.LooseTimer() >= dspTime, 100000, Fine);
            Player.Tap("MGPressCross");
            EngineLoop.RunFrame(Fine);
        }

        protected void RunUntilDsp(double dspTime) => EngineLoop.RunUntil(() => Clock.LooseTimer() >= dspTime);
    }
}
