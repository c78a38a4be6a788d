/*
 * Builds the lyric-writing UI by hand and checks that stepping the first roulette and submitting
 * records the pick. The verse is built from that pick plus an earlier stored choice, the picked
 * lyric's clip is loaded, and a repeated confirm raises the confirmation only once.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Tests.MusicGames.MinigameScene;

namespace Tests.MusicGames
{
    // The lyric-writing roulettes pick one lyric per line, LyricsManager builds the verse
    // from the picks, and the confirm button ends the writing.
    public class LyricsWritingTests : EngineTest
    {
        /// <summary>
        /// Each lyric gets a silent 0.1 s mono clip: 4410 samples at 44100 Hz.
        /// </summary>
        static Lyric Line(string text) => new Lyric { text = text, AudioClip = AudioClip.Create(text, 4410, 1, 44100, false) };

        // Two roulettes under a UiMultiRoulette, as the writing scene holds them; the manager's data
        // offers three lyrics on line 0, and line 1 keeps the lyric chosen earlier.
        static LyricsWriting BuildWriting()
        {
            var root = new GameObject("LyricsWriting", typeof(Canvas));
            root.SetActive(false);
            var multi = Part<RectTransform>(root, "Roulettes").gameObject;
            Roulette(multi, "Line0", "a", "b", "c");
            Roulette(multi, "Line1", "a");

            var manager = root.AddComponent<LyricsManager>();
            manager.LyricsData = new LyricsData { LyricsGroups = new[] {
                new LyricsGroup { Lyrics = new[] { Line("I woke up late"), Line("The sky was grey"), Line("My phone went dead") } },
                new LyricsGroup { Lyrics = new[] { Line("and ran for the bus"), Line("so I stayed in bed") } } } };
            manager.LyricsData.SetChoice(1, 1);
            manager.SelectedLyricsIndices = new int[2];
            manager.LyricsAudioPlayer = root.AddComponent<LyricsAudioPlayer>();
            manager.AudioClock = root.AddComponent<AudioClock>();
            manager.Performance = Part<Performance>(Part<RectTransform>(root, "Idle").gameObject, "Performance");
            manager.Performance.transform.parent.gameObject.SetActive(false);

            var writing = root.AddComponent<LyricsWriting>();
            writing.LyricsManager = manager;
            writing.LyricMultiRoulette = multi.AddComponent<UiMultiRoulette>();
            writing.lyricSource = root.AddComponent<AudioSource>();
            writing.ConfirmButton = Part<Button>(root, "Confirm").gameObject.AddComponent<UiMultiRouletteButton>();
            root.SetActive(true);
            return writing;
        }

        [Fact]
        public void RoulettePicksBuildTheVerseAndConfirmEndsTheWriting()
        {
            BuildRig();
            var writing = BuildWriting();
            EngineLoop.RunFrame();
            int confirmed = 0;
            writing.OnLyricsConfirmed += () => confirmed++;
            writing.Construct(false);
            var picks = new System.Collections.Generic.List<(int, int)>();
            // Subscribed after Construct, so any selection raised while constructing is not
            // recorded.
            writing.OnLyricSelected += (line, item) => picks.Add((line, item));

            Pick(2);

            Assert.Equal(new[] { (0, 2) }, picks);
            var offered = writing.LyricsManager.LyricsData.ListOfLyrics;
            Assert.Equal(3, offered[0].Count);
            Lyric[] verse = writing.LyricsManager.GetSelectedLyrics();
            Assert.Equal(new[] { offered[0][2].Text, "so I stayed in bed" }, verse.Select(l => l.Text));
            Assert.Equal(verse[0].AudioClip, writing.lyricSource.clip);

            // The second call must not raise OnLyricsConfirmed again.
            writing.HandleLyricsConfirmed();
            writing.HandleLyricsConfirmed();
            Assert.Equal(1, confirmed);
            Assert.Empty(EngineLoop.CaughtExceptions);
        }
    }
}
