using System.IO;
using Rewired;
using UnityEngine;
using Xunit;

namespace Tests.Tools
{
    /// <summary>Job 32: what the autopilot's run rests on: the result that ends the run.</summary>
    public class AutopilotRulesTests : EngineTest
    {
        [Theory]
        [InlineData(true, 0, "Autopilot success!")]
        [InlineData(false, 1, "Autopilot failure: 'stuck'")]
        public void TheResultIsLoggedAndEndsTheRunWithItsExitCode(bool success, int exitCode, string line)
        {
            ReInput.Initialize(typeof(RewiredConsts.Action), typeof(RewiredConsts.Category), typeof(RewiredConsts.Player), typeof(RewiredConsts.CustomController));
            Directory.CreateDirectory(DataDir);
            Autopilot.OutputFile = Path.Combine(DataDir, "Autopilot.log");
            bool finished = false;
            Autopilot.onAutopilotFinished = () => finished = true;
            try
            {
                var bot = new GameObject("Autopilot").AddComponent<AutopilotController>().StartPlayerBot<RandomWalkthroughBot>(shutDownOnFinish: true);
                EngineLoop.RunFrame();
                if (success) Autopilot.AgentSuccess(bot);
                else Autopilot.AgentFailure(bot, "stuck");
                EngineLoop.RunFrame();

                Assert.Equal(line, File.ReadAllText(Autopilot.OutputFile).Trim());
                Assert.True(finished);
                Assert.True(bot == null);
                Assert.True(EngineLoop.QuitRequested);
                Assert.Equal(exitCode, EngineLoop.ExitCode);
                Assert.Empty(EngineLoop.CaughtExceptions);
            }
            finally { Autopilot.onAutopilotFinished = null; Autopilot.ShutDownOnFinish = false; }
        }
    
        [Fact]
        public void AStorySceneWithoutInkFailsTheRunAfterTheWait()
        {
            ReInput.Initialize(typeof(RewiredConsts.Action), typeof(RewiredConsts.Category), typeof(RewiredConsts.Player), typeof(RewiredConsts.CustomController));
            Directory.CreateDirectory(DataDir);
            Autopilot.OutputFile = Path.Combine(DataDir, "Autopilot.log");
            UnityEngine.SceneManagement.SceneManager.LoadScene("E1_99_Empty");
            EngineLoop.RunFrame();
            try
            {
                new GameObject("Autopilot").AddComponent<AutopilotController>().StartPlayerBot<RandomWalkthroughBot>(shutDownOnFinish: true);
                Assert.True(EngineLoop.RunUntil(() => EngineLoop.QuitRequested, 1200));
                Assert.Equal("Autopilot failure: 'Autopilot fail! Could not find Ink references in scene 'E1_99_Empty.''", File.ReadAllText(Autopilot.OutputFile).Trim());
                Assert.Equal(1, EngineLoop.ExitCode);
            }
            finally { Autopilot.ShutDownOnFinish = false; }
        }
}
}
