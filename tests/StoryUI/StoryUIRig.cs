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

        /// <summary>
        /// The persistent rig of the Splash scene (the host's), with the gamepad manager on the input
        /// object named "InputMaster" as Scr_GamepadManager.Instance finds it, the localisation data
        /// the Resources folder holds, and the map categories the Rewired data starts enabled.
        /// </summary>
        public static Player Managers(params string[] enabledMapCategories)
        {
            Host.SplashScene.ConfigureProject();
            EngineLoop.ResourceObjects["Data/LocalisationData"] = ScriptableObject.CreateInstance<LocalisationData>();
            Host.SplashScene.BuildRig();
            var player = ReInput.players.GetPlayer(0);
            foreach (var category in enabledMapCategories) player.controllers.maps.SetMapsEnabled(true, category);
            return player;
        }

        public static T Child<T>(GameObject parent, string name) where T : Component
        {
            var go = new GameObject(name, typeof(RectTransform));
            go.transform.SetParent(parent.transform, false);
            return go.GetComponent<T>() ?? go.AddComponent<T>();
        }
    }
}
