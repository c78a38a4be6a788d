/*
 * Drives story minigames end to end in the test engine and checks what each one hands back to the
 * story: an Ink variable, the next subtitle, the play state or the exit event. Each test first
 * gives the minigame its parts, either by building them directly or through the callback passed to
 * MinigameScene.Register. It then enters the minigame, directly, through SongwritingTests.Enter or
 * from a short Ink script via PlayIntoMinigame. Input comes from Player taps and axes or from
 * direct calls, and time moves through EngineLoop's RunFrame, RunFrames and RunUntil. Each test
 * ends by asserting EngineLoop.CaughtExceptions is empty, so an exception in any frame fails it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Host.SplashScene;
using static Tests.MusicGames.MinigameScene;

namespace Tests.MusicGames
{
    // Story minigames hand their result to the story. (InterviewMinigame's pause and resume
    // are in MinigameControlTests.)
    public class StoryMinigameTests : EngineTest
    {
        // The vending machine: pushing it enough times drops the chosen snack, which the story reads
        // back from "gotTreat", and the minigame exits.
        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void VendingMachineDropsTheSnackIntoTheStory(bool chooseCandy)
        {
            MinigameScene.BuildRig();
            // The variables object is inactive while its components are added, so Unity runs no
            // Awake on Mgr_InkVariables until the dictionary is filled and SetActive(true) is
            // called.
            var variables = new GameObject("InkVariables");
            variables.SetActive(false);
            var dictionary = variables.AddComponent<SerializableDictionarySELRAVEX>();
            // The private backing field gets a fresh StringObjectDictionary by reflection, so the
            // indexer writes below have a store; if the field name stops matching, GetField
            // returns null and SetValue throws.
            typeof(SerializableDictionarySELRAVEX).GetField("m_stringObjectDictionary", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .SetValue(dictionary, new StringObjectDictionary());
            // This seed is "candy" in both cases, yet the soda case still expects gotTreat to be
            // "soda", so the result follows the listed snack rather than buyTreat.
            dictionary.StringObjectDictionary["buyTreat"] = "candy";
            variables.AddComponent<Mgr_InkVariables>();
            variables.SetActive(true);

            // Each snack gets its own GameObject, named after its type, with snackType set to
            // match.
            Snack NewSnack(VendingMachine.SnackType type)
            {
                var snack = new GameObject(type.ToString()).AddComponent<Snack>();
                snack.snackType = type;
                return snack;
            }
            var soda = NewSnack(VendingMachine.SnackType.soda);
            var candy = NewSnack(VendingMachine.SnackType.candy);
            var machine = new GameObject("VendingMachine").AddComponent<VendingMachine>();
            machine.vendingMachine = new GameObject("Machine", typeof(Animator));
            // Each case lists a single snack: candy when chooseCandy is true, otherwise soda.
            machine.snacks = new List<Snack> { chooseCandy ? candy : soda };
            int exits = 0;
            // Counts onExitMinigame raises, so the test can require exactly one exit.
            Mgr_PlayState.onExitMinigame += () => exits++;
            // The state is set to InMinigame and a frame is run before any push, so the machine
            // has started and the later switch back to Playing can be observed.
            Mgr_PlayState.Instance.GameState = Mgr_PlayState.GameStates.InMinigame;
            EngineLoop.RunFrame();

            // Only the candy case calls ChooseSnack; the soda case relies on the listed snack
            // alone.
            if (chooseCandy) machine.ChooseSnack(candy);
            // Pushes until the exit fires, capped at 10 so a machine that never exits ends the
            // loop instead of hanging; the test can only pass if pushGoalCount is at most 10.
            while (exits == 0 && machine.pushCount < 10)
                machine.PushMachine();

            // The loop stops on the push that raised the exit, so equal counts show the exit came
            // on exactly the goal push.
            Assert.Equal(machine.pushGoalCount, machine.pushCount);
            Assert.Equal(chooseCandy ? "candy" : "soda", dictionary.StringObjectDictionary["gotTreat"]);
            Assert.Equal(1, exits);
            // Exiting also returns the play state from InMinigame to Playing.
            Assert.Equal(Mgr_PlayState.GameStates.Playing, Mgr_PlayState.Instance.GameState);
            Assert.Empty(EngineLoop.CaughtExceptions);
        }

        // E502's thoughts writing: each pick on a group's roulette writes that thought's lines one
        // under another and offers the group it jumps to; the last pick ends the minigame.
        [Fact]
        public void ThoughtsWritingPicksWriteTheLinesAndTheLastEndsIt()
        {
            // One roulette option: Choice is its label, JumpToChoice names the group offered after
            // it (empty for none), and Lines are the texts written when it is picked.
            static Thought Option(string choice, string jump, params string[] lines) => new Thought
            {
                Choice = new ThoughtText { Text = choice }, JumpToChoice = jump,
                Lines = System.Array.ConvertAll(lines, l => new ThoughtText { Text = l })
            };
            // The callback gives E502Thoughtswriting its data, layout and prefabs before the
            // minigame is entered.
            MinigameScene.Register<E502Thoughtswriting>("E5_MG_Thoughts", e =>
            {
                e.gameObject.AddComponent<CanvasGroup>();
                // start offers Tired (two lines, then why) and Fine (no lines, no jump); why
                // offers Work and Sleep, one line each with no jump, so a run ends after two
                // picks.
                e.ThoughtsData = new ThoughtsData { ThoughtChoiceGroups = new[] {
                    new ThoughtChoiceGroup { ChoiceName = "start", Choices = new[] { Option("Tired", "why", "I'm so tired", "of all this"), Option("Fine", "") } },
                    new ThoughtChoiceGroup { ChoiceName = "why", Choices = new[] { Option("Work", "", "Too much work"), Option("Sleep", "", "Not enough sleep") } } } };
                // One Y per roulette: the first sits at 0, the second at -300, which is checked
                // after the first pick.
                e.RoulettePositionsY = new[] { 0f, -300f };
                e.RouletteParent = e.TextFieldsParent = e.transform;
                // Each written line lands 50 below the previous one, so the three expected lines
                // sit at 0, -50 and -100.
                e.LyricSpacingY = 50;
                e.LyricsFadeInDuration = e.LyricsFadeOutDuration = 0.5f;
                // The prefab parts live under an inactive parent so they never run in the scene as
                // live objects.
                var prefabs = new GameObject("Prefabs", typeof(RectTransform));
                prefabs.SetActive(false);
                var roulette = MinigameScene.Roulette(prefabs, "ThoughtsRoulette");
                // The roulette's bubbleImage is an ImageMaskableAutoMPB added to the roulette's
                // own object.
                roulette.bubbleImage = roulette.gameObject.AddComponent<ImageMaskableAutoMPB>();
                e.ThoughtsRoulettePrefab = EngineLoop.AsPrefab(roulette.gameObject);
                e.LyricsTextPrefab = EngineLoop.AsPrefab(MinigameScene.Part<TextMeshProUGUI>(prefabs, "Lyric").gameObject);
            });
            // Enter returns the runner whose SubtitleText is checked at the end.
            var r = SongwritingTests.Enter("E5_MG_Thoughts");
            var e502 = (E502Thoughtswriting)Scr_MinigameControl.Instance;
            // Offered is null while no roulette is shown; Written reports each text under the
            // minigame as text@y, so the check covers both the words and their vertical layout.
            UiRoulette Offered() => e502.GetComponentInChildren<UiRoulette>();
            string[] Written() => System.Array.ConvertAll(e502.GetComponentsInChildren<TextMeshProUGUI>(), t => t.text + "@" + t.rectTransform.anchoredPosition.y);

            Assert.True(EngineLoop.RunUntil(() => Offered() != null, 10));
            // The first roulette offers the start group's choices in their listed order.
            Assert.Equal(new[] { "Tired", "Fine" }, Offered().labelTexts);
            // The cross press picks Tired, which writes its two lines and jumps to the why group.
            MinigameScene.Player.Tap("MGPressCross");
            // The second roulette is recognised by its first label, Work; the ?. covers frames in
            // which no roulette exists.
            Assert.True(EngineLoop.RunUntil(() => Offered()?.labelTexts[0] == "Work", 120));
            Assert.Equal(-300f, Offered().GetComponent<RectTransform>().anchoredPosition.y);
            // MoveDown moves the focus from Work to Sleep, and frames are run before the tap so
            // the move has taken effect.
            Offered().MoveDown();
            EngineLoop.RunFrames(30);
            MinigameScene.Player.Tap("MGPressCross");
            EngineLoop.RunFrames(20);
            // Sleep's line follows the first pick's two lines at the next spacing step, -100, and
            // Work's line is absent.
            Assert.Equal(new[] { "I'm so tired@0", "of all this@-50", "Not enough sleep@-100" }, Written());

            // Sleep has no jump, so this pick ends the minigame and the story goes on to its next
            // subtitle.
            Assert.True(EngineLoop.RunUntil(() => r.SubtitleText == "That's our song.", 600));
            Assert.Empty(EngineLoop.CaughtExceptions);
        }

        // The spice drawer, played with the pad: the stick moves the focus to the next jar (its
        // trigger highlights it), MGPressCross opens its preview and again picks it for the story.
        // The right stick reaches the minigames too, as E211Photoday's right slider reads it.
        [Fact]
        public void SpicePickedWithThePadReachesTheStory()
        {
            // The callback builds the spice minigame's scene: a shot with a camera under the
            // shared Views root, a preview pane with its Pick button, and a drawer holding two
            // jars.
            Register<SpicesMinigame>("E2_MG_Spices", e =>
            {
                e.gameObject.name = "Controller";
                var view = Part<View>(GameObject.Find("SCENE_MASTER_Minigame/Views"), "V1_Shot");
                view.StartEnabled = true;
                Part<Camera>(Part<Transform>(view.gameObject, "CameraController").gameObject, "Camera");
                e.SelectionIcon = new GameObject("SelectionIcon");
                e.animationCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
                e.PreviewPane = Part<RectTransform>(e.gameObject, "Preview");
                Part<Image>(e.PreviewPane.gameObject, "CondimentImage");
                var pick = Part<Button>(e.PreviewPane.gameObject, "Pick");
                pick.gameObject.AddComponent<EventTrigger>();
                // RewiredInputButton ties Pick to MGPressCross, which lets the second cross press
                // pick the jar; its click calls SelectCondiment.
                pick.gameObject.AddComponent<RewiredInputButton>().RewiredActionName = "MGPressCross";
                pick.onClick.AddListener(e.SelectCondiment);
                // The preview starts hidden, and the test checks that it shows after the first
                // cross press.
                e.PreviewPane.gameObject.SetActive(false);
                e.DrawerPane = Part<RectTransform>(e.gameObject, "Drawer");
                foreach (var name in new[] { "paprika", "cumin" })
                {
                    var image = Part<Image>(e.DrawerPane.gameObject, name);
                    image.sprite = Sprite.Create(new Texture2D(8, 8), new Rect(0, 0, 8, 8), new Vector2(0.5f, 0.5f));
                    var trigger = image.gameObject.AddComponent<EventTrigger>();
                    // Paprika starts focused, and each jar's button gets a Bubble and a Label
                    // child.
                    var button = image.gameObject.AddComponent<UiSelectable4WayButton>();
                    (button.roundRect, button.label, button.startFocused) = (Part<RoundRectAuto>(image.gameObject, "Bubble"), Part<TextMeshProUGUI>(image.gameObject, "Label"), name == "paprika");
                    var condiment = image.gameObject.AddComponent<Condiment>();
                    // Pointer enter, exit and down call highlight, unhighlight and preview with
                    // this jar; condiment is declared inside the loop body, so each lambda
                    // captures its own jar.
                    foreach (var (type, call) in new (EventTriggerType, System.Action<Condiment>)[] {
                        (EventTriggerType.PointerEnter, e.HighlightCondiment),
                        (EventTriggerType.PointerExit, e.UnhighlightCondiment),
                        (EventTriggerType.PointerDown, e.PreviewObject) })
                    {
                        var entry = new EventTrigger.Entry { eventID = type };
                        entry.callback.AddListener(_ => call(condiment));
                        trigger.triggers.Add(entry);
                    }
                    // Order matters: spices[0] is paprika and spices[1] is cumin.
                    e.spices.Add(condiment);
                }
                // Only paprika has a right neighbour, cumin, so one push to the right moves the
                // focus from paprika to cumin.
                e.spices[0].GetComponent<UiSelectable4WayButton>().rightSelection = e.spices[1].GetComponent<UiSelectable4WayButton>();
            });
            // spiceChoice starts empty, so reading "cumin" later shows the minigame wrote it; the
            // array holds the script's tagged line ids without the X_ prefix.
            var r = PlayIntoMinigame("VAR spiceChoice = \"\"\nReed: Ready? # X_e2_01\nMINIGAME START:E2_MG_Spices # X_e2_mg\nReed: Which spice? # X_e2_02\nReed: That's our song. # X_e2_03\n-> END", new[] { "e2_01", "e2_mg", "e2_02", "e2_03" });
            var spices = (SpicesMinigame)Scr_MinigameControl.Instance;
            EngineLoop.RunFrames(2);
            // The right-side slider is added after the minigame starts; holding MoveCamVertical at
            // -1 for two frames must move its icon to a positive y.
            var right = Part<TouchpadAndJoystickScroller>(spices.gameObject, "RightSlider");
            (right.JoystickSide, right.scroller) = (TouchpadAndJoystickScroller.JoystickSides.Right, Part<RectTransform>(right.gameObject, "Icon"));
            Player.SetAxis("MoveCamVertical", -1f);
            EngineLoop.RunFrames(2);
            Player.SetAxis("MoveCamVertical", 0f);
            Assert.True(right.scroller.anchoredPosition.y > 0);

            // UIHorizontal is held for two frames, released, and two more frames are run, so the
            // focus moves exactly one step.
            Player.SetAxis("UIHorizontal", 1f);
            EngineLoop.RunFrames(2);
            Player.SetAxis("UIHorizontal", 0f);
            EngineLoop.RunFrames(2);
            Assert.Equal(spices.spices[1].gameObject, EventSystem.current.currentSelectedGameObject);
            // The first cross press opens the preview for the focused jar, cumin.
            Player.Tap("MGPressCross");
            EngineLoop.RunFrames(2);
            Assert.True(spices.PreviewPane.gameObject.activeSelf);
            // The second cross press reaches the Pick button and chooses the jar.
            Player.Tap("MGPressCross");

            Assert.True(EngineLoop.RunUntil(() => r.SubtitleText == "That's our song.", 600));
            // The story receives the chosen jar's object name.
            Assert.Equal("cumin", r.Ink.InkStory.variablesState["spiceChoice"]);
            Assert.Empty(EngineLoop.CaughtExceptions);
        }

        // The logo: once the design is confirmed, each layer's roulette pick reaches the story
        // variable its roulette names, and the story goes on.
        [Fact]
        public void ConfirmedLogoHandsEachLayersPickToTheStory()
        {
            MinigameScene.Register<LogoDesign>("E4_MG_Logo", logo =>
            {
                // The logo's canvas: a roulette per layer, and the confirm menu with its button.
                var canvas = new GameObject("LogoCanvas", typeof(Canvas));
                var multi = Part<RectTransform>(canvas, "Roulettes").gameObject;
                var confirm = Part<RectTransform>(canvas, "ConfirmScreen").gameObject;
                var yes = Part<Button>(Part<UiMultiRoulette>(confirm, "ConfirmMenu").gameObject, "Yes").gameObject;
                yes.AddComponent<UiMultiRouletteButton>();
                Part<RectTransform>(yes, "Bubble");
                // roulettes is private, so it is read by reflection as a non-generic IList, and
                // new entries are created from its generic element type, which this test does not
                // name.
                var roulettes = (IList)typeof(LogoDesign).GetField("roulettes", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(logo);
                var sprite = Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), Vector2.zero);
                // Each layer's entry gets a three-label roulette, a SpriteRenderer, one sprite per
                // label, and inkSaveStr naming its story variable: logoIcon or logoFont.
                foreach (var layer in new[] { "Icon", "Font" })
                {
                    var entry = Activator.CreateInstance(roulettes.GetType().GetGenericArguments()[0]);
                    SetField(entry, "rouletteInstance", Roulette(multi, layer, "a", "b", "c"));
                    SetField(entry, "renderer", Part<SpriteRenderer>(logo.gameObject, layer + "Layer"));
                    SetField(entry, "sprites", new List<Sprite> { sprite, sprite, sprite });
                    SetField(entry, "inkSaveStr", "logo" + layer);
                    roulettes.Add(entry);
                }
                // The layer roulettes sit under mainMultiRoulette, while confirmMenu is the
                // UiMultiRoulette under ConfirmScreen that holds Yes.
                SetField(logo, "mainMultiRoulette", multi.AddComponent<UiMultiRoulette>());
                SetField(logo, "confirmMenu", confirm.GetComponentInChildren<UiMultiRoulette>());
                SetField(logo, "confirmScreen", confirm);
                var shot = Part<View>(logo.gameObject, "LogoShot");
                shot.Cam = shot.gameObject.AddComponent<Camera>();
                SetField(logo, "mainShot", shot);
            });
            // Both variables start at -1, so a 0 read back for logoFont shows a value was written
            // rather than left unset.
            var r = PlayIntoMinigame("VAR logoIcon = -1\nVAR logoFont = -1\nReed: Ready? # X_e4_01\nMINIGAME START:E4_MG_Logo # X_e4_mg\nReed: Nice logo. # X_e4_02\n-> END", new[] { "e4_01", "e4_mg", "e4_02" });
            var logo = (LogoDesign)Scr_MinigameControl.Instance;
            EngineLoop.RunFrames(5);

            // Only the Icon layer ends up on index 2; Font keeps index 0, which gives the expected
            // (2, 0).
            Pick(2);
            logo.CheckConfirm(); // the done button, then the confirm menu's yes
            logo.ConfirmDone();
            Assert.True(EngineLoop.RunUntil(() => r.SubtitleText == "Nice logo.", 600));
            // logoFont reads 0 rather than -1, so a layer that was never changed still hands its
            // current index to the story.
            Assert.Equal((2, 0), ((int)r.Ink.InkStory.variablesState["logoIcon"], (int)r.Ink.InkStory.variablesState["logoFont"]));
            Assert.Empty(EngineLoop.CaughtExceptions);
        }
    }
}
