/*
 * Checks the singleton rule of SingletonAsset on a minimal subclass: once the instance is cleared,
 * the first asset created becomes Instance, a second one does not take its place, and only
 * SetInstance replaces it.
 */
using Beak;
using UnityEngine;
using Xunit;

namespace Tests.Core
{
    public class GameConfig : SingletonAsset<GameConfig> { public int volume; }

    public class BeakTests : EngineTest
    {
        [Fact]
        public void FirstEnabledAssetBecomesInstanceUntilReplaced()
        {
            GameConfig.SetInstance(null);
            Assert.False(GameConfig.Exists);
            var first = ScriptableObject.CreateInstance<GameConfig>();
            var second = ScriptableObject.CreateInstance<GameConfig>();
            Assert.True(GameConfig.Exists);
            Assert.Same(first, GameConfig.Instance);
            GameConfig.SetInstance(second);
            Assert.Same(second, GameConfig.Instance);
        }
    }
}
