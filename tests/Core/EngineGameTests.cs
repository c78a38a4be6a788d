/*
 * Runs one scene load through the engine loop and checks that an object with DontDestroy moves to
 * the DontDestroyOnLoad scene and survives, while an ordinary spinning cube is destroyed.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests.Core
{
    public class EngineGameTests : EngineTest
    {
        [Fact]
        public void DontDestroyKeepsItsObjectAcrossASceneLoad()
        {
            var kept = new GameObject("Managers");
            kept.AddComponent<DontDestroy>();
            var spinner = new GameObject("Cube").AddComponent<SpinCube>();
            spinner.speed = 90f;

            // Thirty frames of 1/30 s at 90 degrees per second turn the cube about 90 degrees,
            // which shows it was live before the load.
            EngineLoop.RunFrames(30, 1f / 30f);
            Assert.InRange(spinner.transform.eulerAngles.y, 89f, 91f);

            SceneManager.LoadScene("Title");
            EngineLoop.RunFrame();

            Assert.Equal("Title", SceneManager.GetActiveScene().name);
            Assert.True(kept != null);
            Assert.Equal("DontDestroyOnLoad", kept.scene.name);
            Assert.True(spinner == null);
        }
    }
}
