/*
 * Tests of the debug jumps. A two-knot Ink story runs through StoryRig. JumpPanel adds a knots
 * track to the scene's timeline, a debug state, and a jump panel whose dropdown is expected to
 * list the knot clips; Pick selects a knot by its text and jumps. The scene jump test checks that
 * Helper_JumpTo deletes the save file and loads the scene named after its GameObject.
 */
using TMPro;
using Tests.StoryCore;
using UnityEngine;
using UnityEngine.Timeline;
using Xunit;

namespace Tests.Tools
{
    /// <summary>The debug jumps: to a knot (Scr_DebugState lists them, Helper_JumpKnot jumps), to a scene (Helper_JumpTo).</summary>
    public class DebugJumpTests : EngineTest
    {
        /// <summary>
        /// Only the park knot raises visits, so its value tells whether park has run since the
        /// story last started.
        /// </summary>
        const string Story = @"
VAR visits = 0
-> morning
=== morning ===
Reed: Morning. # X_k_01
Fang: Hi. # X_k_02
-> park
=== park ===
~ visits = visits + 1
Fang: The park. # X_k_park
-> END
";

        /// <summary>The knots track of the scene's timeline, and the debug panel with its dropdown.</summary>
        static Helper_JumpKnot JumpPanel(StoryRig r)
        {
            var knots = (r.Ink.PlayableDir.playableAsset as TimelineAsset).CreateTrack<INK_KnotsTrack>(null, "Knots");
            // Morning covers 0 to 2 seconds and park 2 to 3, in the order the dropdown is expected
            // to list them.
            foreach (var (name, start, length) in new[] { ("morning", 0.0, 2.0), ("park", 2.0, 1.0) })
            {
                var clip = knots.CreateClip<INK_KnotsClip>();
                clip.displayName = name;
                clip.start = start;
                clip.duration = length;
            }
            new GameObject("DebugState").AddComponent<Scr_DebugState>();
            var panel = new GameObject("JumpToKnot");
            // The panel stays inactive until its dropdown is assigned, so the dropdown is in place
            // when the panel is enabled and run for a frame.
            panel.SetActive(false);
            var jump = panel.AddComponent<Helper_JumpKnot>();
            jump.dropdown = new GameObject("Dropdown").AddComponent<TMP_Dropdown>();
            panel.SetActive(true);
            EngineLoop.RunFrame();
            return jump;
        }

        static void Pick(Helper_JumpKnot jump, string knot)
        {
            jump.dropdown.value = jump.dropdown.options.FindIndex(o => o.text == knot);
            jump.JumpTo();
            EngineLoop.RunFrames(2);
        }

        [Fact]
        public void AForwardJumpMovesTheStoryToTheKnotAndABackwardJumpRestartsIt()
        {
            var r = StoryRig.Build(Story, new[] { "k_01", "k_02", "k_park" });
            Assert.True(EngineLoop.RunUntil(() => r.SubtitleText == "Morning.", 600));
            var jump = JumpPanel(r);
            Assert.Equal(new[] { "morning", "park" }, jump.dropdown.options.ConvertAll(o => o.text));

            Pick(jump, "park");
            Assert.Equal("The park.", r.SubtitleText);
            Assert.Equal(1, (int)r.Ink.InkStory.variablesState["visits"]);

            // The director now stands in the park's clip, after the morning knot: the story starts anew.
            Assert.True(r.Ink.PlayableDir.time >= 2.0);
            Pick(jump, "morning");
            Assert.Equal("Morning.", r.SubtitleText);
            // Visits back at 0 shows that the backward jump restarted the story instead of moving
            // within it.
            Assert.Equal(0, (int)r.Ink.InkStory.variablesState["visits"]);
            Assert.Empty(EngineLoop.CaughtExceptions);
        }
    
        [Fact]
        public void ASceneButtonWipesTheSaveAndLoadsTheSceneItIsNamedAfter()
        {
            Host.SplashScene.ConfigureProject();
            // Resetting the load state before building the rig makes it load the saves afresh, and
            // the wait below relies on it reaching LoadDone.
            Mgr_Saves.LoadState = Mgr_Saves.LoadStates.NotInitialised;
            Host.SplashScene.BuildRig();
            Assert.True(EngineLoop.RunUntil(() => Mgr_Saves.LoadState == Mgr_Saves.LoadStates.LoadDone, 60));
            string save = System.IO.Path.Combine(Application.dataPath, "saves", "data.txt");
            System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(save));
            System.IO.File.WriteAllText(save, "{}");

            new GameObject("E3_02_Night").AddComponent<Helper_JumpTo>().JumpTo();
            Assert.False(System.IO.File.Exists(save));
            Assert.True(EngineLoop.RunUntil(() => UnityEngine.SceneManagement.SceneManager.GetSceneByName("E3_02_Night").isLoaded, 300));
        }
}
}
