/*
 * Drives the game's scene flow through the engine loop and simulated Rewired input: the splash
 * scene's two logos and its switch to Title, skipping a logo with Submit, the title panels leading
 * to a new game through the loading screen, LoadScene requests that carry a knot after an equals
 * sign, and the scene select roulette. Every test first calls SplashScene.ConfigureProject; all
 * but the two splash tests also call SplashScene.BuildRig. Scenes the tests need beyond these are
 * assembled in code, such as Title through EngineLoop.SceneBuilders.
 */
using System.Collections.Generic;
using Host;
using Rewired;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests.Flow
{
    public class ProgramFlowTests : EngineTest
    {
        static bool Loaded(string scene) => SceneManager.GetSceneByName(scene).isLoaded;

        [Fact]
        public void BootFadesBothLogosThenSwapsSplashForTitle()
        {
            SplashScene.ConfigureProject();
            SceneManager.LoadScene(SplashScene.Name);
            EngineLoop.RunFrame();
            var first = GameObject.Find("Logo_Dratavex").GetComponent<SpriteRenderer>();
            var second = GameObject.Find("Logo_EvtaNor").GetComponent<SpriteRenderer>();

            // Frame indexes at which the first logo first reaches full alpha and the second first
            // shows; each stays -1 until it is seen.
            int firstPeak = -1, secondStart = -1;
            // Up to 1200 frames, stopping as soon as Title is loaded.
            for (int frame = 0; frame < 1200 && !Loaded("Title"); frame++)
            {
                EngineLoop.RunFrame();
                if (first.color.a > 0.99f && firstPeak < 0) firstPeak = frame;
                if (second.color.a > 0f && secondStart < 0) secondStart = frame;
            }
            EngineLoop.RunFrames(3);

            Assert.Equal(Mgr_Saves.LoadStates.LoadDone, Mgr_Saves.LoadState);
            // The first logo must peak before the second starts; the range 0 to secondStart - 1
            // also fails if either index stayed -1.
            Assert.InRange(firstPeak, 0, secondStart - 1);
            Assert.True(Loaded("Title"));
            Assert.False(Loaded(SplashScene.Name));
        }

        [Fact]
        public void SubmitCutsTheCurrentLogoShort()
        {
            SplashScene.ConfigureProject();
            SceneManager.LoadScene(SplashScene.Name);
            EngineLoop.RunFrame();
            var first = GameObject.Find("Logo_Dratavex").GetComponent<SpriteRenderer>();
            var second = GameObject.Find("Logo_EvtaNor").GetComponent<SpriteRenderer>();
            // Waits up to 300 frames for the first logo to pass half alpha, so the skip comes
            // partway through it.
            Assert.True(EngineLoop.RunUntil(() => first.color.a > 0.5f, 300));

            ReInput.players.GetPlayer(0).Tap("Submit");
            // The skip fades the logo out over half a second instead of the rest of its three.
            EngineLoop.RunFrames(40);

            Assert.Equal(0f, first.color.a, 2);
            Assert.True(second.color.a > 0f);
        }

        [Fact]
        public void TitleScreenLastPanelStartsANewGameInItsStoryScene()
        {
            SplashScene.ConfigureProject();
            SplashScene.BuildRig();
            TitleScreen title = null;
            // Runs when Title loads; the holder stays inactive until the TitleScreen's fields are
            // set, so it sees them filled when it becomes active.
            EngineLoop.SceneBuilders["Title"] = scene =>
            {
                var screens = new List<CanvasGroup> { new GameObject("Panel1").AddComponent<CanvasGroup>(), new GameObject("Panel2").AddComponent<CanvasGroup>() };
                var holder = new GameObject("TitleScreen");
                holder.SetActive(false);
                title = holder.AddComponent<TitleScreen>();
                title.screens = screens;
                title.backgroundHolder = new GameObject("Background");
                title.fadeTime = 0.2f;
                title.waitTime = 0.2f;
                holder.SetActive(true);
            };
            SceneManager.LoadScene("Title");
            EngineLoop.RunFrames(2);
            // Two frames in, the second panel is still hidden.
            Assert.Equal(0f, title.screens[1].alpha);
            // The title holds no pause panel: Pause leaves the game running.
            ReInput.players.GetPlayer(0).Tap("Pause");
            EngineLoop.RunFrame();
            Assert.False(Mgr_PlayState.IsPaused());

            // NextScreen moves to panel 2, the last one; the loop below records the highest alpha
            // it reaches while waiting up to 600 frames for E1_01_Morning.
            title.NextScreen();
            float secondPanel = 0f;
            Assert.True(EngineLoop.RunUntil(() => { secondPanel = Mathf.Max(secondPanel, title.screens[1].alpha); return Loaded("E1_01_Morning"); }, 600));
            EngineLoop.RunFrame();

            // Panel 2 reached full alpha, to one decimal place, before the story scene took over.
            Assert.Equal(1f, secondPanel, 1);
            // The loading screen scene stays loaded beside the story scene, while Title is gone.
            Assert.True(Loaded(LoadingScreen.loadingScreenSceneName));
            Assert.False(Loaded("Title"));
            // In the story scene Advance is still read but Submit is not, so the scene's input
            // maps leave Submit out.
            var player = ReInput.players.GetPlayer(0);
            player.SetButton("Advance", true);
            player.SetButton("Submit", true);
            EngineLoop.RunFrame();
            Assert.True(player.GetButton("Advance"));
            Assert.False(player.GetButton("Submit"));
        }

        [Theory]
        [InlineData("E2_01_Cafe=intro", "E2_01_Cafe", "intro")]
        [InlineData("E2_01_Cafe", "E2_01_Cafe", null)]
        public void LoadSceneEntersAtTheKnotAfterItsEqualsSign(string request, string scene, string knot)
        {
            SplashScene.ConfigureProject();
            SplashScene.BuildRig();
            Mgr_PlayState.NewGameReset();
            var warnings = new List<string>();
            // Collects warning texts so that the missing establishing shot can be checked.
            Application.logMessageReceived += (text, stack, type) => { if (type == LogType.Warning) warnings.Add(text); };
            EngineLoop.RunFrame();

            // The part before the equals sign names the scene and the part after it the knot:
            // E2_01_Cafe=intro gives scene E2_01_Cafe and knot intro, while a request with no
            // equals sign gives a null knot and EnterAtKnot false.
            Mgr_LevelFlow.Instance.LoadScene(request);
            Assert.True(EngineLoop.RunUntil(() => Loaded(scene), 300));

            Assert.Equal(knot, Mgr_PlayState.KnotTarget);
            Assert.Equal(knot != null, Mgr_PlayState.EnterAtKnot);
            // No scene offers an establishing shot here, so the loading screen shows black.
            Assert.Contains("!!! NO ESTABLISHING SHOT FOUND FOR " + scene, warnings);
            var screen = Object.FindObjectOfType<LoadingScreen>();
            Assert.Equal(Color.black, screen.establishingShotImage.color);
        }
    }
}

namespace Tests.Flow
{
    public class SceneSelectTests : EngineTest
    {
        [Fact]
        public void SceneSelectRouletteLoadsThePickedScene()
        {
            SplashScene.ConfigureProject();
            SplashScene.BuildRig();
            var sceneNames = ScriptableObject.CreateInstance<SO_StringList>();
            // The list holds asset paths, yet the roulette labels show bare scene names, so option
            // 1 reads E2_01_Cafe.
            sceneNames.list = new List<string> { "Assets/__SCENES/E1/E1_01_Morning.unity", "Assets/__SCENES/E2/E2_01_Cafe.unity" };
            EngineLoop.ResourceObjects["Data/SceneNames"] = sceneNames;
            EngineLoop.ResourceObjects["BasicBlackNoOutline"] = ScriptableObject.CreateInstance<UiStyle>();
            EngineLoop.RunFrame();
            Scr_InputMaster.Instance.EnableMap("Minigames", false);

            var label = new GameObject("Label", typeof(RectTransform));
            label.SetActive(false);
            label.AddComponent<TMPro.TextMeshProUGUI>();
            // The holder stays inactive until every field is set, so UiRoulette and
            // SceneSelectRoulette start with their references filled.
            var holder = new GameObject("SceneSelect", typeof(RectTransform));
            holder.SetActive(false);
            var roulette = holder.AddComponent<UiRoulette>();
            roulette.labelPrefab = EngineLoop.AsPrefab(label);
            roulette.labelsContainer = new GameObject("Labels", typeof(RectTransform));
            roulette.roundRect = new GameObject("Bubble", typeof(RectTransform)).AddComponent<RoundRectAuto>();
            roulette.bubbleImage = roulette.roundRect.gameObject.AddComponent<ImageMaskableAutoMPB>();
            roulette.selectedRouletteOption = 1;
            var select = holder.AddComponent<SceneSelectRoulette>();
            SplashScene.SetField(select, "roulette", roulette);
            SplashScene.SetField(select, "isSettings", true);
            SplashScene.SetField(select, "settingsBgImage", new GameObject("Bg", typeof(RectTransform)).AddComponent<UnityEngine.UI.Image>());
            holder.SetActive(true);
            EngineLoop.RunFrames(2);
            Assert.Equal("E2_01_Cafe", roulette.labelTexts[roulette.selectedRouletteOption]);

            // Pressing MGPressCross picks the selected option, and its scene has to load within
            // 300 frames.
            ReInput.players.GetPlayer(0).Tap("MGPressCross");
            Assert.True(EngineLoop.RunUntil(() => SceneManager.GetSceneByName("E2_01_Cafe").isLoaded, 300));
        }
    }
}
