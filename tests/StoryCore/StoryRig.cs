/*
 * Starts the game afresh and builds a story scene for tests. Build resets save and progression
 * statics, builds the persistent rig and waits for saves to finish loading. It then registers a
 * builder under SceneName and either resumes the saved scene or loads it by name, and returns once
 * that scene is active. BuildScene fills the scene and points the rig's fields at its components.
 * Most groups are made inactive, given their children and references, and only then activated.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.SceneManagement;
using UnityEngine.Timeline;
using UnityEngine.UI;
using static Host.SplashScene;

namespace Tests.StoryCore
{
    /// <summary>
    /// A new start of the game with the persistent managers, then a story scene as its file would
    /// hold it: SceneMaster, phone, "Ink Master" (with its director, InkClipList, Scr_RewindSystem)
    /// and the SpeechCanvas (subtitles, L&amp;L, choices and wheel). Clip tags ending "_ch" are choice points.
    /// </summary>
    public class StoryRig
    {
        /// <summary>
        /// These fields are set when the loading scene runs BuildScene, not by Build itself, so
        /// read them only after Build returns.
        /// </summary>
        public InkMaster Ink;
        public InkClipList Clips;
        public DialogueSubtitles Subtitles;
        public ChoicesMaster Choices;
        public SceneMaster Scene;

        public const string SceneName = "E1_01_Morning";
        /// <summary>
        /// Read live through Find each time; the stroke text beside the fill is not read.
        /// </summary>
        public string SubtitleText => Text(Subtitles.transform, "dialogue group/dialogue text fill");
        public string SpeakerText => Text(Subtitles.transform, "name group/name text");
        static string Text(Transform t, string path) => t.Find(path).GetComponent<TextMeshProUGUI>().text;

        /// <summary>
        /// A null parent leaves the object at the scene root; active is set before parenting, so an
        /// inactive node never wakes in between.
        /// </summary>
        static Transform Node(Transform parent, string name, bool active = true)
        {
            var go = new GameObject(name, typeof(RectTransform));
            go.SetActive(active);
            go.transform.SetParent(parent, false);
            return go.transform;
        }
        /// <summary>
        /// Add makes an active child node and puts T on it.
        /// </summary>
        static T Add<T>(Transform parent, string name) where T : Component => Node(parent, name).gameObject.AddComponent<T>();

        public static StoryRig Build(string ink, string[] clipTags, bool resume = false)
        {
            Host.SplashScene.ConfigureProject();
            // A new start of the game: the statics a process starts with.
            Mgr_Saves.LoadState = Mgr_Saves.LoadStates.NotInitialised;
            Mgr_Saves.saveData = null;
            Mgr_Progression.currentEpHistory = Mgr_Progression.previousEpHistory = null;
            // Building the rig starts the save load, which the wait below gives 60 frames to reach
            // LoadDone.
            Host.SplashScene.BuildRig();
            // As in the Splash scene, the story scene comes once the saves are loaded.
            Xunit.Assert.True(EngineLoop.RunUntil(() => Mgr_Saves.LoadState == Mgr_Saves.LoadStates.LoadDone, 60));

            var r = new StoryRig();
            // The lambda captures r, so the scene the flow loads is built into this rig; the scene
            // argument is ignored.
            EngineLoop.SceneBuilders[SceneName] = scene => BuildScene(r, ink, clipTags);
            // Either path must end with SceneName active, which Build then waits up to 600 frames
            // for.
            if (resume) Mgr_Saves.StartSavedScene();
            else Mgr_LevelFlow.Instance.LoadScene(SceneName);
            // The loading screen goes once the scene is revealed; the story scene is then the active one.
            Xunit.Assert.True(EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == SceneName, 600));
            return r;
        }

        static void BuildScene(StoryRig r, string ink, string[] clipTags)
        {
            r.Scene = Add<SceneMaster>(null, "SCENE_MASTER");
            r.Scene.AffinityIcon = Node(r.Scene.transform, "AffinityIcon", false).gameObject;
            r.Scene.FlashbackIcon = Node(r.Scene.transform, "FlashbackIcon").gameObject;
            r.Scene.ViewController = Add<ViewController>(r.Scene.transform, "Views");

            // Built inactive so that Unity defers each component's Awake until SetActive(true),
            // after the panel and contacts are in place.
            var phone = Node(null, "Phone", false);
            var phoneSystem = Add<Scr_PhoneSystem>(phone, "PhonePanel");
            phoneSystem.contacts = new List<Scr_ContactPanel>();
            phone.gameObject.AddComponent<Mgr_Phone>().phonePanel = phoneSystem.gameObject;
            phone.gameObject.SetActive(true);

            BuildSpeechCanvas(r);

            // The same pattern as the phone: every component, the director and the clips exist
            // before the object is activated at the end.
            var inkObject = Node(null, "Ink Master", false);
            inkObject.gameObject.AddComponent<SerializableDictionarySELRAVEX>();
            inkObject.gameObject.AddComponent<Mgr_InkVariables>();
            r.Ink = inkObject.gameObject.AddComponent<InkMaster>();
            r.Ink.InkAsset = new TextAsset(ink);
            r.Ink.choiceList = new List<string>();
            var timeline = ScriptableObject.CreateInstance<TimelineAsset>();
            // FeedTests adds its own tracks to this same timeline asset through the director.
            timeline.CreateTrack<CAM_ShotSwitchTrack>(null, "Shots");
            Add<PlayableDirector>(inkObject, "Director").playableAsset = timeline;
            // Add returns the director component, so its object is found again by name; ClipList
            // and Clips are the same InkClipList.
            r.Ink.ClipList = r.Clips = inkObject.Find("Director").gameObject.AddComponent<InkClipList>();
            r.Clips.gameObject.AddComponent<Scr_RewindSystem>();
            for (int i = 0; i < clipTags.Length; i++)
            {
                r.Clips.tags.Add(clipTags[i]);
                // Clip i spans i to i+1 seconds, so tags a and b sit at 0 to 1 and 1 to 2; a tag
                // such as "e1_ch" marks a choice point.
                r.Clips.inkClips.Add(new InkClipData { xTag = clipTags[i], Start = i, End = i + 1, ChoicePoint = clipTags[i].EndsWith("_ch") });
            }
            inkObject.gameObject.SetActive(true);
        }

        static void BuildSpeechCanvas(StoryRig r)
        {
            // The canvas itself is active; each group under it is built inactive and activated
            // once its parts exist.
            var canvas = Node(null, "SpeechCanvas");
            var subtitles = Node(canvas, "Subtitles", false);
            subtitles.gameObject.AddComponent<CanvasGroup>();
            Add<MarginImage>(Node(subtitles, "name group"), "name support");
            Add<TextMeshProUGUI>(subtitles.Find("name group"), "name text");
            Add<MarginImage>(Node(subtitles, "dialogue group"), "dialogue support");
            Add<TextMeshProUGUI>(subtitles.Find("dialogue group"), "dialogue text fill");
            Add<TextMeshProUGUI>(subtitles.Find("dialogue group"), "dialogue text stroke");
            r.Subtitles = subtitles.gameObject.AddComponent<DialogueSubtitles>();
            subtitles.gameObject.SetActive(true);

            var ll = Node(canvas, "LL", false);
            ll.gameObject.AddComponent<CanvasGroup>();
            Add<CanvasGroup>(ll, "name group");
            Add<MarginImage>(ll.Find("name group"), "name support");
            Add<TextMeshProUGUI>(ll.Find("name group"), "name text");
            Add<MarginImage>(Node(ll, "dialogue group"), "dialogue support");
            Add<TextMeshProUGUI>(ll.Find("dialogue group"), "dialogue text");
            Add<LineDrawGroup>(ll.Find("dialogue group"), "whitelines");
            var chars = Node(ll, "characters");
            foreach (var slot in new[] { "charLeft", "charRight", "charOldLeft", "charOldRight" }) Node(chars, slot);
            // The characters group is assigned by field name through SetField, with its four slots
            // already made under it.
            SetField(ll.gameObject.AddComponent<DialogueLL>(), "charactersGroupTransform", chars);
            ll.gameObject.SetActive(true);

            var choices = Node(canvas, "Choices", false);
            r.Choices = choices.gameObject.AddComponent<ChoicesMaster>();
            r.Choices.audioSource = choices.gameObject.AddComponent<AudioSource>();
            var wheel = r.Choices.wheel = Add<Scr_Wheel>(Node(choices, "WheelRoot"), "Wheel");
            wheel.blackSupport = Add<CircleMeter>(wheel.transform, "blackSupport").gameObject;
            wheel.choiceMeterSupport = Add<CircleMeter>(wheel.transform, "choiceMeterSupport").gameObject;
            wheel.countdownBar = Add<CircleMeter>(wheel.transform, "countdown");
            wheel.selectionBar = Add<CircleMeter>(wheel.transform, "selection");
            wheel.resistantIcon1 = Add<Image>(wheel.transform, "resist1");
            wheel.resistantIcon2 = Add<Image>(wheel.transform, "resist2");
            r.Choices.choiceBranchIcon = Node(choices, "BranchIcon").gameObject;
            r.Choices.tarotGroup = Node(choices, "Tarot").gameObject;

            // Left inactive at the root and handed to ChoicesMaster only as choicePrefab.
            var box = Node(null, "ChoiceBubble", false).gameObject.AddComponent<Scr_ChoiceBox>();
            box.bg = Add<RoundRect>(box.transform, "bg");
            box.outline = Add<RoundRect>(box.transform, "outline");
            box.textMask = Add<RoundRect>(box.transform, "textMask");
            box.tmpComponent = Add<TextMeshProUGUI>(box.textMask.transform, "text");
            r.Choices.choicePrefab = box.gameObject;
            choices.gameObject.SetActive(true);
        }

    }
}
