/*
 * Tests of the rules behind phone chat bubbles, social feed posts and the collectables. Each test
 * builds only the objects the code under test reaches, using the StoryUIRig helpers: Managers sets
 * up the persistent rig, UI adds RectTransform children, and Prefab keeps templates under an
 * inactive holder and registers them under a Resources path. Each test then calls one entry point
 * and checks what it produced.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using Xunit;
using static Tests.StoryUI.StoryUIRig;
using static Host.SplashScene;

namespace Tests.StoryUI
{
    /// <summary>The rules the phone, the social feed and the collectables rest on.</summary>
    public class RulesTests : EngineTest
    {
        /// <summary>
        /// Each row gives a speaker and a text, the bubble prefab expected to be cloned, the
        /// Speaker that bubble should carry, and whether a name tag appears. In the read receipt
        /// row the text, not the speaker Ann, picks the bubble.
        /// </summary>
        [Theory]
        [InlineData("Ann", "Hi there!", "PhoneBubbleL", "Ann", true)]
        [InlineData("FANG", "On my way", "PhoneBubbleR", "FANG", false)]
        [InlineData("Warning", "Low battery", "warningBubble", "warning", false)]
        [InlineData("Ann", " Read ", "readreceiptBubble", "readreceipt", false)]
        [InlineData("Prompt", "Reply?", "promptBubble", "prompt", false)]
        public void APhoneLineGoesToTheBubbleItsSpeakerAndTextCallFor(string speaker, string content, string prefab, string bubbleSpeaker, bool nameTag)
        {
            Managers();
            // Every bubble prefab gets a PhoneBubble and a Text child and is registered in
            // Resources under its own name, so whichever one the controller loads is present.
            foreach (var name in new[] { "PhoneBubbleL", "PhoneBubbleR", "warningBubble", "readreceiptBubble", "promptBubble" })
                UI<TextMeshProUGUI>(Prefab(name, name).AddComponent<PhoneBubble>(), "Text");
            UI<TextMeshProUGUI>(Prefab("PhoneNameTag", "PhoneNameTag"), "Name");
            UI<TextMeshProUGUI>(Prefab("Blank", "PhoneAvatars/Blank"), "Initial");
            var chat = UI<Scr_PhoneMsgController>((GameObject)null, "Chat");
            chat.gameObject.AddComponent<AudioSource>();
            chat.msgContainer = UI<RectTransform>(chat, "Content");

            chat.NewPhoneMessage(speaker, content, true, "e1_07");
            // Unity names clones after their prefab with (Clone) appended, so this finds the
            // expected bubble among the container's direct children.
            var bubble = chat.msgContainer.Find(prefab + "(Clone)").GetComponent<PhoneBubble>();
            Assert.Equal(bubbleSpeaker, bubble.Speaker);
            Assert.Equal("e1_07", bubble.xTag);
            Assert.Equal(nameTag, chat.msgContainer.Find("PhoneNameTag(Clone)") != null);
            // Adding a message is expected to give the container a height above zero.
            Assert.True(chat.msgContainer.sizeDelta.y > 0f);
        }

        [Theory]
        [InlineData("12\tAnn\t@ann\t3\t4\t1500\tCats!", "12", 3, 4, 1500, "Cats!")]
        [InlineData("\tBo\t@bo\t1\t2\t3\tMe too", "12", 1, 2, 3, "Me too")]
        [InlineData("13\tCy\t@cy\t5\tnope\t6\tHm", "13", 5, 0, 6, "Hm")]
        [InlineData("a broken line", "error", -1, -1, -1, "error")]
        public void APostsSheetLineGivesItsPost(string line, string id, int replies, int retweets, int likes, string message)
        {
            // A line with ID 12 is parsed first, so the row with an empty ID has a known earlier
            // ID to inherit, whatever order the rows run in.
            SocialMediaPost.Data.ParseString("12\tx\tx\t0\t0\t0\tx");
            var post = SocialMediaPost.Data.ParseString(line);
            Assert.Equal((id, message), (post.ID, post.Message));
            // A negative likes value marks the broken line, whose likes are not fixed, so only the
            // range 1 to 98 is checked.
            if (likes >= 0) Assert.Equal((replies, retweets, likes), (post.Replies, post.Retweets, post.Likes));
            else Assert.InRange(post.Likes, 1, 98);
        }

        [Fact]
        public void RandomStatsStayUnderTheLikesAndThousandsShowShort()
        {
            var post = SocialMediaPost.Data.ParseString("14\tDi\t@di\t?\t\t\tWow");
            Assert.InRange(post.Replies, 0, post.Likes - 1);
            Assert.InRange(post.Retweets, 0, post.Likes - 1);
            var shown = new GameObject("Post").AddComponent<SocialMediaPost>();
            foreach (var field in new[] { "Likes", "Replies", "Retweets" }) SetField(shown, field, UI<TextMeshProUGUI>(shown, field));
            // 999 shows as is, while 1000 becomes 1k and 25999 becomes 25k, so thousands are cut
            // off rather than rounded.
            shown.PassStats(999, 1000, 25999);
            Assert.Equal(("999", "1k", "25k"), (shown.Replies.text, shown.Retweets.text, shown.Likes.text));
        }

        /// <summary>
        /// The flashback sits at 4 points. A rise from 2 to 5, or from 3 to exactly 4, crosses it;
        /// a rise starting at 4 does not, and neither does a fall from 5 to 1.
        /// </summary>
        [Theory]
        [InlineData(2, 5, true)]
        [InlineData(3, 4, true)]
        [InlineData(4, 6, false)]
        [InlineData(5, 1, false)]
        public void AnAffinityRiseCollectsTheFlashbacksItCrossesOnce(int oldAffinity, int newAffinity, bool collected)
        {
            Managers();
            var scene = new GameObject("SceneMaster").AddComponent<SceneMaster>();
            scene.FlashbackIcon = new GameObject("FlashbackIcon");
            scene.FlashbackIcon.SetActive(false);
            var flashback = ScriptableObject.CreateInstance<SO_Flashback>();
            flashback.Character = "reed";
            flashback.AffinityPoints = 4;
            Mgr_Collectables.Instance.AllCollectableFlashbacks = new List<SO_Flashback> { flashback };
            // The directory is built after the list is assigned. The collected key is expected as
            // the character name plus the points, reed4.
            Mgr_Collectables.Instance.CreateFlashbackDirectory();

            Mgr_Collectables.Instance.CheckForFlashback("reed", newAffinity, oldAffinity);
            // The repeated call checks that crossing again adds no second entry.
            Mgr_Collectables.Instance.CheckForFlashback("reed", newAffinity, oldAffinity);
            Assert.Equal(collected ? new[] { "reed4" } : new string[0], Mgr_Collectables.Instance.CollectedFlashbacks);
            Assert.Equal(collected ? new[] { "reed4" } : new string[0], Mgr_Collectables.Instance.UnviewedFlashbacks);
            Assert.Equal(collected, scene.FlashbackIcon.activeSelf);
        }

        [Fact]
        public void APhotoTagCollectsThePhotoOnce()
        {
            Managers();
            var scene = new GameObject("SceneMaster").AddComponent<SceneMaster>();
            scene.PhotoIcon = new GameObject("PhotoIcon");
            scene.PhotoIcon.SetActive(false);
            // Both spellings name the same photo: the prefix is dropped whatever its case, and the
            // second call adds nothing.
            Mgr_Collectables.CollectPhoto("Photo12");
            Mgr_Collectables.CollectPhoto("photo12");
            Assert.Equal(new[] { "12" }, Mgr_Collectables.Instance.CollectedPhotos);
            Assert.Equal(new[] { "12" }, Mgr_Collectables.Instance.UnviewedPhotos);
            Assert.True(scene.PhotoIcon.activeSelf);
        }
    }
}
