using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Host.SplashScene;
using static Tests.MusicGames.MinigameScene;

namespace Tests.MusicGames
{
    // Job 22: story minigames hand their result to the story. (InterviewMinigame's pause and resume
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
            var variables = new GameObject("InkVariables");
            variables.SetActive(false);
            var dictionary = variables.AddComponent<SerializableDictionarySELRAVEX>();
            typeof(SerializableDictionarySELRAVEX).GetField("m_stringObjectDictionary", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .SetValue(dictionary, new StringObjectDictionary());
            dictionary.StringObjectDictionary["buyTreat"] = "candy";
            variables.AddComponent<Mgr_InkVariables>();
            variables.SetActive(true);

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
            machine.snacks = new List<Snack> { chooseCandy ? candy : soda };
            int exits = 0;
            Mgr_PlayState.onExitMinigame += () => exits++;
            Mgr_PlayState.Instance.GameState = Mgr_PlayState.GameStates.InMinigame;
            EngineLoop.RunFrame();

            if (chooseCandy) machine.ChooseSnack(candy);
            while (exits == 0 && machine.pushCount < 10)
                machine.PushMachine();

            Assert.Equal(machine.pushGoalCount, machine.pushCount);
            Assert.Equal(chooseCandy ? "candy" : "soda", dictionary.StringObjectDictionary["gotTreat"]);
            Assert.Equal(1, exits);
            Assert.Equal(Mgr_PlayState.GameStates.Playing, Mgr_PlayState.Instance.GameState);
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
                var roulettes = (IList)typeof(LogoDesign).GetField("roulettes", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(logo);
                var sprite = Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), Vector2.zero);
                foreach (var layer in new[] { "Icon", "Font" })
                {
                    var entry = Activator.CreateInstance(roulettes.GetType().GetGenericArguments()[0]);
                    SetField(entry, "rouletteInstance", Roulette(multi, layer, "a", "b", "c"));
                    SetField(entry, "renderer", Part<SpriteRenderer>(logo.gameObject, layer + "Layer"));
                    SetField(entry, "sprites", new List<Sprite> { sprite, sprite, sprite });
                    SetField(entry, "inkSaveStr", "logo" + layer);
                    roulettes.Add(entry);
                }
                SetField(logo, "mainMultiRoulette", multi.AddComponent<UiMultiRoulette>());
                SetField(logo, "confirmMenu", confirm.GetComponentInChildren<UiMultiRoulette>());
                SetField(logo, "confirmScreen", confirm);
                var shot = Part<View>(logo.gameObject, "LogoShot");
                shot.Cam = shot.gameObject.AddComponent<Camera>();
                SetField(logo, "mainShot", shot);
            });
            var r = PlayIntoMinigame("VAR logoIcon = -1\nVAR logoFont = -1\nReed: Ready? # X_e4_01\nMINIGAME START:E4_MG_Logo # X_e4_mg\nReed: Nice logo. # X_e4_02\n-> END", new[] { "e4_01", "e4_mg", "e4_02" });
            var logo = (LogoDesign)Scr_MinigameControl.Instance;
            Scr_InputMaster.Instance.EnableMap("Default", false);
            EngineLoop.RunFrames(5);

            Pick(2);
            logo.CheckConfirm(); // the done button, then the confirm menu's yes
            logo.ConfirmDone();
            Assert.True(EngineLoop.RunUntil(() => r.SubtitleText == "Nice logo.", 600));
            Assert.Equal((2, 0), ((int)r.Ink.InkStory.variablesState["logoIcon"], (int)r.Ink.InkStory.variablesState["logoFont"]));
            Assert.Empty(EngineLoop.CaughtExceptions);
        }
    }
}
