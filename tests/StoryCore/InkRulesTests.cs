/*
 * Checks Helper_Ink's static parsing of tags, speakers, speech effects and command lines, and
 * InkClipList lookup, mostly on one-line stories. The last test runs a whole story through
 * StoryRig to see hidden command lines skipped. Each Theory row gives an input and the value
 * expected.
 */
using Ink.Runtime;
using UnityEngine;
using Xunit;

namespace Tests.StoryCore
{
    /// <summary>The rules the Ink dialogue rests on: tags, speakers, speech effects, command lines.</summary>
    public class InkRulesTests : EngineTest
    {
        /// <summary>
        /// Continue reads the first line, so the helpers see that line's text and tags.
        /// </summary>
        static Story At(string line)
        {
            var story = new Story(line);
            story.Continue();
            return story;
        }

        /// <summary>
        /// The last row shows that XPH does not count as a phone tag, so that line stays Regular.
        /// </summary>
        [Theory]
        [InlineData("Hi # X_a # PH_ann", Mgr_PlayState.DialogueTypes.Phone)]
        [InlineData("Hi # SM_feed", Mgr_PlayState.DialogueTypes.SocialMedia)]
        [InlineData("Hi # X_a # XPH", Mgr_PlayState.DialogueTypes.Regular)]
        public void TheDialogueTypeComesFromTheFirstPhoneOrSocialTag(string line, Mgr_PlayState.DialogueTypes type)
        {
            Assert.Equal(type, Helper_Ink.GetDialogueTypeFromTags(At(line)));
        }

        [Fact]
        public void IdentifyingTagsAreTheXTagsWithoutTheirPrefix()
        {
            var story = At("Hi # X_e1_01 # mood # X_e1_02");
            Assert.Equal("e1_01", Helper_Ink.GetFirstIdentifyingTag(story));
            Assert.Equal("e1_02", Helper_Ink.GetLastIdentifyingTag(story));
            // A line with no X_ tag gives null, not an empty string.
            Assert.Null(Helper_Ink.GetFirstIdentifyingTag(At("Hi # mood")));
        }

        [Theory]
        [InlineData("Reed: (yelling) Stop!", "Reed", Helper_Ink.SpeechEffect.yelling, " Stop!")]
        [InlineData("Reed: Stop!", "Reed", Helper_Ink.SpeechEffect.none, "Stop!")]
        public void SpeakerAndSpeechEffectAreTakenOffTheLine(string line, string speaker, Helper_Ink.SpeechEffect effect, string rest)
        {
            Assert.Equal(speaker, Helper_Ink.GetSpeaker(line));
            // The speaker is removed and the rest trimmed before the effect is read, so the effect
            // is at the start. RemoveSpeechType keeps the space after the bracket, which gives "
            // Stop!" in the first row.
            string text = Helper_Ink.RemoveSpeaker(line, speaker).Trim();
            Assert.Equal(effect, Helper_Ink.GetSpeechEffect(text));
            Assert.Equal(rest, Helper_Ink.RemoveSpeechType(text, effect));
        }

        [Theory]
        [InlineData("TITLECARD: Episode 1", true)]
        [InlineData("PHONE START: Ann", true)]
        [InlineData("PHONE rings", false)]
        [InlineData("MINIGAME START: E101_MG", true)]
        [InlineData("NEXT: E1_02", true)]
        [InlineData("L&L", true)]
        [InlineData("EMPTY LINE", false)]
        [InlineData("Reed: Hello", false)]
        public void CommandLinesAreRecognised(string line, bool special)
        {
            // The rows show that "PHONE rings" and "EMPTY LINE" are not commands, while a bare
            // "L&L" is.
            Assert.Equal(special, Helper_Ink.ContainsSpecialCall(line, false));
        }

        [Fact]
        public void AClipIsFoundOnlyByAKnownNonBlankTag()
        {
            var clips = new GameObject("Director").AddComponent<InkClipList>();
            clips.tags.Add("e1_01");
            clips.inkClips.Add(new InkClipData { xTag = "e1_01" });
            Assert.Same(clips.inkClips[0], clips.FindClip("e1_01"));
            // Null, empty and unlisted tags each return null rather than a clip.
            Assert.Null(clips.FindClip(null));
            Assert.Null(clips.FindClip(""));
            Assert.Null(clips.FindClip("e1_99"));
        }

        [Fact]
        public void EmptyAndNextLinesAreNotShownAndTheStoryMovesOn()
        {
            // StoryRig lays the tags a to d over clips 0 to 3, one second each.
            var r = StoryRig.Build("Reed: One. # X_a\nEMPTY LINE # X_b\nNEXT: E1_02 # X_c\nReed: Two. # X_d\n-> END", new[] { "a", "b", "c", "d" });
            Assert.True(EngineLoop.RunUntil(() => r.SubtitleText == "One.", 600));
            // One advance from "One." passes the EMPTY LINE and NEXT lines without showing them
            // and lands on "Two."; the NEXT target is kept for the level flow.
            r.Ink.InputTrigger();
            Assert.True(EngineLoop.RunUntil(() => r.SubtitleText == "Two.", 600));
            Assert.Equal("E1_02", Mgr_LevelFlow.Instance.nextSceneFromInk);
            Assert.Empty(EngineLoop.CaughtExceptions);
        }
    }
}
