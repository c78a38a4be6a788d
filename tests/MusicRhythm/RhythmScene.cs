using System;
using UnityEngine;
using UnityEngine.UI;
using Rewired;
using Xunit;

namespace Tests.MusicRhythm
{
    /// <summary>
    /// A rhythm minigame scene's shared pieces, built as the scene holds them: the audio clock, the
    /// on-screen log, the performance effects over the views, the pad feedback manager, and the
    /// player with the Minigames map on (as Performance's EnableMap("Minigames") leaves it).
    /// </summary>
    public abstract class RhythmScene : EngineTest
    {
        protected readonly AudioClock Clock;
        protected readonly AudioLogger Logger;
        protected readonly PerformanceEffects Effects;
        protected readonly Player Player;

        protected RhythmScene()
        {
            ReInput.Initialize(typeof(RewiredConsts.Action), typeof(RewiredConsts.Category), typeof(RewiredConsts.Player), typeof(RewiredConsts.CustomController), "Default", "Minigames");
            Player = ReInput.players.GetPlayer(0);
            new GameObject("GameTime").AddComponent<GameTime>();
            Clock = new GameObject("AudioClock").AddComponent<AudioClock>();
            Clock.bpm = 120;

            var log = Off("AudioLogger");
            Logger = log.AddComponent<AudioLogger>();
            Logger.log = log.AddComponent<TMPro.TextMeshProUGUI>();

            var views = Off("Views");
            Effects = new GameObject("PerformanceEffects").AddComponent<PerformanceEffects>();
            Effects.ViewController = views.AddComponent<ViewController>();
            Effects.ChromaticAberration = views.AddComponent<WholeShotChromaticAberrationPseudograb>();

            var input = Off("InputMaster");
            SetField(input.AddComponent<Scr_GamepadManager>(), "uiHapticsManifest", ScriptableObject.CreateInstance<SO_UIHapticsManifest>());
            input.SetActive(true);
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

        protected static void SetField(object target, string field, object value) =>
            target.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic).SetValue(target, value);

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

        protected void RunUntilDsp(double dspTime) => EngineLoop.RunUntil(() => Clock.LooseTimer() >= dspTime);
    }
}
