using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Tests.StoryUI
{
    public class CreditsTests : EngineTest
    {
        [Fact]
        public void CreditsScrollAfterTheirDelayAndEndOnTheTitle()
        {
            var player = StoryUIRig.Managers();
            var go = new GameObject("Credits", typeof(RectTransform));
            go.SetActive(false);
            var credits = go.AddComponent<CreditsTMP>();
            credits.textObj = StoryUIRig.Child<TextMeshProUGUI>(go, "Text");
            credits.creditsData = new CreditsTMP.Credits { creditsGroups = new List<CreditsTMP.CreditsGroup> {
                new CreditsTMP.CreditsGroup { title = "Writing", type = CreditsTMP.CreditsGroup.GroupType.OneColumn,
                    content = new List<CreditsTMP.CreditsContent> { new CreditsTMP.CreditsContent { name = "Ann Lee", roles = new List<string> { "Lead writer" } } } } } };
            credits.delayTime = 0.5f;
            credits.scrollSpeed = 1000f;
            credits.scrollSpeedMultiplier = 1f;
            go.SetActive(true);
            ((RectTransform)go.transform).sizeDelta = new Vector2(0f, 1000f);
            var screen = new GameObject("CreditsScreen").AddComponent<CreditsScreen>();
            screen.creditsObj = credits;
            screen.logo = new GameObject("Logo", typeof(RectTransform)).AddComponent<Image>();

            credits.GenerateText();
            Assert.Contains("Ann Lee", credits.textObj.text);
            Assert.DoesNotContain("\u00e2", credits.textObj.text);

            EngineLoop.RunFrames(20);
            Assert.False(credits.activated);
            EngineLoop.RunFrames(20);
            Assert.True(credits.activated);

            player.SetAxis("UIVertical", 1f);
            Assert.True(EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == "Title", 600));
            Assert.True(credits.currentPosition >= 4000f);
        }
    }
}
