/*
 * Exercises the settings menu in several ways. A hand-built Settings scene is opened over a game
 * scene and driven with a virtual pad. A single FloatSetting's value stays pending until applied,
 * and a platform mask decides whether a setting is offered. The comma-separated settings string is
 * read back when one of its fields is wrong.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Rewired;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Host.SplashScene;

namespace Tests.Menus
{
    public class SettingsTests : MenusTest
    {
        /// <summary>
        /// The saves code writes the settings string to this file; the haptics test reads field 19
        /// from it.
        /// </summary>
        string SettingsFile => Path.Combine(EngineLoop.DataPath, "saves", "settings.txt");

        /// <summary>The "Settings" scene: one General tab holding the "Disable Haptics" switch.</summary>
        SettingsItemToggle BuildSettingsScene()
        {
            // The root stays inactive while every part is wired, so no component's Awake or
            // OnEnable sees an unset field; activation at the end starts them together.
            var root = new GameObject("SettingsCanvas");
            root.SetActive(false);
            Child<TextMeshProUGUI>(root, "Tooltip").gameObject.AddComponent<SettingsTooltip>();
            var tab = Child<CanvasGroup>(root, "GeneralTab").gameObject.AddComponent<SettingsTab>();
            SetField(tab, "tabType", SettingsTab.SettingsType.General);
            var header = Child<Button>(root, "GeneralHeader");
            header.gameObject.AddComponent<Animator>();
            SetField(tab, "tabTitleButton", header);
            var toggle = Child<SettingsItemToggle>(tab.gameObject, "Haptics");
            var widget = Child<Slider>(toggle.gameObject, "Switch");
            // Starts at 1, matching ToggleHaptics, which the base constructor sets true.
            widget.value = 1f;
            SetField(toggle, "locNameIndex", "Disable Haptics");
            SetField(toggle, "settingWidget", widget.gameObject);
            SetField(toggle, "textLabel", Child<TextMeshProUGUI>(toggle.gameObject, "Label"));
            SetField(tab, "settingsItems", new List<SettingsItem> { toggle });
            var menu = Child<SettingsMenuController>(root, "SettingsMenuController");
            SetField(menu, "tabs", new List<SettingsTab> { tab });
            SetField(menu, "headerOutline", Child<SettingsHeaderOutline>(root, "HeaderOutline"));
            foreach (var b in new[] { "animApplyButton", "animBackButton", "animDefaultsButton" })
                SetField(menu, b, Child<Animator>(root, b));
            menu.AudioSource = menu.gameObject.AddComponent<AudioSource>();
            root.SetActive(true);
            return toggle;
        }

        [Fact]
        public void TheSettingsSceneOpensOverTheGameAndItsHapticsSwitchIsAppliedAndSaved()
        {
            SettingsItemToggle toggle = null;
            // Loading "Settings" runs this builder, which also hands the toggle back to the test.
            EngineLoop.SceneBuilders["Settings"] = scene => toggle = BuildSettingsScene();
            BuildRig();
            // A virtual DualShock 4; its leftMotorLevel shows whether the switch rumbled.
            var pad = ReInput.ConnectJoystick("DualShock 4");
            SceneManager.LoadScene("E1_01_Morning");
            EngineLoop.RunFrame();

            // The game's settings button.
            var button = Child<Button>(null, "SettingsButton");
            button.onClick.AddListener(button.gameObject.AddComponent<Helper_Settings>().Ui_PressSettingsButton);
            button.onClick.Invoke();
            // Five frames let the scene load finish while the game scene stays loaded.
            EngineLoop.RunFrames(5);

            Assert.True(SceneManager.GetSceneByName("Settings").isLoaded);
            Assert.True(SceneManager.GetSceneByName("E1_01_Morning").isLoaded);
            // The menu stashes the game's maps: its Pause does nothing while the menu is open.
            player.Tap("Pause");
            EngineLoop.RunFrame();
            Assert.False(player.GetButtonDown("Pause"));

            // The pad: the switch has the focus, SettingsLeft turns it off, Cancel leaves the menu.
            UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(toggle.GetComponentInChildren<Slider>().gameObject);
            EngineLoop.RunFrame();
            player.Tap("SettingsLeft");
            EngineLoop.RunFrames(2);

            Assert.False(Mgr_Settings.ToggleHaptics);
            Assert.Equal("Off", toggle.GetComponentInChildren<TextMeshProUGUI>().text);
            // Field 19 of the string on disk holds haptics, so the change is applied and saved
            // without any Apply press.
            Assert.Equal("False", File.ReadAllText(SettingsFile).Split(',')[19]);
            // The switch's own rumble comes after haptics were turned off.
            Assert.Equal(0f, pad.leftMotorLevel);

            player.Tap("Cancel");
            // Three frames for the menu to close and unload; the Pause check after it shows the
            // game's maps are back.
            EngineLoop.RunFrames(3);

            Assert.False(SceneManager.GetSceneByName("Settings").isLoaded);
            player.Tap("Pause");
            EngineLoop.RunFrame();
            Assert.True(player.GetButtonDown("Pause"));
        }

        [Fact]
        public void ASettingChangeStaysPendingUntilAppliedAndIsRevertedWhenCancelled()
        {
            var volume = ScriptableObject.CreateInstance<FloatSetting>();
            volume.defaultValue = 1f;
            // Called after defaultValue is set, so the values read below start from 1.
            volume.ResetRuntimeState();

            // The setter changes only the pending value: 0.37 is stored as 0.4 (checked to three
            // decimals) while GetValue(false) still returns 1.
            volume.value = 0.37f;
            Assert.Equal(1f, (float)volume.GetValue(false));
            Assert.Equal(0.4f, volume.pendingValue, 3);
            volume.RevertPendingValue();
            Assert.Equal(1f, volume.pendingValue);

            volume.value = 0.5f;
            volume.ApplyPendingValue();
            Assert.Equal(0.5f, (float)volume.GetValue(false), 3);
            // float.ToString follows the current culture, so the expected string is built the same
            // way rather than written as "0.5".
            Assert.Equal(0.5f.ToString(), volume.GetStringValueToSerialize());
        }

        /// <summary>
        /// PC acts as the standalone flag: any mask containing it is offered, whatever other
        /// platforms it adds.
        /// </summary>
        [Theory]
        [InlineData(Platform.PC, true)]
        [InlineData(Platform.PC | Platform.PS4, true)]
        [InlineData(Platform.PS4 | Platform.PS5, false)]
        [InlineData(Platform.None, false)]
        public void ASettingIsOfferedOnlyWhereItsPlatformMaskHasTheStandaloneFlag(Platform mask, bool offered)
        {
            var setting = ScriptableObject.CreateInstance<BoolSetting>();
            setting.platformFlags = mask;
            Assert.Equal(offered, setting.ValidOnThisPlatform());
        }

        [Fact]
        public void ASettingsStringWithAWrongFieldKeepsTheFieldsBeforeIt()
        {
            // The string is captured with volume 0.25 and volume is then reset to 1, so reading
            // 0.25 back proves the field was applied.
            Mgr_Settings.MasterVolume = 0.25f;
            string[] fields = Mgr_Saves.PackageSettingsIntoString().Split(',');
            Mgr_Settings.MasterVolume = 1f;

            // Field 3 holds Autoplay and field 19 holds haptics; "maybe" in field 19 is expected
            // to leave haptics off rather than throw.
            fields[3] = "False";
            fields[19] = "maybe";
            Mgr_Saves.ReceiveSettingsData(string.Join(",", fields));
            Assert.Equal(0.25f, Mgr_Settings.MasterVolume);
            Assert.False(Mgr_Settings.Autoplay);
            Assert.False(Mgr_Settings.ToggleHaptics);

            // Field 0 is read before the bad number in field 2, so "ja" is kept even though the
            // call throws.
            fields[0] = "ja";
            fields[2] = "three";
            Assert.Throws<FormatException>(() => Mgr_Saves.ReceiveSettingsData(string.Join(",", fields)));
            Assert.Equal(LocalisationManager.Language.ja, Mgr_Settings.Language);
        }
    }
}
