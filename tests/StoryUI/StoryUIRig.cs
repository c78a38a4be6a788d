using System.Reflection;
using Rewired;
using UnityEngine;

namespace Tests.StoryUI
{
    /// <summary>The objects the story's UI reads from the persistent rig and the scene, made as the scenes hold them.</summary>
    static class StoryUIRig
    {
        /// <summary>Sets a serialized field as the scene file would.</summary>
        public static void Set(object target, string field, object value) =>
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);

        /// <summary>The persistent rig of the Splash scene, built by the host.</summary>
        public static Player Managers()
        {
            Host.SplashScene.ConfigureProject();
            Host.SplashScene.BuildRig();
            return ReInput.players.GetPlayer(0);
        }

        public static T Child<T>(GameObject parent, string name) where T : Component
        {
            var go = new GameObject(name, typeof(RectTransform));
            go.transform.SetParent(parent.transform, false);
            return go.GetComponent<T>() ?? go.AddComponent<T>();
        }
    }
}
