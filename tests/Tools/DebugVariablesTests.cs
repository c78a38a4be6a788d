/*
 * Tests the debug panel's Ink variable editor on a story with an int and a bool variable. Field
 * prefabs for each variable type are registered in Resources, and the debug tools build a list of
 * fields under VariableContainer. The test checks that editing a field writes to the story and
 * that a change made in the story shows in its field.
 */
using TMPro;
using Tests.StoryCore;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests.Tools
{
    /// <summary>The debug panel's Ink variable editor (Mgr_DebugTools, Helper_VarChanger).</summary>
    public class DebugVariablesTests : EngineTest
    {
        /// <summary>A variable field prefab as Resources holds it: the changer, its label and its control.</summary>
        static void FieldPrefab(string name, Helper_VarChanger.VarType type)
        {
            // Builds the prefab with a Label child and a Toggle for a bool or a TMP input field
            // otherwise, registered under the name the tools load, such as varIntField.
            var prefab = new GameObject(name);
            var changer = prefab.AddComponent<Helper_VarChanger>();
            changer.varType = type;
            var label = new GameObject("Label");
            label.transform.SetParent(prefab.transform);
            label.AddComponent<TextMeshProUGUI>();
            if (type == Helper_VarChanger.VarType.Bool) changer.Toggle = prefab.AddComponent<Toggle>();
            else changer.StringField = prefab.AddComponent<TMP_InputField>();
            EngineLoop.ResourceObjects[name] = prefab;
        }

        [Fact]
        public void TheVariableFieldsEditTheStoryAndFollowIt()
        {
            var r = StoryRig.Build("VAR visits = 2\nVAR metReed = false\nReed: Morning. # X_v_01\n-> END\n", new[] { "v_01" });
            Assert.True(EngineLoop.RunUntil(() => r.SubtitleText == "Morning.", 600));
            FieldPrefab("varIntField", Helper_VarChanger.VarType.Int);
            FieldPrefab("varBoolField", Helper_VarChanger.VarType.Bool);
            FieldPrefab("varStringField", Helper_VarChanger.VarType.String);
            // IsDebugBuild is set before the canvas is enabled, so the tools treat this as a debug
            // build.
            Mgr_Build.Instance.IsDebugBuild = true;
            var debugCanvas = new GameObject("DebugCanvas");
            debugCanvas.SetActive(false);
            var tools = debugCanvas.AddComponent<Mgr_DebugTools>();
            tools.VariableContainer = new GameObject("Variables").transform;
            Host.SplashScene.SetField(tools, "debugPanelsRoot", new GameObject("Panels"));
            debugCanvas.SetActive(true);

            tools.BuildDebugVariableList();
            // Each field is named after its Ink variable.
            var visits = tools.VariableContainer.Find("visits").GetComponent<Helper_VarChanger>();
            var metReed = tools.VariableContainer.Find("metReed").GetComponent<Helper_VarChanger>();
            Assert.Equal("2", visits.StringField.text);
            Assert.Equal("visits", visits.transform.Find("Label").GetComponent<TextMeshProUGUI>().text);

            visits.StringField.text = "7";
            // ModifyInt reads the edited text and is expected to store 7 in the story.
            visits.ModifyInt(visits.StringField);
            Assert.Equal(7, (int)r.Ink.InkStory.variablesState["visits"]);
            // The change is made on the story side only, so the toggle is expected to follow it
            // without any call.
            r.Ink.InkStory.variablesState["metReed"] = true;
            Assert.True(metReed.Toggle.isOn);
            Assert.Empty(EngineLoop.CaughtExceptions);
        }
    }
}
