using TMPro;
using UnityEngine;
using UnityEngine.Localization.Settings;
using UnityEngine.Playables;
using UnityEngine.Timeline;
using UnityEngine.UI;
using Xunit;

namespace Tests.StoryUI
{
    public class SocialMediaTests : EngineTest
    {
        static GameObject OverlayPrefab()
        {
            var go = new GameObject("SocialMediaOverlay", typeof(RectTransform));
            var post = go.AddComponent<SocialMediaPost>();
            post.DisplayName = StoryUIRig.Child<TextMeshProUGUI>(go, "DisplayName");
            post.Handle = StoryUIRig.Child<TextMeshProUGUI>(go, "Handle");
            post.Likes = StoryUIRig.Child<TextMeshProUGUI>(go, "Likes");
            post.Replies = StoryUIRig.Child<TextMeshProUGUI>(go, "Replies");
            post.Retweets = StoryUIRig.Child<TextMeshProUGUI>(go, "Retweets");
            post.TextBox = StoryUIRig.Child<TextMeshProUGUI>(go, "Text");
            post.AvatarContainer = StoryUIRig.Child<RectTransform>(go, "Avatar");
            StoryUIRig.Child<Button>(go, "Button");
            var overlay = go.AddComponent<SocialMediaOverlay>();
            overlay.Timer = StoryUIRig.Child<Image>(go, "Timer");
            overlay.PopInCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
            overlay.FadeOutCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
            return go;
        }

        [Fact]
        public void ASocialMediaClipShowsItsPostAsAnOverlayThatTimesOut()
        {
            StoryUIRig.Managers();
            LocalizationSettings.StringDatabase.GetTable("MISC").AddEntry("120", "Ann@ann_lee");
            LocalizationSettings.StringDatabase.GetTable("SM").AddEntry("120", "Cats are great");
            var progression = Object.FindObjectOfType<Mgr_Progression>();
            progression.SocialMediaSheet = new TextAsset("12\tAnn\t@ann_lee\t3\t4\t5\tCats are great");
            progression.Awake();
            var phone = new GameObject("Mgr_Phone").AddComponent<Mgr_Phone>();
            phone.socialMediaOverlayContainer = StoryUIRig.Child<RectTransform>(phone.gameObject, "Overlays");
            EngineLoop.ResourceObjects["SocialMediaOverlay"] = OverlayPrefab();
            var blank = new GameObject("Blank", typeof(RectTransform));
            StoryUIRig.Child<TextMeshProUGUI>(blank, "Initial");
            EngineLoop.ResourceObjects["PhoneAvatars/Blank"] = blank;

            var timeline = ScriptableObject.CreateInstance<TimelineAsset>();
            var clip = timeline.CreateTrack<SocialMediaMessageTrack>(null, "Posts").CreateClip<SocialMediaMessageClip>();
            clip.start = 0.5;
            clip.duration = 1;
            ((SocialMediaMessageClip)clip.asset).template.LineID = "post12";
            var director = new GameObject("Cutscene").AddComponent<PlayableDirector>();
            director.playableAsset = timeline;
            director.Play();

            Assert.True(EngineLoop.RunUntil(() => phone.socialMediaOverlayContainer.childCount == 1, 120));
            var shown = phone.socialMediaOverlayContainer.GetChild(0).GetComponent<SocialMediaPost>();
            Assert.Equal("Cats are great", shown.TextBox.text);
            Assert.Equal("Ann", shown.DisplayName.text);
            Assert.Equal("@ann_lee", shown.Handle.text);
            Assert.Equal("A", shown.AvatarContainer.GetComponentInChildren<TextMeshProUGUI>().text);
            Assert.Contains("12", Mgr_Progression.AlreadySeenPosts);

            Assert.True(EngineLoop.RunUntil(() => phone.socialMediaOverlayContainer.childCount == 0, 600));
        }
    }
}
