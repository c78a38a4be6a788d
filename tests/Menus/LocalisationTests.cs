/*
 * Checks that a language change re-translates a localised text box and swaps the TMP font when
 * driven through the settings scene's language row. It also checks that an unrecognised language
 * key in the saved settings file leaves the language Unknown while the selected locale stays
 * English.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Localization.Settings;
using UnityEngine.UI;
using Xunit;
using static Host.SplashScene;

namespace Tests.Menus
{
    public class LocalisationTests : MenusTest
    {
        LocalisationData data;

        public LocalisationTests()
        {
            // Registered in EngineLoop.ResourceObjects under its resource path, so the asserts can
            // compare fonts by identity with Assert.Same.
            data = ScriptableObject.CreateInstance<LocalisationData>();
            data.fntLatin = ScriptableObject.CreateInstance<TMP_FontAsset>();
            data.fntJapanese = ScriptableObject.CreateInstance<TMP_FontAsset>();
            EngineLoop.ResourceObjects["Data/LocalisationData"] = data;
            var db = LocalizationSettings.StringDatabase;
            // Only "apply" gets entries, in English and Japanese; the PS keys set below have none,
            // so "Apply" on screen shows the standalone key was used.
            db.GetTable("UI", LocalizationSettings.AvailableLocales.GetLocale("en")).AddEntry("apply", "Apply");
            db.GetTable("UI", LocalizationSettings.AvailableLocales.GetLocale("ja")).AddEntry("apply", "適用");
        }

        [Fact]
        public void ALanguageSwitchChangesTheTranslatedStringsAndTheFont()
        {
            BuildRig();
            var text = Child<TextMeshProUGUI>(null, "ApplyPrompt");
            var localiser = text.gameObject.AddComponent<PlatformDependantStringLocaliser>();
            localiser.textBox = text;
            localiser.Dictionary = "UI";
            localiser.StandaloneLocKey = "apply";
            localiser.PS4LocKey = localiser.PS5LocKey = "apply_ps";
            EngineLoop.RunFrame();
            Assert.Equal("Apply", text.text);
            Assert.Same(data.fntLatin, LocalisationManager.currentFont);

            // The settings scene's language row, one step left of Japanese.
            LocalisationManager.Instance.SetLanguage(LocalisationManager.Language.ru);
            // Built inactive so the list's private fields are set before activation runs its Awake
            // and OnEnable.
            var row = new GameObject("Language");
            row.SetActive(false);
            var list = row.AddComponent<SettingsItemList>();
            list.listType = SettingsItemList.ListType.Language;
            SetField(list, "textLabel", Child<TextMeshProUGUI>(row, "Value"));
            SetField(list, "imgLeftButton", Child<Image>(row, "Left"));
            SetField(list, "imgRightButton", Child<Image>(row, "Right"));
            row.SetActive(true);
            EngineLoop.RunFrame();
            Assert.Equal("Russian", list.GetComponentInChildren<TextMeshProUGUI>().text);

            // No frame runs between this press and the asserts, so the language, text, font and
            // saved setting must all change within the call.
            list.UiPressArrow(false);

            Assert.Equal("Japanese", list.GetComponentInChildren<TextMeshProUGUI>().text);
            Assert.Equal("適用", text.text);
            Assert.Same(data.fntJapanese, LocalisationManager.currentFont);
            Assert.Equal(LocalisationManager.Language.ja, Mgr_Settings.Language);
        }

        [Theory]
        [InlineData("xx")]
        [InlineData("JA")]
        public void AnUnknownLanguageKeyInTheSavedSettingsLeavesTheLanguage(string key)
        {
            // Field 0 of the packaged settings string holds the language key; "xx" is no language,
            // and "JA" differs from "ja" only in case.
            Mgr_Settings.Language = LocalisationManager.Language.en;
            string[] fields = Mgr_Saves.PackageSettingsIntoString().Split(',');
            fields[0] = key;
            WriteSettingsFile(string.Join(",", fields));
            // The base constructor cleared the font, so this expects the English assignment above
            // to have picked the Latin one.
            Assert.Same(data.fntLatin, LocalisationManager.currentFont);

            BuildRig();
            // Allows 20 frames for the rig to read the written file.
            Assert.True(EngineLoop.RunUntil(() => Mgr_Saves.LoadState == Mgr_Saves.LoadStates.LoadDone, 20));

            Assert.Equal(LocalisationManager.Language.Unknown, Mgr_Settings.Language);
            Assert.Equal("en", LocalizationSettings.SelectedLocale.Identifier.Code);
            Assert.Null(LocalisationManager.GetLanguageFromHumanReadableString("Klingon"));
        }
    }
}
