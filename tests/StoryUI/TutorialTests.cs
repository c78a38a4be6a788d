using UnityEngine;
using Xunit;

namespace Tests.StoryUI
{
    public class TutorialTests : EngineTest
    {
        static GameObject TutorialPrefab(string name)
        {
            var go = new GameObject(name, typeof(RectTransform));
            go.SetActive(false);
            go.AddComponent<CanvasGroup>();
            var tutorial = go.AddComponent<Tutorial>();
            foreach (var button in new[] { "leftButton", "rightButton", "continueButton" })
                StoryUIRig.Set(tutorial, button, new GameObject(button, typeof(RectTransform)).AddComponent<CanvasGroup>());
            StoryUIRig.Set(tutorial, "canvasGroup", go.GetComponent<CanvasGroup>());
            var page = new GameObject("Page", typeof(RectTransform)).AddComponent<CanvasGroup>();
            page.transform.SetParent(go.transform, false);
            ((System.Collections.Generic.List<CanvasGroup>)typeof(Tutorial).GetField("pages", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(tutorial)).Add(page);
            go.SetActive(true);
            return go;
        }

        [Fact]
        public void AQueuedTutorialIsShownAndTheNextWaitsUntilItFinishes()
        {
            StoryUIRig.Managers();
            var tutorials = Mgr_Tutorials.Instance;
            var first = TutorialPrefab("HowToChoose");
            var second = TutorialPrefab("HowToRewind");

            tutorials.QueueTutorial(first);
            tutorials.QueueTutorial(second);
            EngineLoop.RunFrames(90);

            var canvas = GameObject.Find("Tutorial Canvas").transform;
            Assert.Equal(1, canvas.childCount);
            var shown = canvas.GetChild(0).GetComponent<Tutorial>();
            Assert.Equal("HowToChoose(Clone)", shown.name);
            Assert.True(shown.isEnabled);
            Assert.Equal(1f, shown.GetComponent<CanvasGroup>().alpha);

            shown.FinishTutorial();
            EngineLoop.RunFrames(150);
            Assert.True(shown == null);
            Assert.Equal("HowToRewind(Clone)", canvas.GetChild(0).name);
            Assert.True(canvas.GetChild(0).GetComponent<Tutorial>().isEnabled);
        }
    }
}
