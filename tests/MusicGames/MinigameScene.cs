using System;
using Rewired;
using TMPro;
using Tests.StoryCore;
using UnityEngine;

namespace Tests.MusicGames
{
    /// <summary>
    /// The persistent rig (the host's) and a minigame scene as its scene file holds it: the views
    /// under SCENE_MASTER_Minigame, the minigame's control and its UI parts.
    /// </summary>
    static class MinigameScene
    {
        public static void BuildRig()
        {
            Host.SplashScene.ConfigureProject();
            Host.SplashScene.BuildRig();
            Assets();
        }

        public static void Assets()
        {
            // The UI style the roulettes load and the (empty) bark sheet the controls read.
            EngineLoop.ResourceObjects["BasicBlackNoOutline"] = ScriptableObject.CreateInstance<UiStyle>();
            EngineLoop.ResourceObjects["MinigameBarks"] = new TextAsset("");
        }

        public static Player Player => Scr_InputMaster.Instance.Player;

        /// <summary>Loading scene <paramref name="name"/> builds its views and a T set up by <paramref name="setup"/>.</summary>
        public static void Register<T>(string name, Action<T> setup = null) where T : Scr_MinigameControl
        {
            EngineLoop.SceneBuilders[name] = scene =>
            {
                var views = new GameObject("Views");
                views.transform.SetParent(new GameObject("SCENE_MASTER_Minigame").transform);
                views.AddComponent<ViewController>();
                var go = new GameObject(name, typeof(Canvas));
                go.SetActive(false);
                var control = go.AddComponent<T>();
                setup?.Invoke(control);
                go.SetActive(true);
            };
        }

        public static T Enter<T>(string storyLine) where T : Scr_MinigameControl
        {
            Helper_Ink.ContainsSpecialCall(storyLine, true);
            EngineLoop.RunUntil(() => Scr_MinigameControl.Instance is T t && t.LoadFinished, 120);
            return (T)Scr_MinigameControl.Instance;
        }

        /// <summary>The story scene with <paramref name="ink"/>, played from its first line into the minigame its next line starts.</summary>
        public static StoryRig PlayIntoMinigame(string ink, string[] clipTags)
        {
            var r = StoryRig.Build(ink, clipTags);
            Assets();
            Xunit.Assert.True(EngineLoop.RunUntil(() => r.SubtitleText != "", 600));
            Player.Tap("Advance");
            Xunit.Assert.True(EngineLoop.RunUntil(() => Scr_MinigameControl.Instance != null && Scr_MinigameControl.Instance.LoadFinished, 600));
            return r;
        }

        /// <summary>A performance's beat catcher with the wheel and faders it reads, under an offscreen parent.</summary>
        public static BeatCatcher Catcher(GameObject offscreen)
        {
            var catcher = Part<BeatCatcher>(offscreen, "BeatCatcher");
            catcher.wheel = Part<Scr_Wheel>(offscreen, "Wheel");
            catcher.HidePop = Part<ImageFlipbook>(offscreen, "HidePop");
            catcher.WhiteArrivalFader = Part<CircleMeter>(offscreen, "Fader");
            return catcher;
        }

        public static T Part<T>(GameObject parent, string name) where T : Component
        {
            var go = new GameObject(name, typeof(RectTransform));
            go.transform.SetParent(parent.transform);
            return go.GetComponent<T>() ?? go.AddComponent<T>();
        }

        /// <summary>A roulette with its bubble, round rect and labels, on option 0.</summary>
        public static UiRoulette Roulette(GameObject parent, string name, params string[] texts)
        {
            var roulette = Part<UiRoulette>(parent, name);
            var bubble = Part<RectTransform>(roulette.gameObject, "Bubble").gameObject;
            roulette.roundRect = roulette.gameObject.AddComponent<RoundRectAuto>();
            roulette.labelPrefab = Part<TextMeshProUGUI>(bubble, "Label").gameObject;
            roulette.labelsContainer = roulette.gameObject;
            roulette.labelTexts = texts;
            roulette.selectedRouletteOption = 0;
            return roulette;
        }

        /// <summary>Steps the expanded roulette down <paramref name="steps"/> times and confirms with Submit.</summary>
        public static void Pick(int steps)
        {
            for (int i = 0; i < steps; i++)
            {
                Player.SetAxis("UIVertical", -1f);
                EngineLoop.RunFrame();
                Player.SetAxis("UIVertical", 0f);
                EngineLoop.RunFrames(30);
            }
            Player.Tap("Submit");
            EngineLoop.RunFrames(2);
        }
    }
}
