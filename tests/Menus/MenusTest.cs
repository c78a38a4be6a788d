using System.Reflection;
using Rewired;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;

namespace Tests.Menus
{
    /// <summary>
    /// The persistent managers the menu, localisation, input and haptics jobs read, under one parent
    /// as the Splash scene holds them; the input rig is the "InputMaster" object Scr_GamepadManager finds.
    /// </summary>
    public abstract class MenusTest : EngineTest
    {
        protected Scr_InputMaster input;
        protected Scr_GamepadManager gamepad;
        protected SO_UIHapticsManifest haptics;
        protected Player player => input.Player;

        static readonly FieldInfo localisation = typeof(LocalisationManager).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static);
        readonly string settingsBefore = Mgr_Saves.PackageSettingsIntoString();

        protected MenusTest()
        {
            ReInput.Initialize(typeof(RewiredConsts.Action), typeof(RewiredConsts.Category), typeof(RewiredConsts.Player), typeof(RewiredConsts.CustomController));
            foreach (var code in new[] { "en", "ja" })
                LocalizationSettings.AvailableLocales.AddLocale(Locale.CreateLocale(code));
            // The game's statics outlive a test, as they outlive a scene.
            localisation.SetValue(null, null);
            Mgr_Settings.Language = LocalisationManager.Language.en;
            Mgr_Settings.ToggleHaptics = Mgr_Settings.Autoplay = true;
            LocalisationManager.currentFont = null;
        }

        /// <summary>Leaves the game's static settings and language as the test found them.</summary>
        public override void Dispose()
        {
            if (localisation.GetValue(null) is LocalisationManager manager)
                Mgr_Saves.SettingsLoadedFromDisk -= manager.OnSettingsLoaded;
            localisation.SetValue(null, null);
            LocalisationManager.currentFont = null;
            Mgr_Saves.ReceiveSettingsData(settingsBefore);
            base.Dispose();
        }

        protected void BuildRig()
        {
            var rig = new GameObject("PersistentManagers");
            rig.SetActive(false);
            Child<Mgr_PlayState>(rig, "Mgr_PlayState");
            Child<Mgr_Settings>(rig, "Mgr_Settings");
            Child<Mgr_Saves>(rig, "Mgr_Saves");
            Child<EventSystem>(rig, "EventSystem");
            input = Child<Scr_InputMaster>(rig, "InputMaster");
            gamepad = input.gameObject.AddComponent<Scr_GamepadManager>();
            haptics = ScriptableObject.CreateInstance<SO_UIHapticsManifest>();
            haptics.settingsChangeTab = Feedback(1f, 1f);
            haptics.settingsListLeft = Feedback(1f, 0f);
            haptics.settingsListRight = Feedback(0f, 1f);
            Set(gamepad, "uiHapticsManifest", haptics);
            rig.SetActive(true);
            EngineLoop.RunFrame();
        }

        /// <summary>A one-second rumble at steady strengths on the left and right motors.</summary>
        protected static SO_OneShotGamepadFeedback Feedback(float left, float right)
        {
            var f = ScriptableObject.CreateInstance<SO_OneShotGamepadFeedback>();
            f.vibrationCurveL = new AnimationCurve(new Keyframe(0f, left), new Keyframe(1f, left));
            f.vibrationCurveR = new AnimationCurve(new Keyframe(0f, right), new Keyframe(1f, right));
            return f;
        }

        protected static void WriteSettingsFile(string settings)
        {
            System.IO.Directory.CreateDirectory(EngineLoop.DataPath + "/saves");
            System.IO.File.WriteAllText(EngineLoop.DataPath + "/saves/settings.txt", settings);
        }

        protected static T Child<T>(GameObject parent, string name) where T : Component
        {
            var go = new GameObject(name);
            if (parent != null) go.transform.SetParent(parent.transform, false);
            return go.AddComponent<T>();
        }

        protected static void Set(object target, string field, object value)
        {
            for (var t = target.GetType(); t != null; t = t.BaseType)
            {
                var f = t.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (f != null) { f.SetValue(target, value); return; }
            }
            throw new System.MissingFieldException(target.GetType().Name, field);
        }
    }
}
