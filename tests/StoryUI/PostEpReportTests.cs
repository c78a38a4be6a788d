using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Tests.StoryUI
{
    public class PostEpReportTests : EngineTest
    {
        static GameObject CreditLine()
        {
            var line = new GameObject("Credit", typeof(RectTransform));
            StoryUIRig.Child<TextMeshProUGUI>(line, "Role");
            StoryUIRig.Child<TextMeshProUGUI>(line, "Name");
            return line;
        }

        [Fact]
        public void TheReportRunsItsScreensAndEndsOnTheSceneTheStoryNamed()
        {
            StoryUIRig.Managers();
            var levelFlow = Mgr_LevelFlow.Instance;
            Mgr_Progression.CurrentEpNumber = 1;
            levelFlow.nextSceneFromInk = "E2_01_Cafe";

            var go = new GameObject("PostEpReport", typeof(RectTransform));
            go.SetActive(false);
            var report = go.AddComponent<PostEpReport>();
            report.PostEpScreens = new RectTransform[4];
            for (int i = 0; i < 4; i++) report.PostEpScreens[i] = StoryUIRig.Child<RectTransform>(go, "Screen" + i);
            report.PostEpScreens[3].gameObject.AddComponent<AffinityReport>().Nodes = new System.Collections.Generic.List<Transform>();
            report.FlashCreditContainer = StoryUIRig.Child<RectTransform>(report.PostEpScreens[0].gameObject, "Flash");
            report.FlashCreditList = new TextAsset("Writing:Ann Lee");
            report.FlashCreditObject = CreditLine();
            report.ScrollCreditContainer = StoryUIRig.Child<RectTransform>(report.PostEpScreens[1].gameObject, "Scroll");
            report.ScrollCreditContainer.sizeDelta = new Vector2(0f, 100f);
            report.ScrollCreditList = new TextAsset("Art:Bo,Cy\nMusic:Di");
            report.ScrollCreditObject = CreditLine();
            report.ScrollCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
            var carousel = StoryUIRig.Child<PhotoSelectionCarousel>(report.PostEpScreens[2].gameObject, "Photos");
            carousel.ShiftCurve = carousel.FadeCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
            carousel.ShiftDuration = carousel.FadeDuration = 0.2f;
            carousel.Options = new Transform[3];
            for (int i = 0; i < 3; i++)
            {
                var photo = StoryUIRig.Child<Button>(carousel.gameObject, "Photo" + i);
                photo.gameObject.AddComponent<Outline>();
                StoryUIRig.Child<Image>(StoryUIRig.Child<RectTransform>(photo.gameObject, "Mask").gameObject, "MaskedPhoto");
                carousel.Options[i] = photo.transform;
            }
            go.SetActive(true);

            EngineLoop.RunFrames(90);
            Assert.Equal("Writing", report.FlashCreditContainer.GetChild(0).Find("Role").GetComponent<TextMeshProUGUI>().text);
            Assert.True(EngineLoop.RunUntil(() => report.PostEpScreens[1].gameObject.activeSelf, 600));
            Assert.True(EngineLoop.RunUntil(() => report.PostEpScreens[2].gameObject.activeSelf, 600));
            Assert.Equal(2, report.ScrollCreditContainer.childCount);

            carousel.FinalizeSelection();
            Assert.True(EngineLoop.RunUntil(() => report.PostEpScreens[3].gameObject.activeSelf, 300));

            report.AdvanceStep(); // the affinity screen's continue button
            Assert.True(EngineLoop.RunUntil(() => SceneManager.GetSceneByName("E2_01_Cafe").isLoaded, 600));
            Assert.True(report == null);
            Assert.Equal(2, Mgr_Progression.CurrentEpNumber);
        }
    }
}
