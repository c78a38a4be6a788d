using System.Reflection;
using Rewired;
using UnityEngine;

namespace Tests.Menus
{
    /// <summary>The running game's rig, as the Splash scene holds it, for the menu, language, input and haptics jobs.</summary>
    public abstract class MenusTest : EngineTest
    {
        protected Scr_InputMaster input;
        protected Scr_GamepadManager gamepad;
        protected Player player => input.Player;

        static readonly FieldInfo localisation = typeof(LocalisationManager).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static);
        readonly string settingsBefore = Mgr_Saves.PackageSettingsIntoString();

        protected MenusTest()
        {
            Host.SplashScene.ConfigureProject();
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

        /// <summary>The Splash scene's rig, its haptics manifest holding the settings rumbles.</summary>
        protected void BuildRig()
        {
            Host.SplashScene.BuildRig();
            input = Scr_InputMaster.Instance;
            gamepad = input.GetComponent<Scr_GamepadManager>();
            var haptics = (SO_UIHapticsManifest)typeof(Scr_GamepadManager).GetField("uiHapticsManifest", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(gamepad);
            haptics.settingsChangeTab = Feedback(1f, 1f);
            haptics.settingsListLeft = Feedback(1f, 0f);
            haptics.settingsListRight = Feedback(0f, 1f);
            typeof(Scr_GamepadManager).GetMethod("Awake", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(gamepad, null);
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

    }
}
