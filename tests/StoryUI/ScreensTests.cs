/*
 * Drives four story UI screens through the engine loop and checks what each one shows: the pause
 * panel opened and closed by input actions, the post-episode report stepping through its screens
 * to a scene load, the credits scrolling back to the title, and the tutorial queue. Each test
 * first builds the persistent rig with Managers. It then assembles the screen's objects by hand
 * with the rig's UI and Prefab helpers and advances time with RunFrames or RunUntil. Input is
 * simulated through the Rewired player that Managers returns, and every test ends by asserting the
 * loop caught no exceptions.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Tests.StoryUI.StoryUIRig;
using static Host.SplashScene;

namespace Tests.StoryUI
{
    /// <summary>Pause menu, post-episode report, credits, tutorials.</summary>
    public class ScreensTests : EngineTest
    {
        /// <summary>
        /// A member-less NotifStatusReporter subclass, attached to each pause tab panel so every
        /// panel carries a reporter component.
        /// </summary>
        class QuietTab : NotifStatusReporter { }

        [Fact]
        public void PauseActionOpensThePausePanelAndUnpauseClosesIt()
        {
            var player = Managers();
            // Both locals are filled only inside the scene builder, so the test can learn that the
            // scene is built only by waiting for pause to become non-null.
            SceneMaster scene = null;
            PausePanelCtrl pause = null;
            // The story scene, loaded as the game loads it: its input is the Dialogue maps alone.
            EngineLoop.SceneBuilders["E1_01_Morning"] = _ =>
            {
                scene = new GameObject("SceneMaster").AddComponent<SceneMaster>();
                scene.pauseBackgroundFader = UI<WholeShotBlurAndDarkenPseudograb>(scene, "Fader");
                scene.DialogueCanvasGroup = UI<CanvasGroup>(scene, "Dialogue");
                var phone = new GameObject("Mgr_Phone").AddComponent<Mgr_Phone>();
                phone.PhoneCanvasGroup = UI<CanvasGroup>(phone, "Phone");
                // The pause canvas is created at the root with no parent, and the controller goes
                // on that same object.
                pause = UI<Canvas>((GameObject)null, "PausePanel").gameObject.AddComponent<PausePanelCtrl>();
                pause.MainPausePanel = UI<CanvasGroup>(pause, "Main");
                pause.IconRow = UI<RectTransform>(pause, "Icons").gameObject;
                pause.tabNameField = UI<TextMeshProUGUI>(pause, "TabName");
                (pause.SelectLegend, pause.ScrollLegend) = (new GameObject("Select"), new GameObject("Scroll"));
                (pause.tabIcons, pause.tabPanels, pause.tabScrollModes) = (new PauseTabIcon[2], new CanvasGroup[2], new[] { false, true });
                // Each index gets an icon under IconRow and a panel under MainPausePanel, so
                // tabIcons[i] and tabPanels[i] describe the same tab.
                for (int i = 0; i < 2; i++)
                {
                    var icon = pause.tabIcons[i] = UI<Image>(pause.IconRow, "Icon" + i).gameObject.AddComponent<PauseTabIcon>();
                    icon.myRoundRect = icon.gameObject.AddComponent<RoundRectAuto>();
                    icon.myNotifDot = new GameObject("Dot");
                    pause.tabPanels[i] = UI<CanvasGroup>(pause.MainPausePanel, "Tab" + i);
                    pause.tabPanels[i].gameObject.AddComponent<QuietTab>().gameObject.SetActive(false);
                }
                // The main panel starts inactive, so finding it active after the Pause tap shows
                // that the tap opened it.
                pause.MainPausePanel.gameObject.SetActive(false);
            };
            // Loading through the level-flow manager runs the builder registered above; RunUntil
            // then allows up to 300 frames for it.
            Mgr_LevelFlow.Instance.LoadScene("E1_01_Morning");
            Assert.True(EngineLoop.RunUntil(() => pause != null, 300));
            // Two more frames let the new scene's components start before the first tap.
            EngineLoop.RunFrames(2);

            player.Tap("Pause");
            EngineLoop.RunFrame();
            // After a single frame the game is paused, the panel is active and dialogue is already
            // hidden (alpha 0), while the panel's own alpha only reaches 1 after the 30 frames
            // that follow.
            Assert.Equal((true, true, 0f), (Mgr_PlayState.IsPaused(), pause.MainPausePanel.gameObject.activeSelf, scene.DialogueCanvasGroup.alpha));
            EngineLoop.RunFrames(30);
            Assert.Equal(1f, pause.MainPausePanel.alpha);

            player.Tap("TabRight");
            EngineLoop.RunFrames(30);
            // TabRight moves from tab 0 to tab 1; the name "Social" comes from the controller, not
            // from this setup.
            Assert.Equal(("Social", true), (pause.tabNameField.text, pause.ScrollLegend.activeSelf));

            player.Tap("Unpause");
            // Unpausing can take several frames, so the test waits up to 120 instead of checking
            // after one.
            Assert.True(EngineLoop.RunUntil(() => !Mgr_PlayState.IsPaused(), 120));
            // Closing restores the dialogue alpha to 1 and deactivates the panel again.
            Assert.Equal((false, 1f), (pause.MainPausePanel.gameObject.activeSelf, scene.DialogueCanvasGroup.alpha));
            Assert.Empty(EngineLoop.CaughtExceptions);
        }

        /// <summary>
        /// Builds the credit-entry template with Role and Name text children; the report places
        /// copies of it in the credit containers.
        /// </summary>
        static GameObject CreditLine()
        {
            var line = Prefab("Credit");
            UI<TextMeshProUGUI>(line, "Role");
            UI<TextMeshProUGUI>(line, "Name");
            return line;
        }

        [Fact]
        public void TheReportRunsItsScreensAndEndsOnTheSceneTheStoryNamed()
        {
            Managers();
            // Episode 1 and the next scene name stand in for what the story set; the report must
            // end by loading that scene.
            Mgr_Progression.CurrentEpNumber = 1;
            Mgr_LevelFlow.Instance.nextSceneFromInk = "E2_01_Cafe";
            var report = UI<PostEpReport>((GameObject)null, "PostEpReport");
            // The report stays inactive while it is wired, so it starts only at the activation
            // below, once every field is set.
            report.gameObject.SetActive(false);
            // Four screens in order: flash credits, scrolling credits, photo carousel, affinity
            // report.
            var screens = report.PostEpScreens = new RectTransform[4];
            for (int i = 0; i < 4; i++) screens[i] = UI<RectTransform>(report, "Screen" + i);
            screens[3].gameObject.AddComponent<AffinityReport>().Nodes = new List<Transform>();
            report.FlashCreditContainer = UI<RectTransform>(screens[0], "Flash");
            // Role and name are split at the colon, so the first flash entry's Role text is
            // expected to read "Writing".
            report.FlashCreditList = new TextAsset("Writing:Ann Lee");
            report.FlashCreditObject = CreditLine();
            report.ScrollCreditContainer = UI<RectTransform>(screens[1], "Scroll");
            report.ScrollCreditContainer.sizeDelta = new Vector2(0f, 100f);
            // Two lines give two scroll entries, since "Bo,Cy" shares one line; that is why two
            // children are expected once the scroll ends.
            report.ScrollCreditList = new TextAsset("Art:Bo,Cy\nMusic:Di");
            report.ScrollCreditObject = CreditLine();
            report.ScrollCurve = Linear;
            var carousel = UI<PhotoSelectionCarousel>(screens[2], "Photos");
            carousel.ShiftCurve = carousel.FadeCurve = Linear;
            carousel.ShiftDuration = carousel.FadeDuration = 0.2f;
            carousel.Options = new Transform[3];
            for (int i = 0; i < 3; i++)
            {
                var photo = UI<Button>(carousel, "Photo" + i);
                photo.gameObject.AddComponent<Outline>();
                UI<Image>(UI<RectTransform>(photo, "Mask"), "MaskedPhoto");
                carousel.Options[i] = photo.transform;
            }
            report.gameObject.SetActive(true);

            EngineLoop.RunFrames(90);
            Assert.Equal("Writing", report.FlashCreditContainer.GetChild(0).Find("Role").GetComponent<TextMeshProUGUI>().text);
            // Waits up to 1200 frames for the scroll screen to finish and the carousel screen to
            // appear.
            Assert.True(EngineLoop.RunUntil(() => screens[2].gameObject.activeSelf, 1200));
            Assert.Equal(2, report.ScrollCreditContainer.childCount);

            // Confirming the photo directly, without input, is what moves the report on to the
            // affinity screen.
            carousel.FinalizeSelection();
            Assert.True(EngineLoop.RunUntil(() => screens[3].gameObject.activeSelf, 300));
            report.AdvanceStep(); // the affinity screen's continue button
            Assert.True(EngineLoop.RunUntil(() => SceneManager.GetSceneByName("E2_01_Cafe").isLoaded, 600));
            // Unity's overloaded == reports a destroyed object as null, so this checks the report
            // was destroyed by the scene load; Assert.Null would not see that.
            Assert.True(report == null);
            Assert.Empty(EngineLoop.CaughtExceptions);
        }

        [Fact]
        public void CreditsScrollAfterTheirDelayAndEndOnTheTitle()
        {
            var player = Managers();
            var go = UI<RectTransform>((GameObject)null, "Credits").gameObject;
            // The object is deactivated before CreditsTMP is added, so the component does not
            // start before its data and timing are set.
            go.SetActive(false);
            var credits = go.AddComponent<CreditsTMP>();
            credits.textObj = UI<TextMeshProUGUI>(go, "Text");
            credits.creditsData = new CreditsTMP.Credits { creditsGroups = new List<CreditsTMP.CreditsGroup> { new CreditsTMP.CreditsGroup {
                title = "Writing", type = CreditsTMP.CreditsGroup.GroupType.OneColumn,
                content = new List<CreditsTMP.CreditsContent> { new CreditsTMP.CreditsContent { name = "Ann Lee", roles = new List<string> { "Lead" } } } } } };
            (credits.delayTime, credits.scrollSpeed) = (0.5f, 1000f);
            go.SetActive(true);
            ((RectTransform)credits.transform).sizeDelta = new Vector2(0f, 1000f);
            var screen = new GameObject("CreditsScreen").AddComponent<CreditsScreen>();
            screen.creditsObj = credits;
            screen.logo = UI<Image>((GameObject)null, "Logo");

            // The text is generated explicitly here and checked for the single entry's name.
            credits.GenerateText();
            Assert.Contains("Ann Lee", credits.textObj.text);
            Assert.DoesNotContain("\u00e2", credits.textObj.text);
            // With a 0.5 s delay, the credits are still inactive after 20 frames and active after
            // 40.
            EngineLoop.RunFrames(20);
            Assert.False(credits.activated);
            EngineLoop.RunFrames(20);
            Assert.True(credits.activated);

            // A back press fades the logo and restarts the credits; the next one skips the fade.
            (screen.logoFadeTime, screen.logoFadeSpeed) = (0.1f, 1f);
            // The first back press fades the logo over 0.1 s; 20 frames later the logo object is
            // inactive.
            credits.PressedBack();
            EngineLoop.RunFrames(20);
            Assert.False(screen.logo.gameObject.activeSelf);
            // The second press finds the fade already done and leaves fadeLogo false.
            credits.PressedBack();
            Assert.False(screen.fadeLogo);

            // Holding UIVertical keeps the credits scrolling until the Title scene becomes active,
            // by which point the position has reached at least 4000.
            player.SetAxis("UIVertical", 1f);
            Assert.True(EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == "Title", 600));
            Assert.True(credits.currentPosition >= 4000f);
            Assert.Empty(EngineLoop.CaughtExceptions);
        }

        /// <summary>
        /// Builds a tutorial prefab under the inactive holder and sets its three button groups, its
        /// canvas group and a single page through SetField.
        /// </summary>
        static GameObject TutorialPrefab(string name)
        {
            var go = Prefab(name);
            var tutorial = go.AddComponent<Tutorial>();
            foreach (var button in new[] { "leftButton", "rightButton", "continueButton" }) SetField(tutorial, button, UI<CanvasGroup>(go, button));
            SetField(tutorial, "canvasGroup", go.AddComponent<CanvasGroup>());
            SetField(tutorial, "pages", new List<CanvasGroup> { UI<CanvasGroup>(go, "Page") });
            return go;
        }

        [Fact]
        public void AQueuedTutorialIsShownAndTheNextWaitsUntilItFinishes()
        {
            Managers();
            // Two tutorials are queued back to back; only the first may appear until it finishes.
            Mgr_Tutorials.Instance.QueueTutorial(TutorialPrefab("HowToChoose"));
            Mgr_Tutorials.Instance.QueueTutorial(TutorialPrefab("HowToRewind"));
            EngineLoop.RunFrames(90);

            var canvas = GameObject.Find("Tutorial Canvas").transform;
            // Only one child on the tutorial canvas shows that the second tutorial is still
            // waiting.
            Assert.Equal(1, canvas.childCount);
            var shown = canvas.GetChild(0).GetComponent<Tutorial>();
            // Instantiation adds "(Clone)" to the name; the shown tutorial is enabled and fully
            // visible.
            Assert.Equal(("HowToChoose(Clone)", true, 1f), (shown.name, shown.isEnabled, shown.GetComponent<CanvasGroup>().alpha));

            shown.FinishTutorial();
            EngineLoop.RunFrames(150);
            // The finished tutorial is destroyed (Unity's == reports it as null), and the queued
            // one takes its place and is enabled.
            Assert.True(shown == null);
            Assert.Equal("HowToRewind(Clone)", canvas.GetChild(0).name);
            Assert.True(canvas.GetChild(0).GetComponent<Tutorial>().isEnabled);
            Assert.Empty(EngineLoop.CaughtExceptions);
        }
    }
}
