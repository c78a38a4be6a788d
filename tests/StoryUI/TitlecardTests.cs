using Rewired;
using TMPro;
using Tests.StoryCore;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;
using Xunit;

namespace Tests.StoryUI
{
    public class TitlecardTests : EngineTest
    {
        const string Story = @"
Reed: Morning. # X_e1_01
TITLECARD: Episode One # X_e1_tc
Reed: Later. # X_e1_02
-> END
";

        [Fact]
        public void ATitlecardClipShowsTheCardAndTheStoryWaitsUntilItHasGone()
        {
            var r = StoryRig.Build(Story, new[] { "e1_01", "e1_tc", "e1_02" });
            Assert.True(EngineLoop.RunUntil(() => r.SubtitleText == "Morning.", 600));

            // The card in the scene, and the Ink_State clip over the titlecard line's time on the story's timeline.
            var card = new GameObject("Titlecard", typeof(RectTransform)).AddComponent<Titlecard>();
            card.Prompt = StoryUIRig.Child<RectTransform>(card.gameObject, "Prompt").gameObject;
            card.Text = StoryUIRig.Child<TextMeshProUGUI>(card.gameObject, "Text");
            card.FadeInCurve = card.FadeOutCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
            card.OnScreenDuration = 1f;
            card.FadeOutDuration = 0.5f;
            var director = r.Clips.GetComponent<PlayableDirector>();
            var track = ((TimelineAsset)director.playableAsset).CreateTrack<Ink_StateTrack>(null, "Ink State");
            var clip = track.CreateClip<Ink_StateClip>();
            clip.start = 1;
            clip.duration = 1;
            var state = (Ink_StateClip)clip.asset;
            state.template.xTag = "e1_tc";
            state.template.speaker = "TITLECARD";
            state.TitlecardObj.exposedName = "Titlecard";
            director.SetReferenceValue("Titlecard", card.gameObject);
            director.SetGenericBinding(track, r.Ink.gameObject);
            director.RebuildGraph();

            ReInput.players.GetPlayer(0).Tap("Advance");
            Assert.True(EngineLoop.RunUntil(() => card.gameObject.activeSelf, 300));
            Assert.True(Mgr_PlayState.Instance.WaitingForTitlecard);

            EngineLoop.RunFrames(20);
            ReInput.players.GetPlayer(0).Tap("Advance");
            EngineLoop.RunFrames(30);
            Assert.NotEqual("Later.", r.SubtitleText);

            Assert.True(EngineLoop.RunUntil(() => !card.gameObject.activeSelf, 300));
            Assert.False(Mgr_PlayState.Instance.WaitingForTitlecard);
            Assert.True(EngineLoop.RunUntil(() => r.SubtitleText == "Later.", 300));
            Assert.Empty(EngineLoop.CaughtExceptions);
        }
    }
}
