using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests.MusicGames
{
    // Job 22: story minigames hand their result to the story. (InterviewMinigame's pause and resume
    // are in MinigameControlTests.)
    public class StoryMinigameTests : EngineTest
    {
        public StoryMinigameTests() => MinigameScene.BuildRig();

        // The vending machine: pushing it enough times drops the chosen snack, which the story reads
        // back from "gotTreat", and the minigame exits.
        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void VendingMachineDropsTheSnackIntoTheStory(bool chooseCandy)
        {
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
    }
}
