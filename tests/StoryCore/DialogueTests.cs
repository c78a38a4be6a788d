/*
 * Dialogue tests that build a StoryRig from a small ink script and run engine frames until the
 * expected text or state appears. They check subtitles and speakers, a timeline voice clip, chosen
 * branches and their variables, saving, affinity markers, compass choice layout, scene
 * interactions and rewinding to the last choice. PickWave is shared by several tests and plays up
 * to the first choice, picking "Wave".
 */
using Rewired;
using TMPro;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;
using UnityEngine.UI;
using Xunit;
using static Tests.StoryUI.StoryUIRig;

namespace Tests.StoryCore
{
    /// <summary>Ink dialogue, choices, variables and affinity, rewind.</summary>
    public class DialogueTests : EngineTest
    {
        /// <summary>
        /// reedPoints starts at 0, and only the Wave branch raises it, to 1, on a line also tagged
        /// affinity. Each X_ tag names the line's clip.
        /// </summary>
        public const string Story = @"
VAR reedPoints = 0
Reed: Morning, Fang. # X_e1_01
Fang: (thinking) Too early. # X_e1_02
* [Wave] -> wave
* [Ignore] -> ignore
=== wave ===
~ reedPoints = reedPoints + 1
Reed: Hi! # X_e1_wave # affinity
Fang: Hey. # X_e1_hey
-> END
=== ignore ===
Reed: Fine. # X_e1_ignore
-> END
";
        /// <summary>
        /// There are five X_ tags without their prefix, plus e1_02_ch for the choice that follows
        /// Fang's line, six entries in all.
        /// </summary>
        public static readonly string[] Clips = { "e1_01", "e1_02", "e1_02_ch", "e1_wave", "e1_hey", "e1_ignore" };

        /// <summary>Plays the story to its choice and picks "Wave" as the wheel does.</summary>
        public static void PickWave(StoryRig r)
        {
            // Waits up to 2000 frames for both bubbles, with the first one shown.
            Assert.True(EngineLoop.RunUntil(() => r.Choices.ChoicesOn && r.Choices.choices.Length == 2 && r.Choices.choices[0].activeSelf, 2000));
            EngineLoop.RunFrames(60); // the player reads the bubbles as they come in
            // The bubble is found by its label, so the pick does not depend on the order of the
            // bubbles.
            var wave = System.Array.Find(r.Choices.choices, c => c.GetComponent<Scr_ChoiceBox>().stack[0].text == "Wave");
            // Passes the box's own index, as the wheel does for that bubble.
            r.Choices.PassChoice(wave.GetComponent<Scr_ChoiceBox>().i, wave);
            // "Hi!" is the first line of the wave knot, so seeing it confirms the branch was
            // taken.
            Assert.True(EngineLoop.RunUntil(() => r.SubtitleText == "Hi!", 2000));
        }

        [Fact]
        public void LinesAndSpeakersReachTheSubtitles()
        {
            var r = StoryRig.Build(Story, Clips);
            Assert.True(EngineLoop.RunUntil(() => r.SubtitleText != "", 600));
            Assert.Equal("Morning, Fang.", r.SubtitleText);
            Assert.Equal("Reed", r.SpeakerText);
            // Fang's line carries a voice clip on the story's timeline.
            var director = r.Clips.GetComponent<PlayableDirector>();
            // A track added to the director's timeline while the test runs; its one clip spans one
            // second to two.
            var track = ((TimelineAsset)director.playableAsset).CreateTrack<Ink_StateTrack>(null, "Ink State");
            var clip = track.CreateClip<Ink_StateClip>();
            (clip.start, clip.duration) = (1, 1);
            var state = ((Ink_StateClip)clip.asset).template;
            (state.xTag, state.speaker, state.audioClip) = ("e1_02", "Fang", AudioClip.Create("vo_e1_02", 44100, 1, 44100, false));
            director.SetGenericBinding(track, r.Ink.gameObject);
            // The graph is rebuilt so that the new track and its binding take part in playback.
            director.RebuildGraph();

            EngineLoop.RunFrames(5);
            ReInput.players.GetPlayer(0).Tap("Advance");
            EngineLoop.RunFrames(2);
            // Trim is needed because the "(thinking)" prefix is removed from the shown text, while
            // the effect is checked on its own below.
            Assert.Equal("Too early.", r.SubtitleText.Trim());
            Assert.Equal("Fang", r.SpeakerText);
            Assert.Equal(Helper_Ink.SpeechEffect.thinking, r.Ink.CurrentSpeechEffect);
            // The voice clip fades in on the voice-over's own audio control.
            var voice = Mgr_Audio.Instance.VoiceOver.GetComponent<AudioCtrl>();
            // Waits up to 60 frames, since the clip fades in rather than starting at once.
            Assert.True(EngineLoop.RunUntil(() => voice.CurrentSource?.clip == state.audioClip && voice.CurrentSource.isPlaying, 60));
            Assert.Empty(EngineLoop.CaughtExceptions);
        }

        [Fact]
        public void APickedChoiceChangesTheVariableAndTheNextLineAndSaves()
        {
            var r = StoryRig.Build(Story, Clips);
            PickWave(r);
            // After Wave, reedPoints is 0 + 1 = 1.
            Assert.Equal(1, (int)r.Ink.InkStory.variablesState["reedPoints"]);
            Assert.Equal("Reed", r.SpeakerText);
            // Picking a choice must have written the save file under the data path.
            Assert.True(System.IO.File.Exists(System.IO.Path.Combine(Application.dataPath, "saves", "data.txt")));
            Assert.Equal(StoryRig.SceneName, Mgr_Saves.saveData.sceneName);
            Assert.Empty(EngineLoop.CaughtExceptions);
        }

        [Fact]
        public void AnAffinityTagAndAnObservedVariableReachTheManagers()
        {
            var r = StoryRig.Build(Story, Clips);
            // The icon starts off, so the later check shows the tag turning it on.
            Assert.False(r.Scene.AffinityIcon.activeSelf);
            // The scene's progress bar, with its affinity marker prefab.
            var bar = UI<ProgressBar>(r.Scene, "ProgressBar");
            (bar.currentImg, bar.furthestImg, bar.affinityTransform) = (UI<Image>(bar, "Current"), UI<Image>(bar, "Furthest"), UI<RectTransform>(bar, "Markers"));
            var marker = Prefab("AffinityMarker").AddComponent<AffinityMarker>();
            (marker.imgDot, marker.imgAffinityPlus, marker.imgAffinityMinus) = (UI<Image>(marker, "Dot"), UI<Image>(marker, "Plus"), UI<Image>(marker, "Minus"));
            (marker.affinityIndicatorRoot, marker.tmproName, marker.nameAppearCurve) = (UI<RectTransform>(marker, "Indicator"), UI<TextMeshProUGUI>(marker, "Name"), Linear);
            // The bar places copies of this marker, so the marker's parts must all be set first.
            bar.affintyMarkerPrefab = marker.gameObject;
            PickWave(r);
            // The flag set by the tag lights the icon as the story moves on to the next line.
            Assert.False(r.Scene.AffinityIcon.activeSelf);
            // The icon is still off while "Hi!" shows; only moving on to the next line lights it.
            r.Ink.InputTrigger();
            Assert.True(r.Scene.AffinityIcon.activeSelf);
            // Reed's rise puts a plus marker on the bar where the story went on.
            var placed = Assert.Single(bar.affinityTransform.GetComponentsInChildren<AffinityMarker>());
            // The expected name is lowercase "reed", with the plus image on and the minus image
            // off for a rise.
            Assert.Equal(("reed", true, false), (placed.tmproName.text, placed.imgAffinityPlus.gameObject.activeSelf, placed.imgAffinityMinus.gameObject.activeSelf));
            Assert.Equal(1, (int)Mgr_InkVariables.GetVariableValue("reedPoints"));
            Assert.Contains(Mgr_Progression.currentEpHistory, h => h.Speaker == "Reed" && h.Content == "Hi!");
            Assert.Empty(EngineLoop.CaughtExceptions);
        }

        [Fact]
        public void ACompassChoiceSkipsAStackWithoutACardinalAndStopsAtFourStacks()
        {
            // Inserts CHOICE COMPASS and five options in place of the Wave option; Shrug has no
            // cardinal.
            var story = Story.Replace("* [Wave] -> wave\n", "CHOICE COMPASS\n* [(cardinal:north)Wave] -> wave\n* [Shrug] -> ignore\n* [(cardinal:east)Nod] -> ignore\n* [(cardinal:west)Smile] -> wave\n* [(cardinal:south)Run] -> ignore\n");
            var r = StoryRig.Build(story, Clips);
            Assert.True(EngineLoop.RunUntil(() => r.Choices.ChoicesOn && r.Choices.choices[0].activeSelf, 2000));
            EngineLoop.RunFrames(60);
            var bubbles = System.Array.ConvertAll(r.Choices.choices, c => c.GetComponent<Scr_ChoiceBox>());
            // Only three bubbles are expected: north maps to up, east to right and west to left,
            // and neither Shrug nor Run gets a bubble.
            Assert.Equal(new[] { (Scr_ChoiceBox.ChoiceSide.up, "Wave"), (Scr_ChoiceBox.ChoiceSide.right, "Nod"), (Scr_ChoiceBox.ChoiceSide.left, "Smile") },
                System.Array.ConvertAll(bubbles, b => (b.side, b.stack[0].text.Substring(b.stack[0].text.IndexOf(')') + 1))));
            Assert.Empty(EngineLoop.CaughtExceptions);
        }

        [Fact]
        public void AnInteractionPickedAfterAWheelChoiceGoesAwayAndTheStoryGoesOn()
        {
            // Adds a second choice after "Hey.", where both options lead to the mug knot.
            var story = Story.Replace("Fang: Hey. # X_e1_hey\n", "Fang: Hey. # X_e1_hey\n* [Mug] -> mug\n* [Phone] -> mug\n=== mug ===\nFang: Coffee. # X_e1_mug\n");
            var r = StoryRig.Build(story, new[] { "e1_01", "e1_02", "e1_02_ch", "e1_wave", "e1_hey", "e1_hey_ch", "e1_mug", "e1_ignore" });
            // The scene's interaction "Desk", its two hotspots and the list that names it.
            var desk = new GameObject("Desk").AddComponent<Scr_Interaction>();
            // The desk starts inactive, so the wait below sees the story switching it on.
            desk.gameObject.SetActive(false);
            for (int i = 0; i < 2; i++)
            {
                desk.objects.Add(new GameObject("Spot" + i).AddComponent<Scr_InteractionObj>());
                // Each hotspot carries the index of the choice it picks.
                desk.objects[i].choiceInt = i;
                desk.objects[i].transform.SetParent(desk.transform);
            }
            // The interaction list is what names "Desk" for the scene.
            new GameObject("Interactions").AddComponent<Scr_InteractionList>().interactions.Add(desk);
            PickWave(r);
            // The scene's timeline makes the next choice point the desk interaction.
            r.Ink.RegisterInteraction("Desk");
            r.Ink.InputTrigger();
            Assert.True(EngineLoop.RunUntil(() => desk.gameObject.activeSelf, 2000));

            desk.objects[0].Select(); // as the hotspot's pointer release does
            // No frame runs before these checks, so the desk and its hotspots are switched off by
            // Select itself.
            Assert.False(desk.gameObject.activeSelf);
            Assert.DoesNotContain(desk.objects, o => o.gameObject.activeSelf);
            Assert.True(EngineLoop.RunUntil(() => r.SubtitleText == "Coffee.", 2000));
            Assert.Empty(EngineLoop.CaughtExceptions);
        }

        [Fact]
        public void RewindReturnsToTheLineBeforeTheLastChoice()
        {
            var r = StoryRig.Build(Story, Clips);
            PickWave(r);
            new GameObject("TimeTravelButtons").AddComponent<Helper_TimeTravel>().JumpToLastChoice();
            EngineLoop.RunFrames(2);
            // The rewind lands back on Fang's line before the choice, with reedPoints restored to
            // 0.
            Assert.Equal("Too early.", r.SubtitleText.Trim());
            Assert.Equal(0, (int)r.Ink.InkStory.variablesState["reedPoints"]);
            Assert.Empty(EngineLoop.CaughtExceptions);
        }
    }
}
