/*
 * Plays a story to its first choice through the DialogueTests helpers so that an autosave is
 * written. It then resets the engine and rebuilds with resume, and checks the restored text, Ink
 * variable, collectables and rewind history. It also checks that an empty save file starts the
 * story over, and that settings survive a pack and unpack written under a comma-decimal culture.
 */
using System.Globalization;
using System.IO;
using UnityEngine;
using Xunit;

namespace Tests.StoryCore
{
    /// <summary>The autosave after a choice, loading it at the next start, and the settings file.</summary>
    public class SaveTests : EngineTest
    {
        /// <summary>
        /// The tests create, read and delete this file, so each must leave it as the next expects.
        /// </summary>
        string SaveFile => Path.Combine(Application.dataPath, "saves", "data.txt");

        [Fact]
        public void TheAutosaveAfterAChoiceResumesThereAtTheNextStart()
        {
            var r = StoryRig.Build(DialogueTests.Story, DialogueTests.Clips);
            DialogueTests.PickWave(r);
            Assert.True(File.Exists(SaveFile));

            // The next start of the game: a fresh world that loads the file.
            EngineLoop.Reset();
            var again = StoryRig.Build(DialogueTests.Story, DialogueTests.Clips, resume: true);
            Assert.True(EngineLoop.RunUntil(() => again.SubtitleText != "", 600));

            Assert.Equal("Hi!", again.SubtitleText);
            Assert.Equal(1, (int)again.Ink.InkStory.variablesState["reedPoints"]);
            Assert.True(Mgr_Saves.saveData.loadedIn);
            Assert.Empty(EngineLoop.CaughtExceptions);
            // Nothing was collected, so nothing comes back.
            Assert.Empty(Mgr_Collectables.Instance.CollectedPhotos);
            Assert.Empty(Mgr_Collectables.Instance.CollectedFlashbacks);

            // The rewind history came back with it.
            Mgr_PlayState.Instance.CallLastChoice();
            EngineLoop.RunFrames(2);
            // Two frames after CallLastChoice, the subtitle shows a line kept in the restored
            // rewind history.
            Assert.Equal("Too early.", again.SubtitleText.Trim());

            // Wiping removes the file and clears the in-memory saveData as well.
            Mgr_Saves.WipeGameDataSaves();
            Assert.False(File.Exists(SaveFile));
            Assert.Null(Mgr_Saves.saveData);
        }

        [Fact]
        public void AnEmptySaveFileLeavesAFreshSaveAndTheStoryStartsOver()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(SaveFile));
            // The empty file exists before the rig loads saves. The load still leaves a non-null
            // saveData with no inkJson, and the story starts from its first line.
            File.WriteAllText(SaveFile, "");

            var r = StoryRig.Build(DialogueTests.Story, DialogueTests.Clips);
            Assert.True(EngineLoop.RunUntil(() => r.SubtitleText != "", 600));

            Assert.NotNull(Mgr_Saves.saveData);
            Assert.Null(Mgr_Saves.saveData.inkJson);
            Assert.Equal("Morning, Fang.", r.SubtitleText);
        }

        [Fact]
        public void SettingsRoundTripThroughTheirString()
        {
            Mgr_Settings.MasterVolume = 0.25f;
            Mgr_Settings.FrameRate = 30;
            Mgr_Settings.GenerousTimer = true;
            Mgr_Settings.Resolution = "1280x720";
            // A player whose culture writes decimals with a comma, the settings' field separator.
            var culture = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            string packed = Mgr_Saves.PackageSettingsIntoString();
            // The culture is put back right after packing, so only the packing runs under de-DE,
            // where 0.25 formats as "0,25".
            CultureInfo.CurrentCulture = culture;

            Mgr_Settings.MasterVolume = 1f;
            Mgr_Settings.FrameRate = 60;
            Mgr_Settings.GenerousTimer = false;
            Mgr_Settings.Resolution = "1920x1080";
            Mgr_Saves.ReceiveSettingsData(packed);

            Assert.Equal(0.25f, Mgr_Settings.MasterVolume);
            Assert.Equal(30, Mgr_Settings.FrameRate);
            Assert.True(Mgr_Settings.GenerousTimer);
            Assert.Equal("1280x720", Mgr_Settings.Resolution);
            Assert.Equal(LocalisationManager.Language.en, Mgr_Settings.Language);
            // These settings are static, so they are set back for later tests in the same process.
            Mgr_Settings.MasterVolume = 1f;
            Mgr_Settings.FrameRate = 60;
            Mgr_Settings.GenerousTimer = false;
        }
    }
}
