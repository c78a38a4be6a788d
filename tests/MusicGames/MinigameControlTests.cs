using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;
using Xunit;

namespace Tests.MusicGames
{
    // Job 18: a "MINIGAME START:<id>" story line loads the minigame's scene, its control begins
    // gameplay once the views are ready, and finishing, pausing or skipping hands back to the story.
    public class MinigameControlTests : EngineTest
    {
        public MinigameControlTests() => MinigameScene.BuildRig();

        [Fact]
        public void StoryLineLoadsTheMinigameAndASkipFinishesIt()
        {
            MinigameScene.Register<MinigameStandin>("E1_MG_Standin");
            var buttonsObject = new GameObject("SkipButtons");
            var skip = buttonsObject.AddComponent<SkipMinigameButton>();
            var button = new GameObject("SkipWin");
            button.SetActive(false);
            skip.buttons = new List<GameObject> { button };
            int exits = 0;
            Mgr_PlayState.onExitMinigame += () => exits++;
            EngineLoop.RunFrame();

            var minigame = MinigameScene.Enter<MinigameStandin>("MINIGAME START: E1_MG_Standin");

            Assert.True(SceneManager.GetSceneByName("E1_MG_Standin").isLoaded);
            Assert.Equal(Mgr_PlayState.GameStates.InMinigame, Mgr_PlayState.Instance.GameState);
            Assert.True(button.activeSelf);

            skip.SkipMinigameWin();
            EngineLoop.RunFrames(5);

            Assert.False(SceneManager.GetSceneByName("E1_MG_Standin").isLoaded);
            Assert.Equal(Mgr_PlayState.GameStates.Playing, Mgr_PlayState.Instance.GameState);
            Assert.False(button.activeSelf);
            Assert.Equal(1, exits);
        }

        [Fact]
        public void InterviewShowsItsLocationPausesToTheStoryAndFinishesOnResume()
        {
            Directory.CreateDirectory(EngineLoop.ResourcesPath);
            File.WriteAllText(Path.Combine(EngineLoop.ResourcesPath, "MinigameBarks.txt"),
                "\t17\tTrish\tWhere are we?\n\tloc_cafe\tSign\tThe Cafe\n");
            MinigameScene.Register<InterviewMinigame>("E2_MG_Interview", m =>
            {
                m.minimap = new GameObject("Minimap", typeof(Image));
                m.locations = new[] { new GameObject("Cafe") };
                m.maps = new[] { Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), Vector2.zero) };
                m.locationNameBarkKeys = new[] { "loc_cafe" };
                m.label = new GameObject("Label").AddComponent<TextMeshProUGUI>();
                m.labelShadow = new GameObject("Shadow").AddComponent<TextMeshProUGUI>();
                m.Cameras = new[] { new GameObject("Cam").AddComponent<Camera>() };
            });

            var interview = MinigameScene.Enter<InterviewMinigame>("MINIGAME START:E2_MG_Interview");
            EngineLoop.RunFrames(10);
            Assert.Equal("The Cafe", interview.label.text);
            Assert.True(interview.locations[0].activeSelf);

            EngineLoop.RunFrames(150);
            Assert.Equal(Mgr_PlayState.GameStates.Playing, Mgr_PlayState.Instance.GameState);
            Assert.False(interview.Cameras[0].enabled);
            Assert.True(SceneManager.GetSceneByName("E2_MG_Interview").isLoaded);

            Helper_Ink.ContainsSpecialCall("MINIGAME RESUME:E2_MG_Interview", true);
            EngineLoop.RunFrames(5);
            Assert.False(SceneManager.GetSceneByName("E2_MG_Interview").isLoaded);
        }
    }
}
