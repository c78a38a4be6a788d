using Rewired;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;
using UnityEngine.SceneManagement;

namespace Host
{
    /// <summary>
    /// What the first scene, "Splash", holds (scene files are not written): the persistent manager
    /// rig, the camera, and the SplashScreen with its two logos. The host builds it when the scene
    /// loads; tests that need the running game build it the same way.
    /// </summary>
    public static class SplashScene
    {
        public const string Name = "Splash";

        /// <summary>Engine-side setup Unity does from the project's settings: input actions and locales.</summary>
        public static void ConfigureProject(bool debugBuild = false)
        {
            // The input manager's data: the maps that start enabled are the ones no code enables.
            ReInput.Initialize(typeof(RewiredConsts.Action), typeof(RewiredConsts.Category), typeof(RewiredConsts.Player), typeof(RewiredConsts.CustomController),
                "Default", "MenuUI", "AlwaysOn", "UIAlwaysOn");
            // What the maps carry besides their own category's actions, in the contexts that enable
            // them alone: the pause menu and its tabs, the minigames' UI stick, right stick and buttons,
            // tutorial pages, the settings menu ("Settings") and the phone's scroller ("PhoneForum").
            foreach (var category in new[] { "Dialogue", "Minigames" })
                ReInput.Carry(category, "Pause", "Unpause", "TabLeft", "TabRight", "Select", "UIHorizontal", "UIVertical");
            ReInput.Carry("Minigames", "Submit", "Cancel", "MoveCamVertical");
            ReInput.Carry("Settings", "Cancel", "TabLeft", "TabRight", "SettingsLeft", "SettingsRight");
            ReInput.Carry("PhoneForum", "UIVertical");
            // The bots' custom controller ("Testing") drives the dialogue and menus like a pad.
            foreach (var category in new[] { "Default", "Dialogue" })
                ReInput.Bind(ControllerType.Custom, category, "ButtonSouth", category == "Default" ? "Submit" : "Advance");
            ReInput.Bind(ControllerType.Custom, "Dialogue", "JoystickX", "ChoiceHorizontal");
            ReInput.Bind(ControllerType.Custom, "Dialogue", "JoystickY", "ChoiceVertical");
            foreach (var code in new[] { "en", "fr", "it", "de", "es", "ru", "ja" })
                LocalizationSettings.AvailableLocales.AddLocale(Locale.CreateLocale(code));
            // The localisation asset, with blank fonts in place of the font art.
            var localisation = ScriptableObject.CreateInstance<LocalisationData>();
            localisation.fntLatin = localisation.fntJapanese = localisation.fntRussian = ScriptableObject.CreateInstance<TMPro.TMP_FontAsset>();
            localisation.latinStroke = localisation.japaneseStroke = localisation.russianStroke = localisation.fntLatin;
            EngineLoop.ResourceObjects["Data/LocalisationData"] = localisation;
            EngineLoop.SceneBuilders[Name] = scene => { BuildRig(debugBuild); BuildSplash(); };
        }

        /// <summary>
        /// The persistent managers under one parent, which Mgr_LevelFlow, Mgr_Saves, Mgr_Settings,
        /// Mgr_Tutorials and Scr_InputMaster keep with DontDestroyOnLoad(transform.parent).
        /// </summary>
        public static GameObject BuildRig(bool debugBuild = false)
        {
            var rig = new GameObject("PersistentManagers");
            rig.SetActive(false);
            T Child<T>(string name) where T : Component
            {
                var go = new GameObject(name);
                go.transform.SetParent(rig.transform, false);
                return go.AddComponent<T>();
            }

            // The Splash scene's text reads the localisation first, before the saved settings load.
            LocalisationManager.Instance.ToString();
            Child<GameTime>("GameTime");
            // A debug build's scene turns isDebugBuild on; the debug tools and the autopilot need it.
            Child<Mgr_Build>("Mgr_Build").IsDebugBuild = debugBuild;
            Child<AutopilotController>("AutopilotController");
            Child<Mgr_PlayState>("Mgr_PlayState");
            Child<Mgr_Settings>("Mgr_Settings");
            Child<Mgr_Saves>("Mgr_Saves");
            Child<Mgr_Tutorials>("Mgr_Tutorials");
            // Scr_GamepadManager.Instance finds the input object by the name "InputMaster".
            var input = Child<Scr_InputMaster>("InputMaster");
            var gamepad = input.gameObject.AddComponent<Scr_GamepadManager>();
            SetField(gamepad, "uiHapticsManifest", ScriptableObject.CreateInstance<SO_UIHapticsManifest>());
            Child<UnityEngine.EventSystems.EventSystem>("EventSystem");
            // The social media sheet is data the scene points at; there are no posts here.
            Child<Mgr_Progression>("Mgr_Progression").SocialMediaSheet = new TextAsset("");
            Child<Mgr_Collectables>("Mgr_Collectables");

            var levelFlow = Child<Mgr_LevelFlow>("Mgr_LevelFlow");
            levelFlow.sceneSkeletonPreloader = Child<SceneSkeletonPreloader>("SceneSkeletonPreloader");
            // The skeleton lists per scene key: no skeleton assets exist here, so the lists are empty.
            var skeletonLists = ScriptableObject.CreateInstance<SkeletonListsSO>();
            foreach (var key in new[] { SkeletonListsSO.cknotKey, "100" })
            {
                skeletonLists.sceneSkeletonListKeys.Add(key);
                skeletonLists.sceneSkeletonListValues.Add(new SkeletonDataAssetListWrapper { myList = new System.Collections.Generic.List<string>() });
            }
            levelFlow.sceneSkeletonPreloader.skeletonListsSO = skeletonLists;
            var loadingScreen = new GameObject("LoadingScreen");
            loadingScreen.SetActive(false);
            var screen = loadingScreen.AddComponent<LoadingScreen>();
            screen.establishingShotImage = new GameObject("EstablishingShot").AddComponent<UnityEngine.UI.RawImage>();
            screen.establishingShotImage.transform.SetParent(loadingScreen.transform, false);
            SetField(levelFlow, "pfbLoadingScreen", EngineLoop.AsPrefab(loadingScreen));

            var persistentAudio = Child<Mgr_AudioPersistant>("Mgr_AudioPersistant");
            persistentAudio.mainMusicCtrl1 = AudioCtrl(persistentAudio.transform, "MusicCtrl 1");
            persistentAudio.mainMusicCtrl2 = AudioCtrl(persistentAudio.transform, "MusicCtrl 2");
            persistentAudio.mainAmbienceCtrl1 = AudioCtrl(persistentAudio.transform, "AmbienceCtrl 1");
            persistentAudio.mainAmbienceCtrl2 = AudioCtrl(persistentAudio.transform, "AmbienceCtrl 2");
            var audio = Child<Mgr_Audio>("Mgr_Audio");
            audio.mainMusicCtrl = AudioCtrl(audio.transform, "MusicCtrl");
            audio.mainAmbienceCtrl = AudioCtrl(audio.transform, "AmbienceCtrl");
            audio.mainOneshotCtrl = AudioCtrl(audio.transform, "OneshotCtrl");
            // The voice-over plays through an AudioCtrl on its own object, crossfading by its standard curve.
            var voCtrl = AudioCtrl(audio.transform, "VoiceOver");
            voCtrl.standardCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
            audio.VoiceOver = voCtrl.gameObject.AddComponent<VoiceOver>();
            audio.VoiceOver.source = voCtrl.sourceA;
            var lipSynch = new GameObject("LipSynchCtrl");
            lipSynch.transform.SetParent(audio.transform, false);
            lipSynch.AddComponent<UnityEngine.Playables.PlayableDirector>();
            lipSynch.AddComponent<AudioSource>();
            audio.LipSynchCtrl = lipSynch.AddComponent<Scr_LipSynch>();

            rig.SetActive(true);
            return rig;
        }

        static AudioCtrl AudioCtrl(Transform parent, string name)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent, false);
            var ctrl = go.AddComponent<AudioCtrl>();
            ctrl.sourceA = go.AddComponent<AudioSource>();
            ctrl.sourceB = go.AddComponent<AudioSource>();
            return ctrl;
        }

        /// <summary>The camera and the SplashScreen with its two logos, its curves and plain values.</summary>
        public static SplashScreen BuildSplash()
        {
            var cam = new GameObject("Main Camera") { tag = "MainCamera" };
            cam.AddComponent<Camera>();

            var splashObject = new GameObject("SplashScreen");
            splashObject.SetActive(false);
            var dratavex = new GameObject("Logo_Dratavex");
            dratavex.AddComponent<SpriteRenderer>();
            var evtaNor = new GameObject("Logo_EvtaNor");
            evtaNor.AddComponent<SpriteRenderer>();

            var splash = splashObject.AddComponent<SplashScreen>();
            SetField(splash, "objDratavex", dratavex);
            SetField(splash, "objEvtaNor", evtaNor);
            // Fade in, hold, fade out over three seconds; a skip fades out over half a second.
            SetField(splash, "normalFadeCurve", new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f), new Keyframe(2f, 1f), new Keyframe(3f, 0f)));
            SetField(splash, "immediateFadeCurve", new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(0.5f, 0f)));
            SetField(splash, "initialHoldTime", 1f);
            splashObject.SetActive(true);
            return splash;
        }

        /// <summary>Sets a serialized field as the scene file would.</summary>
        public static void SetField(object target, string field, object value)
        {
            for (var t = target.GetType(); t != null; t = t.BaseType)
            {
                var f = t.GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
                if (f != null) { f.SetValue(target, value); return; }
            }
            throw new System.MissingFieldException(target.GetType().Name, field);
        }
    }
}
