/*
 * Tests phone conversations, social-media overlays and titlecards using StoryRig and the UI,
 * Prefab, Linear and Managers helpers. The phone test waits for the story's first line, fills the
 * phone panel and the prefabs it spawns, then advances into the phone line. The social-media test
 * sets up localisation entries, the posts sheet and an overlay prefab, then plays a timeline
 * holding one post clip. The titlecard test adds an Ink_State track to the story's own timeline,
 * binds a card to it, and checks that the story holds until the card has gone.
 */
using System.Collections.Generic;
using Rewired;
using TMPro;
using Tests.StoryCore;
using UnityEngine;
using UnityEngine.Localization.Settings;
using UnityEngine.Playables;
using UnityEngine.Timeline;
using UnityEngine.UI;
using Xunit;
using static Tests.StoryUI.StoryUIRig;
using static Host.SplashScene;

namespace Tests.StoryUI
{
    /// <summary>Phone, social media, titlecards.</summary>
    public class FeedTests : EngineTest
    {
        /// <summary>
        /// Builds the Blank avatar prefab with an Initial text child, the text the social test
        /// reads back.
        /// </summary>
        static void BlankAvatar() => UI<TextMeshProUGUI>(Prefab("Blank", "PhoneAvatars/Blank"), "Initial");

        /// <summary>The phone panel's objects and the prefabs it spawns.</summary>
        static Scr_PhoneSystem FillPhone()
        {
            // This is the panel StoryRig built under the phone, so call this only after the story
            // scene is loaded.
            var phone = Mgr_Phone.PhoneSystem;
            phone.conversationPanel = UI<RectTransform>(phone, "Conversation").gameObject;
            // The conversation panel is the only entry in panels.
            phone.panels = new List<GameObject> { phone.conversationPanel };
            phone.FooterBar = UI<CanvasGroup>(phone, "Footer").GetComponent<RectTransform>();
            phone.SwitchButton = UI<RectTransform>(phone.FooterBar, "Switch");
            phone.CloseButton = UI<RectTransform>(phone.FooterBar, "Close");
            phone.ContactBar = UI<CanvasGroup>(phone, "ContactBar").GetComponent<RectTransform>();
            phone.contactNameText = UI<TextMeshProUGUI>(phone.ContactBar, "Name");

            // The conversation prefab holds a Scr_ContactPanel whose message container holds the
            // chat controller and its Content, where bubbles and name tags appear.
            var panel = phone.ConversationPanelPrefab = Prefab("ConversationPanel");
            var contact = panel.AddComponent<Scr_ContactPanel>();
            contact.messageContainer = UI<CanvasGroup>(panel, "Messages").transform;
            var chat = UI<Scr_PhoneMsgController>(contact.messageContainer, "Chat");
            chat.gameObject.AddComponent<AudioSource>();
            chat.msgContainer = UI<RectTransform>(chat, "Content");
            chat.myScroller = panel.AddComponent<TouchpadAndJoystickScroller>();
            chat.messageBumpCurve = Linear;

            // The name tag prefab is later found under Content as "PhoneNameTag(Clone)", the name
            // Unity gives an instantiated copy.
            var bubble = Prefab("PhoneBubbleL", "PhoneBubbleL").AddComponent<TextBubble>();
            bubble.text = UI<TextMeshProUGUI>(bubble, "Text");
            UI<TextMeshProUGUI>(Prefab("PhoneNameTag", "PhoneNameTag"), "Name");
            BlankAvatar();
            return phone;
        }

        [Fact]
        public void APhoneLineOpensThePhoneAndTheContactsLineShowsAsABubble()
        {
            // The three tags map to clips 0, 1 and 2 in StoryRig's layout.
            var r = StoryRig.Build("Reed: Morning. # X_e1_01\nPHONE START: Ann # X_e1_ph\nAnn: Hi there! # PH # X_e1_ann\n-> END", new[] { "e1_01", "e1_ph", "e1_ann" });
            Assert.True(EngineLoop.RunUntil(() => r.SubtitleText == "Morning.", 600));
            // Filled after the first line shows, so the scene exists, and before the advance that
            // opens the phone.
            var phone = FillPhone();

            // One tap moves the story off "Morning." onto the PHONE START line.
            ReInput.players.GetPlayer(0).Tap("Advance");
            Assert.True(EngineLoop.RunUntil(() => Mgr_PlayState.InPhone(), 300));
            var ann = r.Ink.phoneContact;
            // One tuple checks four things: the panel is active, the contact is named Ann from the
            // command, its object is shown, and the bar shows its name.
            Assert.Equal((true, "Ann", true, "Ann"), (Mgr_Phone.PhonePanel.activeSelf, ann.contactName, ann.gameObject.activeInHierarchy, phone.contactNameText.text));

            // The phone passage goes on by itself to the contact's first message.
            var messages = ann.messageController.msgContainer;
            // No further input is given, so the phone passage reaches the first message by itself;
            // the PH-tagged line goes to the phone, not the subtitles.
            Assert.True(EngineLoop.RunUntil(() => messages.GetComponentInChildren<PhoneBubble>() != null, 300));
            var shown = messages.GetComponentInChildren<PhoneBubble>();
            Assert.Equal(("Ann", "Hi there!", "e1_ann"), (shown.Speaker, shown.GetComponentInChildren<TextMeshProUGUI>().text, shown.xTag));
            Assert.Equal("Ann", messages.Find("PhoneNameTag(Clone)").GetComponentInChildren<TextMeshProUGUI>().text);
            Assert.NotEqual("Hi there!", r.SubtitleText);
            Assert.Empty(EngineLoop.CaughtExceptions);
        }

        [Fact]
        public void ASocialMediaClipShowsItsPostAsAnOverlayThatTimesOut()
        {
            Managers();
            // The English locale is selected first, and the MISC and SM tables then get the
            // entries the overlay is expected to show.
            LocalizationSettings.SelectedLocale = (UnityEngine.Localization.Locale)LocalizationSettings.AvailableLocales.GetLocale("en");
            LocalizationSettings.StringDatabase.GetTable("MISC").AddEntry("120", "Ann@ann_lee");
            LocalizationSettings.StringDatabase.GetTable("SM").AddEntry("120", "Cats are great");
            // The posts sheet the rig's progression manager holds, read as its Awake reads it.
            Mgr_Progression.Instance.SocialMediaSheet = new TextAsset("12\tAnn\t@ann_lee\t3\t4\t5\tCats are great");
            // Called again by hand so the replaced sheet is the one read.
            Mgr_Progression.Instance.InitialiseSocialMedia();
            // A separate Mgr_Phone holds the overlay container; this test builds no StoryRig.
            var phone = new GameObject("Mgr_Phone").AddComponent<Mgr_Phone>();
            var overlays = phone.socialMediaOverlayContainer = UI<RectTransform>(phone, "Overlays");
            var prefab = Prefab("SocialMediaOverlay", "SocialMediaOverlay");
            var post = prefab.AddComponent<SocialMediaPost>();
            // Each of the six text fields is set by name to a text child of the same name.
            foreach (var field in new[] { "DisplayName", "Handle", "Likes", "Replies", "Retweets", "TextBox" }) SetField(post, field, UI<TextMeshProUGUI>(prefab, field));
            post.AvatarContainer = UI<RectTransform>(prefab, "Avatar");
            UI<Button>(prefab, "Button");
            var overlay = prefab.AddComponent<SocialMediaOverlay>();
            overlay.Timer = UI<Image>(prefab, "Timer");
            overlay.PopInCurve = overlay.FadeOutCurve = Linear;
            BlankAvatar();

            var timeline = ScriptableObject.CreateInstance<TimelineAsset>();
            var clip = timeline.CreateTrack<SocialMediaMessageTrack>(null, "Posts").CreateClip<SocialMediaMessageClip>();
            // The clip starts 0.5 s in and names its post by LineID; after it shows, the seen-post
            // list holds "12".
            clip.start = 0.5;
            ((SocialMediaMessageClip)clip.asset).template.LineID = "post12";
            var director = new GameObject("Cutscene").AddComponent<PlayableDirector>();
            director.playableAsset = timeline;
            director.Play();

            // Within 120 frames exactly one overlay appears; within 600 more it times out and is
            // removed.
            Assert.True(EngineLoop.RunUntil(() => overlays.childCount == 1, 120));
            var shown = overlays.GetChild(0).GetComponent<SocialMediaPost>();
            // The avatar text comes from the Initial child of the Blank avatar prefab.
            Assert.Equal(("Cats are great", "Ann", "@ann_lee", "A"), (shown.TextBox.text, shown.DisplayName.text, shown.Handle.text, shown.AvatarContainer.GetComponentInChildren<TextMeshProUGUI>().text));
            Assert.Contains("12", Mgr_Progression.AlreadySeenPosts);
            Assert.True(EngineLoop.RunUntil(() => overlays.childCount == 0, 600));
            Assert.Empty(EngineLoop.CaughtExceptions);
        }

        [Fact]
        public void ATitlecardClipShowsTheCardAndTheStoryWaitsUntilItHasGone()
        {
            var r = StoryRig.Build("Reed: Morning. # X_e1_01\nTITLECARD: Episode One # X_e1_tc\nReed: Later. # X_e1_02\n-> END", new[] { "e1_01", "e1_tc", "e1_02" });
            Assert.True(EngineLoop.RunUntil(() => r.SubtitleText == "Morning.", 600));

            // The card in the scene, and the Ink_State clip over the titlecard line's time on the story's timeline.
            // The card is saved inactive in the scene, so its Awake waits for the first Appear.
            var cardObject = new GameObject("Titlecard", typeof(RectTransform));
            // The card gets its prompt, text and curves while inactive, so they are in place by
            // its first Appear.
            cardObject.SetActive(false);
            var card = cardObject.AddComponent<Titlecard>();
            card.Prompt = UI<RectTransform>(card, "Prompt").gameObject;
            card.Text = UI<TextMeshProUGUI>(card, "Text");
            card.FadeInCurve = card.FadeOutCurve = Linear;
            (card.OnScreenDuration, card.FadeOutDuration) = (1f, 0.5f);
            // This is the director StoryRig built, so the new track joins the story's own
            // timeline.
            var director = r.Clips.GetComponent<PlayableDirector>();
            var track = ((TimelineAsset)director.playableAsset).CreateTrack<Ink_StateTrack>(null, "Ink State");
            // The clip spans 1 to 2 seconds, matching clip 1, where StoryRig placed e1_tc.
            var clip = track.CreateClip<Ink_StateClip>();
            (clip.start, clip.duration) = (1, 1);
            var state = (Ink_StateClip)clip.asset;
            (state.template.xTag, state.template.speaker, state.TitlecardObj.exposedName) = ("e1_tc", "TITLECARD", "Titlecard");
            // The card is found through the exposed name "Titlecard" and the track drives the Ink
            // Master object; RebuildGraph makes the running director use the new track.
            director.SetReferenceValue("Titlecard", card.gameObject);
            director.SetGenericBinding(track, r.Ink.gameObject);
            director.RebuildGraph();

            // This advance leaves "Morning." for the titlecard line, which shows the card and sets
            // WaitingForTitlecard.
            ReInput.players.GetPlayer(0).Tap("Advance");
            Assert.True(EngineLoop.RunUntil(() => card.gameObject.activeSelf, 300));
            Assert.True(Mgr_PlayState.Instance.WaitingForTitlecard);
            EngineLoop.RunFrames(20);
            // A tap while the card is up does not advance the story: 30 frames later "Later." is
            // still not shown.
            ReInput.players.GetPlayer(0).Tap("Advance");
            EngineLoop.RunFrames(30);
            Assert.NotEqual("Later.", r.SubtitleText);

            // Once the card hides itself after its 1 s on screen and 0.5 s fade, the flag clears
            // and the story reaches "Later." with no further tap.
            Assert.True(EngineLoop.RunUntil(() => !card.gameObject.activeSelf, 300));
            Assert.False(Mgr_PlayState.Instance.WaitingForTitlecard);
            Assert.True(EngineLoop.RunUntil(() => r.SubtitleText == "Later.", 300));
            Assert.Empty(EngineLoop.CaughtExceptions);
        }
    }
}
