using UnityEngine;
using Xunit;

namespace Tests.Render
{
    /// <summary>SimpleLayoutGroup lays out its children side by side in the UI's layout pass.</summary>
    public class SimpleLayoutGroupTests : EngineTest
    {
        [Fact]
        public void FlexibleChildrenShareTheSurplusAndKeepTheSpacingBetweenThem()
        {
            var group = new GameObject("Prompts", typeof(RectTransform)).AddComponent<SimpleLayoutGroup>();
            ((RectTransform)group.transform).sizeDelta = new Vector2(200f, 50f);
            (group.childForceExpandWidth, group.spacing) = (true, 10f);
            var children = new RectTransform[2];
            for (int i = 0; i < 2; i++)
            {
                children[i] = (RectTransform)new GameObject("Prompt" + i, typeof(RectTransform)).transform;
                children[i].SetParent(group.transform, false);
                children[i].sizeDelta = new Vector2(40f, 20f);
            }
            EngineLoop.RunFrame();
            // 200 less two children of 40 and their spacing of 10 leaves 100, which the children share.
            Assert.Equal((90f, 90f), (children[0].sizeDelta.x, children[1].sizeDelta.x));
            Assert.Equal(100f, children[1].anchoredPosition.x - 90f * children[1].pivot.x);
        }
    }
}
