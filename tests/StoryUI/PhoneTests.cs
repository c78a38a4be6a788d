using System.Collections.Generic;
using Rewired;
using TMPro;
using Tests.StoryCore;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests.StoryUI
{
    public class PhoneTests : EngineTest
    {
        const string Story = @"
Reed: Morning. # X_e1_01
PHONE START: Ann # X_e1_ph
Ann: Hi there! # PH # X_e1_ann
-> END
";

        static RectTransform Node(GameObject parent, string name) => StoryUIRig.Child<RectTransform>(parent, name);

        /// <summary>The phone panel's objects and the prefabs it spawns, as the scene and the Resources folder hold them.</summary>
        static Scr_PhoneSystem FillPhone()
        {
            var phone = Mgr_Phone.PhoneSystem;
            phone.conversationPanel = Node(phone.gameObject, "Conversation").gameObject;
            phone.panels = new List<GameObject> { phone.conversationPanel };
            phone.FooterBar = Node(phone.gameObject, "Footer");
            phone.FooterBar.gameObject.AddComponent<CanvasGroup>();
            phone.SwitchButton = Node(phone.FooterBar.gameObject, "Switch");
            phone.CloseButton = Node(phone.FooterBar.gameObject, "Close");
            phone.ContactBar = Node(phone.gameObject, "ContactBar");
            phone.ContactBar.gameObject.AddComponent<CanvasGroup>();
            phone.contactNameText = StoryUIRig.Child<TextMeshProUGUI>(phone.ContactBar.gameObject, "Name");

            var prefabs = new GameObject("Prefabs");
            prefabs.SetActive(false);
            var panel = Node(prefabs, "ConversationPanel").gameObject;
            var contact = panel.AddComponent<Scr_ContactPanel>();
            var scroller = panel.AddComponent<TouchpadAndJoystickScroller>();
            contact.messageContainer = Node(panel, "Messages");
            contact.messageContainer.gameObject.AddComponent<CanvasGroup>();
            var chat = StoryUIRig.Child<Scr_PhoneMsgController>(contact.messageContainer.gameObject, "Chat");
            chat.gameObject.AddComponent<AudioSource>();
            chat.msgContainer = Node(chat.gameObject, "Content");
            chat.myScroller = scroller;
            chat.messageBumpCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
            phone.ConversationPanelPrefab = panel;

            var bubble = Node(prefabs, "PhoneBubbleL").gameObject.AddComponent<TextBubble>();
            bubble.text = StoryUIRig.Child<TextMeshProUGUI>(bubble.gameObject, "Text");
            EngineLoop.ResourceObjects["PhoneBubbleL"] = bubble.gameObject;
            StoryUIRig.Child<TextMeshProUGUI>(Node(prefabs, "PhoneNameTag").gameObject, "Name");
            EngineLoop.ResourceObjects["PhoneNameTag"] = prefabs.transform.Find("PhoneNameTag").gameObject;
            StoryUIRig.Child<TextMeshProUGUI>(Node(prefabs, "Blank").gameObject, "Initial");
            EngineLoop.ResourceObjects["PhoneAvatars/Blank"] = prefabs.transform.Find("Blank").gameObject;
            return phone;
        }

        [Fact]
        public void APhoneLineOpensThePhoneAndTheContactsLineShowsAsABubble()
        {
            var r = StoryRig.Build(Story, new[] { "e1_01", "e1_ph", "e1_ann" });
            Assert.True(EngineLoop.RunUntil(() => r.SubtitleText == "Morning.", 600));
            var phone = FillPhone();
            var player = ReInput.players.GetPlayer(0);

            player.Tap("Advance");
            Assert.True(EngineLoop.RunUntil(() => Mgr_PlayState.InPhone(), 300));
            Assert.True(Mgr_Phone.PhonePanel.activeSelf);
            var ann = r.Ink.phoneContact;
            Assert.Equal("Ann", ann.contactName);
            Assert.True(ann.gameObject.activeInHierarchy);
            Assert.Equal("Ann", phone.contactNameText.text);

            // The phone passage goes on by itself to the contact's first message.
            Assert.True(EngineLoop.RunUntil(() => ann.messageController.msgContainer.GetComponentInChildren<PhoneBubble>() != null, 300));
            var shown = ann.messageController.msgContainer.GetComponentInChildren<PhoneBubble>();
            Assert.Equal("Ann", shown.Speaker);
            Assert.Equal("Hi there!", shown.GetComponentInChildren<TextMeshProUGUI>().text);
            Assert.Equal("e1_ann", shown.xTag);
            Assert.Equal("Ann", ann.messageController.msgContainer.Find("PhoneNameTag(Clone)").GetComponentInChildren<TextMeshProUGUI>().text);
            Assert.NotEqual("Hi there!", r.SubtitleText);
            Assert.Empty(EngineLoop.CaughtExceptions);
        }
    }
}
