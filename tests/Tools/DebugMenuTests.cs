/*
 * Tests of the debug menu toggle, the debug-build gate and the version line, all driven frame by
 * frame through the engine loop with simulated input. PressCtrlShiftD holds a modifier with Shift
 * and presses D for one frame. Reads taps one game action and one debug action and reports which
 * of them reach player 0, showing which input map is live.
 */
using Rewired;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Tests.Tools
{
    /// <summary>The debug menu (Ctrl/Cmd+Shift+D), the debug-build gate, the version line.</summary>
    public class DebugMenuTests : EngineTest
    {
        /// <summary>
        /// Only D is released, so a second call presses D again with the modifiers still held, as a
        /// player toggling twice would.
        /// </summary>
        static void PressCtrlShiftD(KeyCode ctrl)
        {
            Input.SetKey(ctrl, true); Input.SetKey(KeyCode.LeftShift, true); Input.SetKey(KeyCode.D, true);
            EngineLoop.RunFrame();
            Input.SetKey(KeyCode.D, false);
            EngineLoop.RunFrame();
        }

        /// <summary>Whether a game action (Submit) and a debug action (SkipInt) reach the player.</summary>
        static (bool game, bool debug) Reads(Player player)
        {
            player.Tap("Submit"); player.Tap("SkipInt");
            EngineLoop.RunFrame();
            return (player.GetButtonDown("Submit"), player.GetButtonDown("SkipInt"));
        }

        [Theory]
        [InlineData(KeyCode.LeftControl)]
        [InlineData(KeyCode.LeftCommand)]
        public void CtrlShiftDOpensTheDebugBoxesOnDebugMapsAndClosesThemBack(KeyCode ctrl)
        {
            Host.SplashScene.ConfigureProject();
            var player = ReInput.players.GetPlayer(0);
            var events = new GameObject("EventSystem").AddComponent<EventSystem>();
            // The game button is selected before the menu opens, so the test can check that
            // closing hands the selection back to it.
            var gameButton = new GameObject("GameButton");
            var box = new GameObject("DebugBoxes");
            var mainMenu = new GameObject("MainDebugMenu");
            mainMenu.transform.SetParent(box.transform);
            box.SetActive(false);
            var toggle = new GameObject("DebugMenu").AddComponent<DebugMenuToggle>();
            toggle.debugGameobjects = new[] { box };
            Host.SplashScene.SetField(toggle, "mainMenuSelectableObj", mainMenu);
            EngineLoop.RunFrame();
            events.SetSelectedGameObject(gameButton);
            // At the start only Submit is read; opening must switch to SkipInt only, and closing
            // must switch back.
            Assert.Equal((true, false), Reads(player));

            PressCtrlShiftD(ctrl);
            Assert.True(box.activeSelf);
            Assert.Same(mainMenu, EventSystem.current.currentSelectedGameObject);
            Assert.Equal((false, true), Reads(player));

            PressCtrlShiftD(ctrl);
            Assert.False(box.activeSelf);
            Assert.Same(gameButton, EventSystem.current.currentSelectedGameObject);
            Assert.Equal((true, false), Reads(player));
            Assert.Empty(EngineLoop.CaughtExceptions);
        }
    
        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void DebugPanelsAndTheAutopilotStayOnlyInADebugBuild(bool debugBuild)
        {
            Host.SplashScene.ConfigureProject();
            // The flag passed here decides whether the rig counts as a debug build for the canvas
            // created below.
            Host.SplashScene.BuildRig(debugBuild);

            var debugCanvas = new GameObject("DebugCanvas");
            // The canvas is kept inactive while its fields are assigned, then enabled so that its
            // startup code sees them.
            debugCanvas.SetActive(false);
            var tools = debugCanvas.AddComponent<Mgr_DebugTools>();
            tools.sceneDebugText = new GameObject("SceneText").AddComponent<TMPro.TextMeshProUGUI>();
            var panels = new GameObject("Panels");
            panels.transform.SetParent(debugCanvas.transform);
            new GameObject("MainDebugMenu").transform.SetParent(panels.transform);
            new GameObject("JumpToKnot").transform.SetParent(panels.transform);
            Host.SplashScene.SetField(tools, "debugPanelsRoot", panels);
            debugCanvas.SetActive(true);
            EngineLoop.RunFrame();

            // Unity's overloaded null check is true for a destroyed object, so outside a debug
            // build the canvas is expected to be destroyed.
            Assert.Equal(debugBuild, debugCanvas != null);
            Assert.Equal(debugBuild, Object.FindObjectOfType<AutopilotController>() != null);
            if (debugBuild)
            {
                // In a debug build the main menu starts shown and the knot jump panel hidden.
                Assert.True(panels.transform.Find("MainDebugMenu").gameObject.activeSelf);
                Assert.False(panels.transform.Find("JumpToKnot").gameObject.activeSelf);
                Assert.StartsWith("SCENE: " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name, tools.sceneDebugText.text);
            }
            Assert.Empty(EngineLoop.CaughtExceptions);
        }

        [Fact]
        public void TheVersionLineComesFromTheBuildManifest()
        {
            System.IO.Directory.CreateDirectory(EngineLoop.ResourcesPath);
            // The manifest is written into Resources before Mgr_Build is added, so it is there
            // when the manager starts.
            System.IO.File.WriteAllText(System.IO.Path.Combine(EngineLoop.ResourcesPath, "BuildManifest.json"),
                "{\"buildDate\":\"2021-06-01\",\"scmBranch\":\"main\",\"scmCommitId\":\"4521\",\"author\":\"kim\"}");
            new GameObject("Mgr_Build").AddComponent<Mgr_Build>();
            var version = new GameObject("Version");
            var text = version.AddComponent<UnityEngine.UI.Text>();
            version.AddComponent<UI_VersionNumber>();
            EngineLoop.RunFrame();
            // The line joins the date, the branch, the commit with a hash sign, and the author
            // with an at sign.
            Assert.Equal("2021-06-01 [main / #4521] @kim", text.text);
        }
}
}
