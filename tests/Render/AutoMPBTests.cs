/*
 * Checks that a RoundRectAuto renders through its own copy of the shared RoundRectAuto material.
 * The first frame fills that copy from the component's fields. A field changed later reaches the
 * copy on the next frame, while the shared material keeps its own value.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests.Render
{
    // The menus' rounded rectangles (UiElement, PauseTabIcon): AutoMPB_UI pushes [ShaderProperty]
    // fields into the image's own material copy when they change.
    public class AutoMPBTests : EngineTest
    {
        [Fact]
        public void RoundRectAutoPushesAChangedFieldIntoItsMaterial()
        {
            var shared = new Material(Shader.Find("RoundRectAuto"));
            EngineLoop.ResourceObjects["RoundRectAuto"] = shared;
            var canvas = new GameObject("Canvas", typeof(RectTransform), typeof(Canvas));
            var shape = new GameObject("Tab", typeof(RectTransform));
            shape.transform.SetParent(canvas.transform);
            ((RectTransform)shape.transform).sizeDelta = new Vector2(200, 80);
            var rect = shape.AddComponent<RoundRectAuto>();
            rect.stroke = 10;

            EngineLoop.RunFrame();
            var mat = shape.GetComponent<Image>().materialForRendering;
            Assert.NotSame(shared, mat);
            // Values after one frame with only stroke set: radius 50, width 200 from the
            // sizeDelta, and margin 13.
            Assert.Equal(50f, mat.GetFloat("_Radius"));
            Assert.Equal(200f, mat.GetFloat("_SizeW"));
            Assert.Equal(13f, mat.GetFloat("_Margin"));

            rect.radius = 20;
            EngineLoop.RunFrame();
            Assert.Equal(20f, mat.GetFloat("_Radius"));
            // Only the copy took the change; the shared material still reads 0.
            Assert.Equal(0f, shared.GetFloat("_Radius"));
        }
    }
}
