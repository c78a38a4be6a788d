/*
 * Tests that start minigames and check how control returns to the story. Each minigame scene is a
 * builder registered under the scene's name, and a story line or a direct special call loads it.
 * Frames are run until the control of the expected type reports LoadFinished. The tests then check
 * the play state, which objects are on, and whether the scene is still loaded once the story has
 * taken over again. A separate test times button mashing against rapid presses.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;
using Xunit;

namespace Tests.MusicGames
{
    // A "MINIGAME START:<id>" story line loads the minigame's scene, its control begins
    // gameplay once the views are ready, and finishing, pausing or skipping hands back to the story.
    public class MinigameControlTests : EngineTest
    {
        [Fact]
        public void SkippedMinigameFromTheStoryHandsItsResultBackAsTheStorysChoice()
        {
            // Registering before the story is built means that loading "E1_MG_Standin" runs the
            // builder, with MinigameStandin as its control.
            MinigameScene.Register<MinigameStandin>("E1_MG_Standin");
            // The tags list holds one entry for each X_ tag, plus the "_ch" entry for the choice
            // that follows the minigame line, as DialogueTests' Clips does.
            var r = Tests.StoryCore.StoryRig.Build(@"
Reed: Ready? # X_e1_01
MINIGAME START:E1_MG_Standin # X_e1_mg
* [Win] -> win
* [Lose] -> lose
=== win ===
Reed: You did it! # X_e1_win
-> END
=== lose ===
Reed: Next time. # X_e1_lose
-> END
", new[] { "e1_01", "e1_mg", "e1_mg_ch", "e1_win", "e1_lose" });
            // The UI style and the empty bark sheet have to be in place before Advance loads the
            // minigame scene.
            MinigameScene.Assets();
            var skip = new GameObject("SkipButtons").AddComponent<SkipMinigameButton>();
            skip.buttons = new List<GameObject> { new GameObject("SkipWin") };
            // Hiding the button first means the later activeSelf check shows what starting the
            // minigame did, not how the button began.
            skip.Hide();
            Assert.True(EngineLoop.RunUntil(() => r.SubtitleText == "Ready?", 600));

            MinigameScene.Player.Tap("Advance");
            Assert.True(EngineLoop.RunUntil(() => Scr_MinigameControl.Instance is MinigameStandin m && m.LoadFinished, 600));
            Assert.Equal(Mgr_PlayState.GameStates.InMinigame, Mgr_PlayState.Instance.GameState);
            Assert.True(skip.buttons[0].activeSelf);

            // Skipping with a win has to send the story down the Win branch, whose first line is
            // "You did it!".
            skip.SkipMinigameWin();
            Assert.True(EngineLoop.RunUntil(() => r.SubtitleText == "You did it!", 600));
            // The extra frames give the minigame scene time to unload before the checks.
            EngineLoop.RunFrames(5);
            Assert.False(SceneManager.GetSceneByName("E1_MG_Standin").isLoaded);
            Assert.False(skip.buttons[0].activeSelf);
            Assert.Empty(EngineLoop.CaughtExceptions);
        }

        [Fact]
        public void InterviewShowsItsLocationPausesToTheStoryAndFinishesOnResume()
        {
            MinigameScene.BuildRig();
            // Replaces the empty sheet that BuildRig loaded with two tab-separated rows; the row
            // keyed loc_cafe carries "The Cafe", which the label must show.
            EngineLoop.ResourceObjects["MinigameBarks"] = new TextAsset("\t17\tTrish\tWhere are we?\n\tloc_cafe\tSign\tThe Cafe\n");
            // Register runs this setup while the control's object is inactive, so every field is
            // set before the object is switched on.
            MinigameScene.Register<InterviewMinigame>("E2_MG_Interview", m =>
            {
                m.minimap = new GameObject("Minimap", typeof(Image));
                m.locations = new[] { new GameObject("Cafe") };
                m.maps = new[] { Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), Vector2.zero) };
                m.locationNameBarkKeys = new[] { "loc_cafe" };
                m.label = new GameObject("Label").AddComponent<TextMeshProUGUI>();
                m.labelShadow = new GameObject("Shadow").AddComponent<TextMeshProUGUI>();
                // A single camera, so the pause can be seen turning it off.
                m.Cameras = new[] { new GameObject("Cam").AddComponent<Camera>() };
            });

            var interview = MinigameScene.Enter<InterviewMinigame>("MINIGAME START:E2_MG_Interview");
            EngineLoop.RunFrames(10);
            Assert.Equal("The Cafe", interview.label.text);
            Assert.True(interview.locations[0].activeSelf);

            // After 150 more frames the interview has paused back to the story, so the state is
            // Playing again, yet its scene stays loaded.
            EngineLoop.RunFrames(150);
            Assert.Equal(Mgr_PlayState.GameStates.Playing, Mgr_PlayState.Instance.GameState);
            Assert.False(interview.Cameras[0].enabled);
            Assert.True(SceneManager.GetSceneByName("E2_MG_Interview").isLoaded);

            // The resume call finishes the interview, so five frames later its scene is gone.
            Helper_Ink.ContainsSpecialCall("MINIGAME RESUME:E2_MG_Interview", true);
            EngineLoop.RunFrames(5);
            Assert.False(SceneManager.GetSceneByName("E2_MG_Interview").isLoaded);
            Assert.Empty(EngineLoop.CaughtExceptions);
        }

        [Fact]
        public void RapidPressesStartMashingButASinglePressDoesNot()
        {
            MinigameScene.BuildRig();
            var listener = new GameObject("Mashing").AddComponent<ButtonMashingListener>();
            listener.listenedButtons.Add("Submit");
            // Lets the listener run its first frames before any press.
            EngineLoop.RunFrames(60);

            MinigameScene.Player.Tap("Submit");
            EngineLoop.RunFrames(2);
            Assert.False(listener.IsMashing);
            MinigameScene.Player.Tap("Submit");
            EngineLoop.RunFrames(2);
            // Two taps a few frames apart count as mashing, and 60 idle frames end it.
            Assert.True(listener.IsMashing);
            EngineLoop.RunFrames(60);
            Assert.False(listener.IsMashing);
        }
    }
}
