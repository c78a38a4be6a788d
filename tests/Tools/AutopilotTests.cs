/*
 * Runs the autopilot bots against story scenes and checks how each run ends. The constructor
 * configures the project and points the autopilot log into DataDir. Dispose clears the static
 * finish callback and shut-down flag so they do not carry into the next test. The tests cover a
 * random walkthrough playing a story to its end, success and failure written as one log line with
 * exit codes 0 and 1, and timeouts when a scene has no subtitles or no ink.
 */
using System.IO;
using Rewired;
using Tests.StoryCore;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests.Tools
{
    /// <summary>The autopilot bots play the story through Rewired's custom controller; the result ends the run.</summary>
    public class AutopilotTests : EngineTest
    {
        public AutopilotTests()
        {
            Host.SplashScene.ConfigureProject();
            // The directory must exist before the autopilot writes its log file there.
            Directory.CreateDirectory(DataDir);
            Autopilot.OutputFile = Path.Combine(DataDir, "Autopilot.log");
        }

        public override void Dispose()
        {
            Autopilot.onAutopilotFinished = null;
            Autopilot.ShutDownOnFinish = false;
            base.Dispose();
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void TheWalkthroughBotPicksChoicesUntilTheStoryEnds(bool onlyTopLeftSelectable)
        {
            SelravexPlayerBot bot = null;
            // Starts the bot once, when the story scene loads; the null check stops a second bot
            // if the scene loads again.
            System.Action<Scene, LoadSceneMode> start = (scene, mode) =>
            {
                if (scene.name != StoryRig.SceneName || bot != null) return;
                bot = new GameObject("Autopilot").AddComponent<AutopilotController>().StartPlayerBot<RandomWalkthroughBot>(shutDownOnFinish: false);
            };
            SceneManager.sceneLoaded += start;
            // Four choices in two rows, where only the top-left one can be picked.
            string unselectable = "* [(property:unselectable)Ignore] -> ignore\n";
            // When the flag is set, the Ignore choice becomes three unselectable copies, so the
            // bot can only take the first choice.
            var r = StoryRig.Build(onlyTopLeftSelectable ? DialogueTests.Story.Replace("* [Ignore] -> ignore\n", unselectable + unselectable + unselectable) : DialogueTests.Story, DialogueTests.Clips);
            // The scene is built inside StoryRig.Build, so the load handler has already created
            // the bot by this point.
            Assert.NotNull(bot);
            // The wheel's boil meter, which a hovered choice drives (StoryRig's canvas leaves it out).
            r.Choices.wheelBoiler = r.Choices.wheel.gameObject.AddComponent<CircleMeter>();
            Assert.True(EngineLoop.RunUntil(() => r.Ink.atEnd, 3000));
            // With every choice selectable, either reply can be the last subtitle; with only the
            // top-left one, it must be "Hey.".
            Assert.Contains(r.SubtitleText.Trim(), onlyTopLeftSelectable ? new[] { "Hey." } : new[] { "Hey.", "Fine." });
            Assert.Empty(EngineLoop.CaughtExceptions);
        }

        [Theory]
        [InlineData(true, 0, "Autopilot success!")]
        [InlineData(false, 1, "Autopilot failure: 'stuck'")]
        public void TheResultIsLoggedAndEndsTheRunWithItsExitCode(bool success, int exitCode, string line)
        {
            bool finished = false;
            Autopilot.onAutopilotFinished = () => finished = true;
            // shutDownOnFinish true makes the reported result request a quit; one frame then lets
            // the bot start before a result is reported.
            var bot = new GameObject("Autopilot").AddComponent<AutopilotController>().StartPlayerBot<RandomWalkthroughBot>(shutDownOnFinish: true);
            EngineLoop.RunFrame();
            if (success) Autopilot.AgentSuccess(bot);
            else Autopilot.AgentFailure(bot, "stuck");
            EngineLoop.RunFrame();

            // A success writes "Autopilot success!" and exits with 0; a failure quotes its reason
            // and exits with 1; the bot object is destroyed either way.
            Assert.Equal(line, File.ReadAllText(Autopilot.OutputFile).Trim());
            Assert.True(finished);
            Assert.True(bot == null);
            Assert.True(EngineLoop.QuitRequested);
            Assert.Equal(exitCode, EngineLoop.ExitCode);
            Assert.Empty(EngineLoop.CaughtExceptions);
        }

        [Fact]
        public void AStorySceneWithoutSubtitlesFailsTheRunAfterTheWait()
        {
            var r = StoryRig.Build(DialogueTests.Story, DialogueTests.Clips);
            // Without subtitles the walkthrough cannot advance, so the run is expected to end
            // through the agent's timeout message.
            Object.DestroyImmediate(r.Subtitles);
            new GameObject("Autopilot").AddComponent<AutopilotController>().StartPlayerBot<RandomWalkthroughBot>(shutDownOnFinish: true);
            Assert.True(EngineLoop.RunUntil(() => EngineLoop.QuitRequested, 1200));
            Assert.StartsWith("Autopilot failure: 'Walkthrough agent timed out at", File.ReadAllText(Autopilot.OutputFile).Trim());
        }

        [Fact]
        public void AStorySceneWithoutInkFailsTheRunAfterTheWait()
        {
            // A scene with no ink makes the bot fail with a message naming the scene, and exit
            // code 1.
            SceneManager.LoadScene("E1_99_Empty");
            EngineLoop.RunFrame();
            new GameObject("Autopilot").AddComponent<AutopilotController>().StartPlayerBot<RandomWalkthroughBot>(shutDownOnFinish: true);
            Assert.True(EngineLoop.RunUntil(() => EngineLoop.QuitRequested, 1200));
            Assert.Equal("Autopilot failure: 'Autopilot fail! Could not find Ink references in scene 'E1_99_Empty.''", File.ReadAllText(Autopilot.OutputFile).Trim());
            Assert.Equal(1, EngineLoop.ExitCode);
        }
    }
}
