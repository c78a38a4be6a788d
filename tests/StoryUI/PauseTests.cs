using TMPro;
using UnityEngine.UI;
using UnityEngine;
using Xunit;

namespace Tests.StoryUI
{
    public class PauseTests : EngineTest
    {
        class QuietTab : NotifStatusReporter { }

        [Fact]
        public void PauseActionOpensThePausePanelAndUnpauseClosesIt()
        {
            // The Rewired data enables the MenuUI maps with the Default ones (nothing in the code does).
            var player = StoryUIRig.Managers("MenuUI");
            LayerEffectRenderer.activeLayerEffectRenderers.Clear(); // shots left by earlier tests' worlds (EngineLoop.Reset runs no OnDisable)
            var sceneMaster = new GameObject("SceneMaster").AddComponent<SceneMaster>();
            sceneMaster.pauseBackgroundFader = StoryUIRig.Child<WholeShotBlurAndDarkenPseudograb>(sceneMaster.gameObject, "Fader");
            sceneMaster.DialogueCanvasGroup = StoryUIRig.Child<CanvasGroup>(sceneMaster.gameObject, "Dialogue");
            var phone = new GameObject("Mgr_Phone").AddComponent<Mgr_Phone>();
            phone.PhoneCanvasGroup = StoryUIRig.Child<CanvasGroup>(phone.gameObject, "Phone");

            var root = new GameObject("PausePanel", typeof(RectTransform), typeof(Canvas));
            var pause = root.AddComponent<PausePanelCtrl>();
            pause.MainPausePanel = StoryUIRig.Child<CanvasGroup>(root, "Main");
            pause.IconRow = StoryUIRig.Child<RectTransform>(root, "Icons").gameObject;
            pause.tabNameField = StoryUIRig.Child<TextMeshProUGUI>(root, "TabName");
            pause.SelectLegend = new GameObject("Select");
            pause.ScrollLegend = new GameObject("Scroll");
            pause.tabIcons = new PauseTabIcon[2];
            pause.tabPanels = new CanvasGroup[2];
            pause.tabScrollModes = new[] { false, true };
            for (int i = 0; i < 2; i++)
            {
                pause.tabIcons[i] = StoryUIRig.Child<Image>(pause.IconRow, "Icon" + i).gameObject.AddComponent<PauseTabIcon>();
                pause.tabIcons[i].myRoundRect = pause.tabIcons[i].gameObject.AddComponent<RoundRectAuto>();
                pause.tabIcons[i].myNotifDot = new GameObject("Dot");
                pause.tabPanels[i] = StoryUIRig.Child<CanvasGroup>(pause.MainPausePanel.gameObject, "Tab" + i);
                pause.tabPanels[i].gameObject.AddComponent<QuietTab>();
                pause.tabPanels[i].gameObject.SetActive(false);
            }
            pause.MainPausePanel.gameObject.SetActive(false);
            EngineLoop.RunFrames(2);

            player.Tap("Pause");
            EngineLoop.RunFrame();
            Assert.True(Mgr_PlayState.IsPaused());
            Assert.True(pause.MainPausePanel.gameObject.activeSelf);
            Assert.Equal(0f, sceneMaster.DialogueCanvasGroup.alpha);
            Assert.True(EngineLoop.RunUntil(() => pause.MainPausePanel.alpha >= 1f, 120));
            EngineLoop.RunFrames(30);

            player.Tap("TabRight");
            EngineLoop.RunFrames(30);
            Assert.Equal("Social", pause.tabNameField.text);
            Assert.True(pause.ScrollLegend.activeSelf);

            player.Tap("Unpause");
            Assert.True(EngineLoop.RunUntil(() => !Mgr_PlayState.IsPaused(), 120));
            Assert.False(pause.MainPausePanel.gameObject.activeSelf);
            Assert.Equal(1f, sceneMaster.DialogueCanvasGroup.alpha);
        }
    }
}
