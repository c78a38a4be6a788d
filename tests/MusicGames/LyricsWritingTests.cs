using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests.MusicGames
{
    // Job 21: the lyric-writing roulettes pick one lyric per line, LyricsManager builds the verse
    // from the picks, and the confirm button ends the writing.
    public class LyricsWritingTests : EngineTest
    {
        static Lyric Line(string text) => new Lyric { text = text, AudioClip = AudioClip.Create(text, 4410, 1, 44100, false) };

        // Two roulettes under a UiMultiRoulette, each with its bubble, labels and round rect, as the
        // writing scene holds them; the manager's data offers three lyrics per line.
        static LyricsWriting BuildWriting()
        {
            EngineLoop.ResourceObjects["BasicBlackNoOutline"] = ScriptableObject.CreateInstance<UiStyle>();
            var root = new GameObject("LyricsWriting");
            root.SetActive(false);
            var multi = new GameObject("Roulettes", typeof(RectTransform));
            multi.transform.SetParent(root.transform);
            var labelPrefab = new GameObject("Label", typeof(RectTransform), typeof(TextMeshProUGUI));
            for (int i = 0; i < 2; i++)
            {
                var r = new GameObject("Line" + i, typeof(RectTransform));
                r.transform.SetParent(multi.transform);
                new GameObject("Bubble", typeof(RectTransform)).transform.SetParent(r.transform);
                var roulette = r.AddComponent<UiRoulette>();
                roulette.roundRect = r.AddComponent<RoundRectAuto>();
                roulette.labelPrefab = labelPrefab;
                roulette.labelsContainer = r;
                roulette.labelTexts = new[] { "a", "b", "c" };
                roulette.selectedRouletteOption = 0;
            }
            var multiRoulette = multi.AddComponent<UiMultiRoulette>();

            var manager = root.AddComponent<LyricsManager>();
            manager.LyricsData = new LyricsData { LyricsGroups = new[] {
                new LyricsGroup { Lyrics = new[] { Line("I woke up late"), Line("The sky was grey"), Line("My phone went dead") } },
                new LyricsGroup { Lyrics = new[] { Line("and ran for the bus"), Line("and that was enough"), Line("so I stayed in bed") } } } };
            manager.SelectedLyricsIndices = new int[2];
            manager.LyricsAudioPlayer = root.AddComponent<LyricsAudioPlayer>();
            manager.AudioClock = root.AddComponent<AudioClock>();
            var idle = new GameObject("Performance");
            idle.SetActive(false);
            manager.Performance = idle.AddComponent<Performance>();

            var writing = root.AddComponent<LyricsWriting>();
            writing.LyricsManager = manager;
            writing.LyricMultiRoulette = multiRoulette;
            writing.lyricSource = root.AddComponent<AudioSource>();
            var confirm = new GameObject("Confirm", typeof(Button));
            confirm.transform.SetParent(root.transform);
            writing.ConfirmButton = confirm.AddComponent<UiMultiRouletteButton>();
            root.SetActive(true);
            return writing;
        }

        [Fact]
        public void RoulettePicksBuildTheVerseAndConfirmEndsTheWriting()
        {
            MinigameScene.BuildRig();
            Scr_InputMaster.Instance.EnableMap("Default", true);
            var player = MinigameScene.Player;
            var writing = BuildWriting();
            EngineLoop.RunFrame();
            int confirmed = 0;
            writing.OnLyricsConfirmed += () => confirmed++;
            writing.Construct(false);
            var picks = new System.Collections.Generic.List<(int, int)>();
            writing.OnLyricSelected += (line, item) => picks.Add((line, item));

            // Line 0 is expanded: two steps down, then Submit picks its third lyric.
            for (int step = 0; step < 2; step++)
            {
                player.SetAxis("UIVertical", -1f);
                EngineLoop.RunFrame();
                player.SetAxis("UIVertical", 0f);
                EngineLoop.RunFrames(30);
            }
            player.Tap("Submit");
            EngineLoop.RunFrames(2);

            Assert.Equal(new[] { (0, 2) }, picks);
            var offered = writing.LyricsManager.LyricsData.ListOfLyrics;
            Lyric[] verse = writing.LyricsManager.GetSelectedLyrics();
            Assert.Equal(new[] { offered[0][2].Text, offered[1][0].Text }, verse.Select(l => l.Text));
            Assert.Equal(verse[0].AudioClip, writing.lyricSource.clip);

            writing.HandleLyricsConfirmed();
            writing.HandleLyricsConfirmed();
            Assert.Equal(1, confirmed);
        }
    }
}
