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

        /// <summary>Input (the "InputMaster" object with the gamepad manager) and the play state, under one persistent parent.</summary>
        public static Player Managers(params string[] enabledMapCategories)
        {
            ReInput.Initialize(typeof(RewiredConsts.Action), typeof(RewiredConsts.Category), typeof(RewiredConsts.Player), typeof(RewiredConsts.CustomController), enabledMapCategories);
            UnityEngine.Localization.Settings.LocalizationSettings.AvailableLocales.AddLocale(UnityEngine.Localization.Locale.CreateLocale("en"));
            EngineLoop.ResourceObjects["Data/LocalisationData"] = ScriptableObject.CreateInstance<LocalisationData>();
            var rig = new GameObject("PersistentManagers");
            rig.SetActive(false);
            Child<GameTime>(rig, "GameTime");
            Child<Mgr_PlayState>(rig, "Mgr_PlayState");
            var input = new GameObject("InputMaster");
            input.transform.SetParent(rig.transform);
            input.AddComponent<Scr_InputMaster>();
            Set(input.AddComponent<Scr_GamepadManager>(), "uiHapticsManifest", ScriptableObject.CreateInstance<SO_UIHapticsManifest>());
            rig.SetActive(true);
            return ReInput.players.GetPlayer(0);
        }

        public static T Child<T>(GameObject parent, string name) where T : Component
        {
            var go = new GameObject(name, typeof(RectTransform));
            go.transform.SetParent(parent.transform, false);
            return go.GetComponent<T>() ?? go.AddComponent<T>();
        }
        /// <summary>The level flow on the persistent rig, with the loading screen and preloader it loads scenes through.</summary>
        public static Mgr_LevelFlow LevelFlow()
        {
            var rig = new GameObject("LevelFlowRig");
            rig.SetActive(false);
            var levelFlow = Child<Mgr_LevelFlow>(rig, "Mgr_LevelFlow");
            levelFlow.sceneSkeletonPreloader = Child<SceneSkeletonPreloader>(rig, "SceneSkeletonPreloader");
            levelFlow.sceneSkeletonPreloader.skeletonListsSO = ScriptableObject.CreateInstance<SkeletonListsSO>();
            var loadingScreen = Child<LoadingScreen>(rig, "LoadingScreen");
            loadingScreen.gameObject.SetActive(false);
            loadingScreen.establishingShotImage = Child<UnityEngine.UI.RawImage>(loadingScreen.gameObject, "EstablishingShot");
            Set(levelFlow, "pfbLoadingScreen", loadingScreen.gameObject);
            rig.SetActive(true);
            return levelFlow;
        }
    }
}
