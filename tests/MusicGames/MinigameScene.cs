using System;
using Rewired;
using UnityEngine;

namespace Tests.MusicGames
{
    /// <summary>
    /// The persistent rig (the host's) and a minigame scene as its
    /// scene file holds it: the views under SCENE_MASTER_Minigame and the minigame's control.
    /// </summary>
    static class MinigameScene
    {
        public static void BuildRig()
        {
            Host.SplashScene.ConfigureProject();
            Host.SplashScene.BuildRig();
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
                var go = new GameObject(name);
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
    }
}
