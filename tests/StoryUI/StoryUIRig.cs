using System.Reflection;
using Rewired;
using UnityEngine;

namespace Tests.StoryUI
{
    /// <summary>The persistent rig, and UI objects and prefabs made as the scenes and Resources hold them.</summary>
    static class StoryUIRig
    {
        public static Player Managers()
        {
            Host.SplashScene.ConfigureProject();
            Host.SplashScene.BuildRig();
            return ReInput.players.GetPlayer(0);
        }

        public static T UI<T>(Component parent, string name) where T : Component => UI<T>(parent ? parent.gameObject : null, name);
        public static T UI<T>(GameObject parent, string name) where T : Component
        {
            var go = new GameObject(name, typeof(RectTransform));
            if (parent) go.transform.SetParent(parent.transform, false);
            return go.GetComponent<T>() ?? go.AddComponent<T>();
        }

        public static AnimationCurve Linear => AnimationCurve.Linear(0f, 0f, 1f, 1f);

        static GameObject assets;
        /// <summary>A prefab: kept under an inactive holder like an asset outside the scene; with a path, in Resources.</summary>
        public static GameObject Prefab(string name, string resourcePath = null)
        {
            if (!assets) { assets = new GameObject("Assets"); assets.SetActive(false); }
            var go = UI<RectTransform>(assets, name).gameObject;
            if (resourcePath != null) EngineLoop.ResourceObjects[resourcePath] = go;
            return go;
        }
    }
}
