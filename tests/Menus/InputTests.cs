/*
 * Checks the input side of the menus through simulated Rewired controllers: which of two maps
 * receives an action, a glyph prompt switching from keyboard text to a pad sprite when the active
 * hardware changes, haptics saved as off in the settings file, and which side of the pad a
 * settings slider step rumbles. Each test sets up any bindings or saved settings it needs before
 * BuildRig, then drives the rig one frame at a time.
 */
using System;
using System.Collections.Generic;
using Rewired;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Host.SplashScene;

namespace Tests.Menus
{
    public class InputTests : MenusTest
    {
        [Theory]
        [InlineData("Dialogue", "Advance", "MGBack")]
        [InlineData("Minigames", "MGBack", "Advance")]
        public void TheSceneMapTakesTheInputAndAnActionOfADisabledMapDoesNothing(string map, string live, string dead)
        {
            BuildRig();
            // What the scene flow does on entering a story scene, or a "_MG" one.
            input.DisableMap("Default", false);
            input.EnableMap(map, true);

            // Both actions are tapped in the same frame; only the one in the enabled map reads as
            // pressed.
            player.Tap(live);
            player.Tap(dead);
            EngineLoop.RunFrame();

            Assert.True(player.GetButtonDown(live));
            Assert.False(player.GetButtonDown(dead));
        }

        [Fact]
        public void AHardwareChangeSwapsTheGlyphs()
        {
            ReInput.Bind(ControllerType.Keyboard, "Default", "Return", "Submit");
            ReInput.Bind(ControllerType.Joystick, "Default", "Button South", "Submit");
            BuildRig();
            var pad = ReInput.ConnectJoystick("DualShock 4", null, Guid.NewGuid());
            // The id of the pad element bound to Submit, which the glyph bank below maps to the
            // cross sprite.
            int south = player.controllers.maps.GetFirstElementMapWithAction(pad, "Submit", true).elementIdentifierId;
            var cross = Sprite.Create(new Texture2D(8, 8), new Rect(0, 0, 8, 8), Vector2.zero);
            var bank = ScriptableObject.CreateInstance<GlyphBank>();
            SetField(bank, "hardwareName", "DualShock 4");
            SetField(bank, "mappings", new List<GlyphBank.GlyphMapping> { new GlyphBank.GlyphMapping { elementIdentifierId = south, sprite = cross } });
            SetField(input, "glyphBanks", new List<GlyphBank> { bank });

            // The prompt is built inactive and turned on once its parts and its action are set.
            var prompt = new GameObject("SubmitPrompt");
            prompt.SetActive(false);
            var glyph = prompt.AddComponent<DynamicGlyph>();
            glyph.iconImage = Child<Image>(prompt, "Icon");
            glyph.icon = glyph.iconImage.gameObject;
            glyph.iconWithTextText = Child<TextMeshProUGUI>(prompt, "Key");
            glyph.iconWithText = glyph.iconWithTextText.gameObject;
            SetField(glyph, "rewiredAction", "Submit");
            prompt.SetActive(true);

            // Pressing Return makes the keyboard the active hardware, so the prompt shows the
            // key's name as text.
            ReInput.controllers.Keyboard.SetButton("Return", true);
            EngineLoop.RunFrame();
            Assert.True(glyph.iconWithText.activeSelf);
            Assert.Equal("Return", glyph.iconWithTextText.text);

            ReInput.controllers.Keyboard.SetButton("Return", false);
            // Releasing Return and pressing the pad's south button switches the prompt to the icon
            // with the bank's sprite.
            pad.SetButton("Button South", true);
            EngineLoop.RunFrame();
            Assert.True(glyph.icon.activeSelf);
            Assert.Same(cross, glyph.iconImage.sprite);
        }

        [Fact]
        public void HapticsTurnedOffInTheSavedSettingsKeepThePadStill()
        {
            // Haptics off is written to the settings file and then turned back on in memory, so
            // the off value can only come from loading the file.
            Mgr_Settings.ToggleHaptics = false;
            WriteSettingsFile(Mgr_Saves.PackageSettingsIntoString());
            Mgr_Settings.ToggleHaptics = true;
            BuildRig();
            var pad = ReInput.ConnectJoystick("DualSense");
            // Waits up to 20 frames for the saved settings to finish loading.
            EngineLoop.RunUntil(() => Mgr_Saves.LoadState == Mgr_Saves.LoadStates.LoadDone, 20);

            // A tab-change rumble is requested; with haptics loaded as off, both motors stay at
            // zero.
            gamepad.PlayGamepadFeedback(Scr_GamepadManager.SettingsChangeTab);
            EngineLoop.RunFrame();
            Assert.Equal(0f, pad.leftMotorLevel + pad.rightMotorLevel);
        }

        [Theory]
        [InlineData(4f, 1f, 0f)]
        [InlineData(6f, 0f, 1f)]
        public void ASettingsSliderStepRumblesTheGamepadOnItsSide(float newValue, float left, float right)
        {
            BuildRig();
            var pad = ReInput.ConnectJoystick("DualSense");
            var row = new GameObject("MusicVolume");
            row.SetActive(false);
            var item = row.AddComponent<SettingsItemSlider>();
            var slider = Child<Slider>(row, "Slider");
            // The maximum is raised to 10 before the value is set to 5, because the slider clamps
            // to 0 to 1 by default.
            slider.maxValue = 10f;
            slider.value = 5f;
            SetField(item, "settingWidget", slider.gameObject);
            SetField(item, "textLabel", Child<TextMeshProUGUI>(row, "Value"));
            Child<TextMeshProUGUI>(null, "Tooltip").gameObject.AddComponent<SettingsTooltip>();
            row.SetActive(true);
            EngineLoop.RunFrame();

            // Moving from 5 down to 4 rumbles only the left motor at full level; moving up to 6
            // rumbles only the right.
            slider.value = newValue;
            item.UiSliderChanged();
            EngineLoop.RunFrame();

            Assert.Equal(left, pad.leftMotorLevel);
            Assert.Equal(right, pad.rightMotorLevel);
            // Ninety frames of 1/60 s, a second and a half, let the rumble run out.
            EngineLoop.RunFrames(90, 1f / 60f);
            Assert.Equal(0f, pad.leftMotorLevel + pad.rightMotorLevel);
        }
    }
}
