/*
 * Builds shots in the hierarchy the scene uses and reads the "draw layers" buffer that each
 * LayerEffectRenderer attaches after everything on its camera. One test shows that layers draw by
 * ascending sortingOrder and that the list is cached until refreshActiveShots rebuilds it. The
 * other shows that renderers register in build order, that later cameras get greater depth, and
 * that a timeline-controlled shot at zero blend removes its buffer.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Rendering;
using Xunit;

namespace Tests.Render
{
    // Each shot's camera carries a LayerEffectRenderer that composites the shot's layers
    // into a command buffer, in sort order.
    public class LayerEffectRendererTests : EngineTest
    {
        /// <summary>
        /// Holds the View of the most recently built shot; the fade-out test relies on it being the
        /// second shot.
        /// </summary>
        View shot;
        LayerEffectRenderer compositor;

        // SCENE_MASTER / Views / Shot (View) / CameraController / Camera, as the scene holds a shot.
        LayerEffectRenderer BuildShot(string name, params (string layer, int order)[] layers)
        {
            // Reuses an existing SCENE_MASTER so several shots share one root, though each call
            // adds its own Views object.
            var master = GameObject.Find("SCENE_MASTER") ?? new GameObject("SCENE_MASTER");
            var views = new GameObject("Views");
            views.transform.SetParent(master.transform);
            var shotObject = new GameObject(name);
            shotObject.transform.SetParent(views.transform);
            shot = shotObject.AddComponent<View>();
            foreach (var (layer, order) in layers)
            {
                var art = new GameObject(layer).AddComponent<SpriteRenderer>();
                art.transform.SetParent(shotObject.transform);
                art.sharedMaterial = new Material(Shader.Find("Sprites/Default"));
                art.sortingOrder = order;
            }
            var holder = new GameObject("CameraController");
            holder.transform.SetParent(shotObject.transform);
            var cam = new GameObject("Camera");
            cam.transform.SetParent(holder.transform);
            cam.AddComponent<Camera>();
            cam.AddComponent<Scr_CamController>();
            return cam.AddComponent<LayerEffectRenderer>();
        }

        static List<string> Drawn(LayerEffectRenderer renderer)
        {
            // Single throws unless exactly one buffer of this name is attached, so a second
            // attachment also fails the test.
            var buffer = renderer.myCam.GetCommandBuffers(CameraEvent.AfterEverything).Single(b => b.name == "draw layers");
            // The command buffer keeps its recorded commands as strings in a private _commands
            // field, read here through reflection.
            var commands = (List<string>)typeof(CommandBuffer).GetField("_commands", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(buffer);
            // Substring(13) drops the 13-character "DrawRenderer " prefix, so "DrawRenderer Sky"
            // yields "Sky".
            return commands.Where(c => c.StartsWith("DrawRenderer ")).Select(c => c.Substring(13)).ToList();
        }

        public LayerEffectRendererTests()
        {
            // The list is static, so renderers from earlier tests would otherwise still be in it.
            LayerEffectRenderer.activeLayerEffectRenderers.Clear(); // empty at a process's start
            var input = new GameObject("Input");
            var master = new GameObject("Scr_InputMaster");
            master.transform.SetParent(input.transform);
            master.AddComponent<Scr_InputMaster>().enabled = false;
        }

        [Fact]
        public void LayersDrawInSortOrderAndRefreshPicksUpANewOrder()
        {
            compositor = BuildShot("Shot 1", ("Sky", 0), ("Front", 5), ("Back", -3), ("Middle", 0));
            EngineLoop.RunFrame();
            // Back -3, then Sky 0 and Middle 0 in the order they were built, then Front 5.
            Assert.Equal(new[] { "Back", "Sky", "Middle", "Front" }, Drawn(compositor));

            LayerEffectRenderer.RedundantlySetSortOrder(GameObject.Find("Back"), 10);
            EngineLoop.RunFrame();
            Assert.Equal("Back", Drawn(compositor)[0]); // each frame replays the cached list

            LayerEffectRenderer.refreshActiveShots();
            // After the refresh, Back at 10 sorts after Front at 5.
            Assert.Equal(new[] { "Sky", "Middle", "Front", "Back" }, Drawn(compositor));
            Assert.Empty(EngineLoop.CaughtExceptions);
        }

        [Fact]
        public void LaterShotsDrawOverEarlierOnesAndAFadedOutShotDropsItsBuffer()
        {
            var first = BuildShot("Shot 1", ("A", 0));
            var second = BuildShot("Shot 2", ("B", 0));
            EngineLoop.RunFrame();
            Assert.Equal(new[] { first, second }, LayerEffectRenderer.activeLayerEffectRenderers);
            Assert.True(second.myCam.depth > first.myCam.depth);

            // Here shot is the second shot, because it was built last.
            shot.timelineControlledView = true;
            shot.currentBlend = 0f;
            EngineLoop.RunFrame();
            Assert.Empty(second.myCam.GetCommandBuffers(CameraEvent.AfterEverything));
            Assert.Single(first.myCam.GetCommandBuffers(CameraEvent.AfterEverything));
        }
    }
}
