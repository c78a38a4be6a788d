/*
 * Builds a TimelineAsset in code for each test, plays it through one PlayableDirector with the
 * engine loop, and checks what each kind of track does to the scene at chosen times: shot switches
 * and their blends, sprite and Spine expression changes, Rhubarb lip sync, music fades, layer
 * fades and rack focus. Clips reach scene objects either through the director's generic binding
 * for their track or through exposed references that Ref registers on the director. PlayTo only
 * waits until the director's time reaches its target, so each test checks its times in rising
 * order.
 */
using System.Collections.Generic;
using FriendlyMonster.RhubarbTimeline;
using Spine.Unity;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;
using Xunit;

namespace Tests.Cutscene
{
    /// <summary>The scene's timeline tracks played by its PlayableDirector, as InkClipList plays them.</summary>
    public class CutsceneTracksTests : EngineTest
    {
        /// <summary>
        /// One timeline and director per test, since xUnit makes a new instance of the class for
        /// each test.
        /// </summary>
        readonly TimelineAsset timeline;
        readonly PlayableDirector director;

        public CutsceneTracksTests()
        {
            timeline = ScriptableObject.CreateInstance<TimelineAsset>();
            director = new GameObject("Timeline").AddComponent<PlayableDirector>();
            director.playableAsset = timeline;
            new GameObject("Mgr_PlayState").AddComponent<Mgr_PlayState>();
        }

        /// <summary>
        /// Adds a clip of asset type T to the track and places it in timeline seconds; for example,
        /// Clip(track, 0.5, 1) covers 0.5 to 1.5.
        /// </summary>
        TimelineClip Clip<T>(TrackAsset track, double start, double duration) where T : ScriptableObject, IPlayableAsset
        {
            var clip = track.CreateClip<T>();
            clip.start = start;
            clip.duration = duration;
            return clip;
        }

        /// <summary>
        /// Stores target on the director under name and returns a reference holding only that name,
        /// so the clip finds the object through the director when it plays.
        /// </summary>
        ExposedReference<R> Ref<R>(string name, R target) where R : Object
        {
            director.SetReferenceValue(name, target);
            return new ExposedReference<R> { exposedName = name };
        }

        /// <summary>
        /// Runs engine frames until the director's time reaches the target; a frame can carry it a
        /// little past, so checks use ranges or times clear of clip edges.
        /// </summary>
        void PlayTo(double time)
        {
            director.Play();
            EngineLoop.RunUntil(() => director.time >= time);
        }

        /// <summary>
        /// The view's camera starts disabled so that a test can see a shot switch turn it on.
        /// </summary>
        View MakeView(Transform views, string name)
        {
            var go = new GameObject(name);
            go.transform.SetParent(views, false);
            var view = go.AddComponent<View>();
            view.Cam = new GameObject("Cam").AddComponent<Camera>();
            view.Cam.enabled = false;
            return view;
        }

        (View a, View b) ShotTrack(double easeB)
        {
            // Two views under one ViewController and a shot track whose first clip runs from 0 to
            // 2 + easeB and whose second runs from 2 to 4; with easeB = 1 they overlap from 2 to
            // 3.
            var views = new GameObject("Views").AddComponent<ViewController>();
            var a = MakeView(views.transform, "S1_Kitchen");
            var b = MakeView(views.transform, "S2_Street");
            var track = timeline.CreateTrack<CAM_ShotSwitchTrack>(null, "Shots");
            var first = Clip<CAM_ShotSwitchClip>(track, 0, 2 + easeB);
            ((CAM_ShotSwitchClip)first.asset).View = Ref("viewA", a);
            // The ease-out of the first clip and the ease-in of the second span the same overlap,
            // so at its midpoint, 2.5, each view is weighted about half.
            first.easeOutDuration = easeB;
            var second = Clip<CAM_ShotSwitchClip>(track, 2, 2);
            ((CAM_ShotSwitchClip)second.asset).View = Ref("viewB", b);
            second.easeInDuration = easeB;
            return (a, b);
        }

        [Fact]
        public void ShotSwitchClipMovesTheCameraToItsViewAtItsStart()
        {
            var (a, b) = ShotTrack(0);
            PlayTo(0.5);
            Assert.Same(a.gameObject, ViewController.CurrentView);
            Assert.True(a.Cam.enabled);
            // 2.1 is just past the switch at 2, and with easeB = 0 there is no overlap, so only
            // the second camera is on.
            PlayTo(2.1);
            Assert.Same(b.gameObject, ViewController.CurrentView);
            Assert.True(b.Cam.enabled);
            Assert.False(a.Cam.enabled);
        }

        [Fact]
        public void OverlappingShotClipsBlendBothViewsThenEndTheFirst()
        {
            // At 2.5, halfway through the one-second overlap, both blends are near 0.5 and both
            // cameras are on.
            var (a, b) = ShotTrack(1);
            PlayTo(2.5);
            Assert.InRange(a.currentBlend, 0.4f, 0.6f);
            Assert.InRange(b.currentBlend, 0.4f, 0.6f);
            Assert.True(a.Cam.enabled && b.Cam.enabled);
            // By 3.1 the first clip has ended, leaving only the second view.
            PlayTo(3.1);
            Assert.False(a.Cam.enabled);
            Assert.Same(b.gameObject, ViewController.CurrentView);
        }

        /// <summary>
        /// Makes a named character with a MeshRenderer and a SkeletonAnimationFixedTimestep,
        /// optionally under parent; each test adds the components its track needs.
        /// </summary>
        GameObject Character(string name, Transform parent = null)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent, false);
            go.AddComponent<MeshRenderer>();
            go.AddComponent<SkeletonAnimationFixedTimestep>();
            return go;
        }

        /// <summary>
        /// A 4×4 sprite over a blank texture; only its identity matters, since the tests compare
        /// references.
        /// </summary>
        Sprite Sprite(string name)
        {
            var sprite = UnityEngine.Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), Vector2.zero);
            sprite.name = name;
            return sprite;
        }

        /// <summary>
        /// One animation entry per tuple; a null Spine list becomes an empty list, as for a
        /// sprite-only character.
        /// </summary>
        SO_Character CharacterData(params (string name, Sprite sprite, string[] spines)[] expressions)
        {
            var data = ScriptableObject.CreateInstance<SO_Character>();
            data.animations = new List<CharacterAnimation>();
            foreach (var e in expressions)
                data.animations.Add(new CharacterAnimation { name = e.name, sprite = e.sprite, animationParts = new List<string>(e.spines ?? new string[0]) });
            return data;
        }

        [Fact]
        public void SpriteSwitchClipSetsTheCharactersExpressionSprite()
        {
            var smile = Sprite("Ana_smile");
            // A sprite character: its SpriteRenderer is its only renderer, and it has no Spine parts.
            var ana = new GameObject("Ana");
            var sprite = ana.AddComponent<SpriteRenderer>();
            ana.AddComponent<CharacterCtrl>().characterDataSO = CharacterData(("smile", smile, null));
            // The clip reaches Ana through its exposed reference, and the track is bound to Ana as
            // well.
            var track = timeline.CreateTrack<SpriteSwitchTrack>(null, "Ana");
            var clip = (SpriteSwitchClip)Clip<SpriteSwitchClip>(track, 0.5, 1).asset;
            clip.LinkedTransform = Ref("ana", ana.transform);
            clip.template.expressionName = "smile";
            director.SetGenericBinding(track, ana);

            // Before the clip starts at 0.5, no sprite has been set.
            PlayTo(0.25);
            Assert.Null(sprite.sprite);
            PlayTo(0.6);
            Assert.Same(smile, sprite.sprite);
        }

        [Fact]
        public void SpriteSwitchClipWithoutLinkFindsTheBoundCharacterInTheCurrentView()
        {
            var views = new GameObject("Views").AddComponent<ViewController>();
            var view = MakeView(views.transform, "S1_Kitchen");
            var contents = new GameObject("FinalContents");
            contents.transform.SetParent(view.transform, false);
            var ana = Character("ana", contents.transform);
            var sprite = ana.AddComponent<SpriteRenderer>();
            var smile = Sprite("Ana_smile");
            ana.AddComponent<CharacterCtrl>().characterDataSO = CharacterData(("smile", smile, null));
            // The clip has no link, and the track is bound to a separate object named ANA rather
            // than to the character, so the clip has to reach ana under the current view's
            // FinalContents.
            var bound = timeline.CreateTrack<SpriteSwitchTrack>(null, "ANA");
            ((SpriteSwitchClip)Clip<SpriteSwitchClip>(bound, 0, 1).asset).template.expressionName = "smile";
            director.SetGenericBinding(bound, new GameObject("ANA"));
            EngineLoop.RunFrame();
            // ShotBegin makes this view the current one.
            views.ShotBegin(view);

            PlayTo(0.5);
            Assert.Same(smile, sprite.sprite);
        }

        [Fact]
        public void SpineAnimationClipPlaysItsAnimationOnTheCharacter()
        {
            // Two one-second animations, so the clip must pick wave by name rather than take the
            // only one.
            var data = new Spine.SkeletonData();
            data.Animations.Add(new Spine.Animation("idle", 1f));
            data.Animations.Add(new Spine.Animation("wave", 1f));
            var asset = ScriptableObject.CreateInstance<SkeletonDataAsset>();
            asset.skeletonData = data;
            var ana = Character("Ana");
            var skeleton = ana.AddComponent<SkeletonAnimation>();
            skeleton.skeletonDataAsset = asset;
            ana.AddComponent<Scr_SpineCtrl>();
            var track = timeline.CreateTrack<ANIM_SpineAnimationTrack>(null, "Ana");
            var clip = (ANIM_SpineAnimationClip)Clip<ANIM_SpineAnimationClip>(track, 0.5, 1).asset;
            clip.LinkedTransform = Ref("ana", ana.transform);
            clip.template.animName = "wave";
            clip.template.loop = true;

            // Before the clip starts at 0.5, track 0 plays nothing.
            PlayTo(0.25);
            Assert.Null(skeleton.AnimationState.GetCurrent(0));
            PlayTo(0.6);
            Assert.Equal("wave", skeleton.AnimationState.GetCurrent(0).Animation.Name);
        }

        [Fact]
        public void LipSynchLineDrivesTheSpeakersMouthThroughItsRhubarbClips()
        {
            // A minimal skeleton: one root bone, a Mouth slot, and attachments A and B in the
            // default skin, one for each mouth shape the line uses.
            const string json = "{\"bones\":[{\"name\":\"root\"}],\"slots\":[{\"name\":\"Mouth\",\"bone\":\"root\"}]," +
                "\"skins\":[{\"name\":\"default\",\"attachments\":{\"Mouth\":{\"A\":{},\"B\":{}}}}]}";
            var view = new GameObject("S1_Kitchen");
            var contents = new GameObject("FinalContents");
            contents.transform.SetParent(view.transform, false);
            var ana = Character("Ana", contents.transform);
            var skeleton = ana.AddComponent<SkeletonAnimation>();
            skeleton.skeletonDataAsset = ScriptableObject.CreateInstance<SkeletonDataAsset>();
            skeleton.skeletonDataAsset.skeletonJSON = new TextAsset(json);
            ana.AddComponent<CharacterCtrl>();
            ana.AddComponent<RhubarbSprite>().mouthType = SO_Character.neutral;
            // The view is made current directly; it is a plain object with no View component.
            ViewController.CurrentView = view;
            var lipSynch = new GameObject("LipSynchCtrl");
            lipSynch.AddComponent<PlayableDirector>();
            lipSynch.AddComponent<AudioSource>();
            lipSynch.AddComponent<Scr_LipSynch>().fadeCurve = AnimationCurve.Linear(0, 0, 1, 1);
            var line = ScriptableObject.CreateInstance<TimelineAsset>();
            // Shape A from 0 to 0.5 and B from 0.5 to 1; the checks at 0.25 and 0.75 fall in the
            // middle of each.
            var track = line.CreateTrack<RhubarbPlayableTrack>(null, "Lips");
            ((RhubarbPlayableClip)Clip<RhubarbPlayableClip>(track, 0, 0.5).asset).template.MouthShape = MouthShape.A;
            ((RhubarbPlayableClip)Clip<RhubarbPlayableClip>(track, 0.5, 0.5).asset).template.MouthShape = MouthShape.B;
            EngineLoop.RunFrame();

            // The line plays on the controller's own director, not the fixture's, so the waits
            // below read that director's time; the speaker is asked for as ana, while the object
            // is named Ana.
            Scr_LipSynch.Instance.PlayLipSynch(line, "ana");
            var dir = Scr_LipSynch.Instance.playableDir;
            EngineLoop.RunUntil(() => dir.time >= 0.25);
            Assert.Equal("A", skeleton.Skeleton.FindSlot("Mouth").Attachment.Name);
            EngineLoop.RunUntil(() => dir.time >= 0.75);
            Assert.Equal("B", skeleton.Skeleton.FindSlot("Mouth").Attachment.Name);
        }

        (AudioSource scene, AudioSource persistent, AudioCtrlTrack track) AudioRig()
        {
            // Each controller owns two audio sources, A and B.
            AudioCtrl Ctrl(string name)
            {
                var go = new GameObject(name);
                var ctrl = go.AddComponent<AudioCtrl>();
                ctrl.sourceA = go.AddComponent<AudioSource>();
                ctrl.sourceB = go.AddComponent<AudioSource>();
                return ctrl;
            }
            // The persistent manager's controller and the scene's controller share the name
            // MusicCtrl 1; the clip is marked persistant, so the tests check which of the two
            // plays.
            var persistent = new GameObject("Audio").AddComponent<Mgr_AudioPersistant>();
            persistent.mainMusicCtrl1 = Ctrl("MusicCtrl 1");
            var sceneCtrl = Ctrl("MusicCtrl 1");
            var track = timeline.CreateTrack<AudioCtrlTrack>(null, "Music");
            // One clip from 0.5 to 3.5 with ten seconds of mono audio at 44100 Hz, fading to 0.8
            // along a linear curve.
            var clip = (AudioCtrlClip)Clip<AudioCtrlClip>(track, 0.5, 3).asset;
            clip.template.audioClip = AudioClip.Create("theme", 44100 * 10, 1, 44100, false);
            clip.template.persistant = true;
            clip.template.fadeToVolume = 0.8f;
            clip.template.fadeInCurve = AnimationCurve.Linear(0, 0, 1, 1);
            return (sceneCtrl.sourceA, persistent.mainMusicCtrl1.sourceA, track);
        }

        [Fact]
        public void AudioCtrlClipFadesInTheMusicOnThePersistentManager()
        {
            var (scene, persistent, track) = AudioRig();
            director.SetGenericBinding(track, scene.GetComponent<AudioCtrl>());

            // At 1.0 the fade is under way, so the volume lies between silence and 0.8.
            PlayTo(1.0);
            Assert.True(persistent.isPlaying);
            Assert.InRange(persistent.volume, 0.2f, 0.6f);
            // By 1.6 the fade has reached 0.8, and only the persistent source plays.
            PlayTo(1.6);
            Assert.Equal(0.8f, persistent.volume);
            Assert.False(scene.isPlaying);
        }

        [Fact]
        public void AudioCtrlClipOnAnUnboundTrackPlaysNothing()
        {
            var (scene, persistent, _) = AudioRig();
            PlayTo(1.6);
            Assert.False(persistent.isPlaying);
            Assert.False(scene.isPlaying);
        }

        [Fact]
        public void FadeLayerClipSetsTheLayersOpacityAcrossTheClipAndHoldsIt()
        {
            var layer = new GameObject("Layer").AddComponent<LayerEffectSettings>();
            var track = timeline.CreateTrack<FadeLayerTrack>(null, "Fade");
            // The first clip keeps its default kind, a fade-in over 0 to 2 by the checks below;
            // the second, from 3 to 5, fades out.
            Clip<FadeLayerClip>(track, 0, 2);
            ((FadeLayerClip)Clip<FadeLayerClip>(track, 3, 2).asset).template.kind = FadeLayerBehaviour.FadeLayerDirection.FadeOut;
            director.SetGenericBinding(track, layer);

            // At 1.0, halfway through the fade-in, opacity is near half.
            PlayTo(1.0);
            Assert.InRange(layer.opacity, 0.45f, 0.55f);
            // In the gap at 2.5 the layer holds the value the fade-in ended on.
            PlayTo(2.5);
            Assert.Equal(1f, layer.opacity);
            // At 4.0, halfway through the fade-out, opacity is near half again.
            PlayTo(4.0);
            Assert.InRange(layer.opacity, 0.45f, 0.55f);
        }

        [Fact]
        public void RackFocusClipEasesFocusDistanceAndBlurForTheRenderer()
        {
            var track = timeline.CreateTrack<RackFocusTrack>(null, "Focus");
            // Over 0 to 2 this clip eases distance from 1 to 3 and blur from 0 to 2; the second
            // clip, from 3 to 4, keeps default settings and leaves a gap.
            var clip = (RackFocusClip)Clip<RackFocusClip>(track, 0, 2).asset;
            clip.template.focusDistanceFrom = 1f;
            clip.template.focusDistanceTo = 3f;
            clip.template.blurStrengthFrom = 0f;
            clip.template.blurStrengthTo = 2f;
            Clip<RackFocusClip>(track, 3, 1);

            // At 1.0, halfway through, the distance is near 2.
            PlayTo(1.0);
            Assert.InRange(RackFocusMixerBehaviour.distVal, 1.8f, 2.2f);
            // In the gap at 2.5 the mixer's static values still hold the first clip's end values:
            // distance 3 and blur 2 in multVal.
            PlayTo(2.5);
            Assert.Equal(3f, RackFocusMixerBehaviour.distVal);
            Assert.Equal(2f, RackFocusMixerBehaviour.multVal);
        }
    }
}
