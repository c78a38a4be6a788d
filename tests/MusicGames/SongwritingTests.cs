/*
 * One ink story is shared by the tests and formatted with the minigame scene's name; Enter plays
 * it into that minigame, and each test builds its minigame through Register's setup. Manager
 * builds a LyricsManager either with its own idle performance and clock or sharing a given
 * performance's. Off makes inactive holders for parts that must not start. Results are read back
 * from the story's variablesState and from the subtitle the story shows after the minigame.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;
using Xunit;
using Tests.StoryCore;
using static Tests.MusicGames.MinigameScene;

namespace Tests.MusicGames
{
    // The newer song games: E307's lyric writing saves the picked verse to the
    // story's prefixed lyric variables and finishes; E815 performs the verse written earlier and
    // finishes when the song has played out.
    public class SongwritingTests : EngineTest
    {
        /// <summary>
        /// Passed through string.Format, so {0} takes the scene name and any other brace in the ink
        /// would break formatting; the tags match the clip tags Enter passes.
        /// </summary>
        const string Story = @"
VAR lyricdata_0 = -1
VAR lyricdata_1 = 1
VAR e3_lyricdata_0 = -1
VAR e3_lyricdata_1 = -1
VAR e8_lyricdata_0 = 2
VAR e8_lyricdata_1 = 0
Reed: Ready? # X_e3_01
MINIGAME START:{0} # X_e3_mg
Reed: That's our song. # X_e3_02
-> END
";

        /// <summary>
        /// A silent 0.1 s mono clip per lyric.
        /// </summary>
        static Lyric Line(string text) => new Lyric { text = text, AudioClip = AudioClip.Create(text, 4410, 1, 44100, false) };

        // The scene's LyricsManager (with its idle performance and clock) on an object of its own,
        // under the minigame's root when given one (it then starts after the minigame's control).
        static LyricsManager Manager(Performance performance = null, Transform parent = null)
        {
            // Inactive until every field is set; activation then starts the manager, as part of
            // the minigame when parented under it.
            var go = new GameObject("LyricsManager");
            go.SetActive(false);
            // A null parent leaves the object at the scene root.
            go.transform.SetParent(parent);
            var manager = go.AddComponent<LyricsManager>();
            manager.LyricsData = new LyricsData { LyricsGroups = new[] {
                new LyricsGroup { Lyrics = new[] { Line("I woke up late"), Line("The sky was grey"), Line("My phone went dead") } },
                new LyricsGroup { Lyrics = new[] { Line("and ran for the bus"), Line("so I stayed in bed") }, AudioStartTime = 2 } } };
            manager.SelectedLyricsIndices = new int[2];
            manager.LyricsAudioPlayer = go.AddComponent<LyricsAudioPlayer>();
            manager.Performance = performance ?? Part<Performance>(Off(go, "Idle"), "Performance");
            // Given a performance, the manager shares its AudioClock; otherwise it gets a clock of
            // its own.
            manager.AudioClock = performance?.AudioClock ?? go.AddComponent<AudioClock>();
            go.SetActive(true);
            return manager;
        }

        static GameObject Off(GameObject parent, string name)
        {
            var go = Part<Transform>(parent, name).gameObject;
            go.SetActive(false);
            return go;
        }

        /// <summary>
        /// Fills the story with the scene name and plays it from its first line into the minigame.
        /// </summary>
        internal static StoryRig Enter(string minigame) => PlayIntoMinigame(string.Format(Story, minigame), new[] { "e3_01", "e3_mg", "e3_02" });

        static void RegisterSongwriting() =>
            Register<E307Songwriting>("E3_MG_Songwriting", e =>
            {
                // The e3_ prefix sends results to e3_lyricdata_0 and e3_lyricdata_1, both -1 in
                // the story.
                e._inkVariablePrefix = "e3_";
                var root = new GameObject("LyricsWriting", typeof(Canvas));
                root.SetActive(false);
                var multi = Part<RectTransform>(root, "Roulettes").gameObject;
                // No label texts are given; the test reads a label created at runtime after
                // picking.
                Roulette(multi, "Line0");
                Roulette(multi, "Line1");
                var writing = e.LyricsWriting = root.AddComponent<LyricsWriting>();
                writing.LyricsManager = Manager(parent: e.transform);
                writing.LyricMultiRoulette = multi.AddComponent<UiMultiRoulette>();
                writing.lyricSource = root.AddComponent<AudioSource>();
                writing.ConfirmButton = Part<Button>(root, "Confirm").gameObject.AddComponent<UiMultiRouletteButton>();
            });

        [Fact]
        public void PickedVerseGoesToThePrefixedInkVariablesAndTheStoryGoesOn()
        {
            RegisterSongwriting();
            Random.InitState(1); // a shuffle that moves the lyric at the picked position
            var r = Enter("E3_MG_Songwriting");
            var e307 = (E307Songwriting)Scr_MinigameControl.Instance;
            EngineLoop.RunFrames(5);
            Assert.True(e307.LyricsWriting.gameObject.activeSelf);

            // Two steps down to position 2, then Submit.
            Pick(2);
            // Read before confirming: the label's text, not its position, identifies the pick.
            string picked = e307.LyricsWriting.LyricMultiRoulette.ConnectedRoulettes[0].Labels[2].GetComponent<TextMeshProUGUI>().text;
            e307.LyricsWriting.HandleLyricsConfirmed();

            Assert.True(EngineLoop.RunUntil(() => r.SubtitleText == "That's our song.", 600));
            var groups = e307.LyricsWriting.LyricsManager.LyricsData.LyricsGroups;
            // The stored index is looked up in group 0 of LyricsData, so it must be the data index
            // of the picked text, not its roulette position.
            Assert.Equal(picked, groups[0].Lyrics[(int)r.Ink.InkStory.variablesState["e3_lyricdata_0"]].Text);
            Assert.Equal(1, (int)r.Ink.InkStory.variablesState["e3_lyricdata_1"]);
            EngineLoop.RunFrames(5);
            // Five frames after the story resumes, the minigame's scene must be gone.
            Assert.False(SceneManager.GetSceneByName("E3_MG_Songwriting").isLoaded);
            Assert.Empty(EngineLoop.CaughtExceptions);
        }

        [Fact]
        public void AVerseConfirmedBeforeAnyLyricIsHeardStillFinishesTheWriting()
        {
            RegisterSongwriting();
            var r = Enter("E3_MG_Songwriting");
            var e307 = (E307Songwriting)Scr_MinigameControl.Instance;
            EngineLoop.RunFrames(5);

            // Confirmed five frames after entry, with no roulette step or lyric playback first.
            e307.LyricsWriting.HandleLyricsConfirmed();

            Assert.True(EngineLoop.RunUntil(() => r.SubtitleText == "That's our song.", 600));
            Assert.Empty(EngineLoop.CaughtExceptions);
        }

        [Fact]
        public void PerformanceSingsTheWrittenVerseAndItsEndFinishes()
        {
            Register<E815Music>("E8_MG_Music", e =>
            {
                e._inkVariablePrefix = "e8_";
                var rig = new GameObject("Performance");
                rig.SetActive(false);
                var offscreen = Off(rig, "Offscreen");
                var performance = e.Performance = rig.AddComponent<Performance>();
                // A four-second silent track at 120 bpm: 44100 × 4 samples at 44100 Hz.
                performance.Track = new Track { bpm = 120, clip = AudioClip.Create("song", 44100 * 4, 2, 44100, false) };
                performance.AudioClock = rig.AddComponent<AudioClock>();
                performance.Metronome = rig.AddComponent<Metronome>();
                performance.SlamCatchers = new SlamCatcher[0];
                performance.MusicVideo = Part<MusicVideo>(offscreen, "MusicVideo");
                performance.MusicVideo.AudioClock = performance.AudioClock;
                performance.ConstellationDrawer = Part<ConstellationDrawer>(offscreen, "Constellation");
                performance.BeatCatcher = Catcher(offscreen);
                // The recorder, renderer and logger sit under the inactive holder, so their
                // components never start.
                performance.BeatmapRecorder = Part<BeatmapRecorder>(offscreen, "Recorder");
                performance.BeatmapRendererSelectable = Part<BeatmapRendererSelectable>(offscreen, "Renderer");
                performance.AudioLogger = Part<AudioLogger>(offscreen, "Logger");
                performance.AudioLogger.log = performance.AudioLogger.gameObject.AddComponent<TextMeshProUGUI>();
                // This manager shares the performance and its clock instead of building an idle
                // one.
                e.LyricsManager = Manager(performance);
                rig.SetActive(true);
            });
            var r = Enter("E8_MG_Music");
            var manager = ((E815Music)Scr_MinigameControl.Instance).LyricsManager;
            var sources = manager.LyricsAudioPlayer._sources;
            var groups = manager.LyricsData.LyricsGroups;
            // The e8_ values, 2 and 0, choose lyric 2 of group 0 and lyric 0 of group 1 for the
            // two players.
            Assert.Equal(new[] { groups[0].Lyrics[2].AudioClip, groups[1].Lyrics[0].AudioClip }, System.Array.ConvertAll(sources, s => s.clip));
            // Unprefixed lyricdata_0 is -1 in the story, so reading 2 shows that entering set it
            // from the e8_ choice.
            Assert.Equal(2, (int)r.Ink.InkStory.variablesState["lyricdata_0"]);

            // 300 frames in, the scene must still be loaded; up to 180 more frames are allowed for
            // the story to resume.
            EngineLoop.RunFrames(60 * 5);
            Assert.True(SceneManager.GetSceneByName("E8_MG_Music").isLoaded);
            Assert.True(EngineLoop.RunUntil(() => r.SubtitleText == "That's our song.", 60 * 3));
            EngineLoop.RunFrames(5);
            Assert.False(SceneManager.GetSceneByName("E8_MG_Music").isLoaded);
            Assert.Empty(EngineLoop.CaughtExceptions);
        }
    }
}
