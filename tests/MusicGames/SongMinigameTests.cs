/*
 * Drives E101's music minigame from its writing phase into its performance. The scene is built by
 * a setup that Register runs on the inactive scene object. The first roulette's pick rewrites the
 * second roulette's label and chooses one of two tracks, and the song playing out ends the
 * minigame and unloads its scene.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;
using static Tests.MusicGames.MinigameScene;

namespace Tests.MusicGames
{
    // In E101's song minigame the lyric picked on the first roulette shows its paired line
    // on the second, and confirming plays the track of that lyric; the song's end finishes the minigame.
    public class SongMinigameTests : EngineTest
    {
        /// <summary>
        /// A silent stereo clip one minute long: 44100 × 60 samples at 44100 Hz.
        /// </summary>
        static Track Song(int bpm) => new Track { bpm = bpm, clip = AudioClip.Create("song" + bpm, 44100 * 60, 2, 44100, false) };

        void BuildScene(E101MusicBeta beta)
        {
            var scene = beta.gameObject;
            // Starts in Writing, so the lyric roulettes are expected on screen after entry.
            beta.phase = E101MusicBeta.Phase.Writing;
            beta.AudioUI = Part<Transform>(scene, "AudioUI").gameObject;
            beta.TitleCard = Part<Transform>(scene, "TitleCard").gameObject;
            beta.TitleCardText = Part<TextMeshProUGUI>(beta.TitleCard, "Title");
            beta.Tuning = Part<NoodlingPrompt>(scene, "Tuning");
            beta.Particles = Part<ParticleSystem>(scene, "Particles");
            beta.Intro = Part<ShotSequence>(scene, "Intro");
            var lastShot = Part<View>(scene, "LastShot");
            Part<Camera>(Part<Transform>(lastShot.gameObject, "CameraController").gameObject, "Camera");
            // The intro's only shot is a view with a camera under CameraController.
            Host.SplashScene.SetField(beta.Intro, "_shotData", new[] { new SequencedShotData { View = lastShot } });
            var multi = Part<RectTransform>(scene, "LyricRoulettes").gameObject;
            beta.LyricChoiceA = Roulette(multi, "A", "I woke up late", "The sky was grey");
            // B's single label is replaced by the pair of A's pick; after Pick(1) it must read
            // "and that was enough".
            beta.LyricChoiceB = Roulette(multi, "B", "...");
            beta.LyricMultiRoulette = multi.AddComponent<UiMultiRoulette>();
            // Pair i belongs to A's option i: its first lyric carries a clip, and its second
            // carries the text shown on B.
            beta.LyricPairs = new[] { "and ran for the bus", "and that was enough" }.Select(b => new LyricGroupBeta { lyrics = new[] {
                new LyricBeta { Clip = AudioClip.Create("a", 4410, 1, 44100, false) }, new LyricBeta { Text = b } } }).ToArray();

            // E101's performance rig, its catchers held off screen (no beatmap, so nothing to catch).
            var rig = Part<Transform>(scene, "Performance").gameObject;
            var offscreen = Part<Transform>(rig, "Offscreen").gameObject;
            offscreen.SetActive(false);
            var performance = beta.Performance = rig.AddComponent<E101Performance>();
            performance.BeatmappingEnabled = performance.debugMetronome = false;
            performance.AudioClock = rig.AddComponent<AudioClock>();
            performance.Metronome = rig.AddComponent<Metronome>();
            // Track i also follows A's option i, so picking option 1 must select the 600 bpm song.
            performance.BetaTrackOptions = new[] { Song(480), Song(600) };
            performance.SlamCatchers = new SlamCatcher[0];
            performance.MusicVideo = Part<MusicVideo>(offscreen, "MusicVideo");
            performance.MusicVideo.AudioClock = performance.AudioClock;
            performance.ConstellationDrawer = Part<ConstellationDrawer>(offscreen, "Constellation");
            performance.BeatCatcher = Catcher(offscreen);
        }

        [Fact]
        public void PickedLyricChoosesTheTrackAndTheSongEndFinishes()
        {
            BuildRig();
            Register<E101MusicBeta>("E1_MG_Music", BuildScene);
            // Entry goes through the MINIGAME START special call, as an ink line would make it.
            var beta = Enter<E101MusicBeta>("MINIGAME START:E1_MG_Music");
            // 150 frames let the intro run before the roulettes are checked.
            EngineLoop.RunFrames(150);
            Assert.True(beta.LyricMultiRoulette.gameObject.activeSelf);

            Pick(1);
            Assert.Equal("and that was enough", beta.LyricChoiceB.Labels[0].GetComponent<TextMeshProUGUI>().text);

            beta.LyricsConfirmed();
            EngineLoop.RunFrames(150);
            Assert.Equal(E101MusicBeta.Phase.Performance, beta.phase);
            Assert.Same(beta.Performance.BetaTrackOptions[1], beta.Performance.Track);

            // At 600 bpm the 28 measures after the 2 s prefetch take 11.2 s.
            EngineLoop.RunUntil(() => Scr_MinigameControl.Instance == null, 60 * 20);
            Assert.False(UnityEngine.SceneManagement.SceneManager.GetSceneByName("E1_MG_Music").isLoaded);
            Assert.Empty(EngineLoop.CaughtExceptions);
        }
    }
}
