using Rewired;
using UnityEngine;
using Xunit;

namespace Tests.StoryCore
{
    /// <summary>Jobs 8, 9, 10 and 13: Ink dialogue, choices, variables and affinity, rewind.</summary>
    public class DialogueTests : EngineTest
    {
        public const string Story = @"
VAR reedPoints = 0
Reed: Morning, Fang. # X_e1_01
Fang: (thinking) Too early. # X_e1_02
* [Wave] -> wave
* [Ignore] -> ignore
=== wave ===
~ reedPoints = reedPoints + 1
Reed: Hi! # X_e1_wave # affinity
Fang: Hey. # X_e1_hey
-> END
=== ignore ===
Reed: Fine. # X_e1_ignore
-> END
";
        public static readonly string[] Clips = { "e1_01", "e1_02", "e1_02_ch", "e1_wave", "e1_hey", "e1_ignore" };

        /// <summary>Plays the story to its choice and picks "Wave" as the wheel does.</summary>
        public static void PickWave(StoryRig r)
        {
            Assert.True(EngineLoop.RunUntil(() => r.Choices.ChoicesOn && r.Choices.choices.Length == 2 && r.Choices.choices[0].activeSelf, 2000));
            var wave = System.Array.Find(r.Choices.choices, c => c.GetComponent<Scr_ChoiceBox>().stack[0].text == "Wave");
            r.Choices.PassChoice(wave.GetComponent<Scr_ChoiceBox>().i, wave);
            Assert.True(EngineLoop.RunUntil(() => r.SubtitleText == "Hi!", 2000));
        }

        [Fact]
        public void LinesAndSpeakersReachTheSubtitles()
        {
            var r = StoryRig.Build(Story, Clips);
            Assert.True(EngineLoop.RunUntil(() => r.SubtitleText != "", 600));
            Assert.Equal("Morning, Fang.", r.SubtitleText);
            Assert.Equal("Reed", r.SpeakerText);

            ReInput.players.GetPlayer(0).Tap("Advance");
            EngineLoop.RunFrames(2);
            Assert.Equal("Too early.", r.SubtitleText.Trim());
            Assert.Equal("Fang", r.SpeakerText);
            Assert.Equal(Helper_Ink.SpeechEffect.thinking, r.Ink.CurrentSpeechEffect);
            Assert.Empty(EngineLoop.CaughtExceptions);
        }

        [Fact]
        public void APickedChoiceChangesTheVariableAndTheNextLineAndSaves()
        {
            var r = StoryRig.Build(Story, Clips);
            PickWave(r);
            Assert.Equal(1, (int)r.Ink.InkStory.variablesState["reedPoints"]);
            Assert.Equal("Reed", r.SpeakerText);
            Assert.True(System.IO.File.Exists(System.IO.Path.Combine(Application.dataPath, "saves", "data.txt")));
            Assert.Equal(StoryRig.SceneName, Mgr_Saves.saveData.sceneName);
            Assert.Empty(EngineLoop.CaughtExceptions);
        }

        [Fact]
        public void AnAffinityTagAndAnObservedVariableReachTheManagers()
        {
            var r = StoryRig.Build(Story, Clips);
            Assert.False(r.Scene.AffinityIcon.activeSelf);
            PickWave(r);
            // The flag set by the tag lights the icon as the story moves on to the next line.
            Assert.False(r.Scene.AffinityIcon.activeSelf);
            r.Ink.InputTrigger();
            Assert.True(r.Scene.AffinityIcon.activeSelf);
            Assert.Equal(1, (int)Mgr_InkVariables.GetVariableValue("reedPoints"));
            Assert.Contains(Mgr_Progression.currentEpHistory, h => h.Speaker == "Reed" && h.Content == "Hi!");
            Assert.Empty(EngineLoop.CaughtExceptions);
        }

        [Fact]
        public void RewindReturnsToTheLineBeforeTheLastChoice()
        {
            var r = StoryRig.Build(Story, Clips);
            PickWave(r);
            new GameObject("TimeTravelButtons").AddComponent<Helper_TimeTravel>().JumpToLastChoice();
            EngineLoop.RunFrames(2);
            Assert.Equal("Too early.", r.SubtitleText.Trim());
            Assert.Equal(0, (int)r.Ink.InkStory.variablesState["reedPoints"]);
            Assert.Empty(EngineLoop.CaughtExceptions);
        }
    }
}
