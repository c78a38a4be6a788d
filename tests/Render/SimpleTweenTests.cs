/*
 * Runs a SimpleTweenScale from 1 to 2 over one second after a 0.2 s delay, in 0.1 s frames, with a
 * pause through Mgr_PlayState halfway.
 */
using UnityEngine;
using Xunit;

namespace Tests.Render
{
    // The simple tweens run on GameTime, so a paused game holds them where they are.
    public class SimpleTweenTests : EngineTest
    {
        [Fact]
        public void ScaleTweenRunsOverGameTimeAndHoldsWhilePaused()
        {
            new GameObject("GameTime").AddComponent<GameTime>();
            var playState = new GameObject("Mgr_PlayState").AddComponent<Mgr_PlayState>();
            var badge = new GameObject("Badge");
            badge.SetActive(false);
            var scale = badge.AddComponent<SimpleTweenScale>();
            scale.startScale = 1f;
            scale.endScale = 2f;
            scale.duration = 1f;
            scale.delay = 0.2f;
            scale.runAutomatically = true;
            badge.SetActive(true);

            EngineLoop.RunFrames(7, 0.1f);
            // Seven frames are 0.7 s; less the 0.2 s delay that is 0.5 s of a 1 s tween, so the
            // scale is near 1.5.
            Assert.InRange(badge.transform.localScale.x, 1.45f, 1.55f);

            playState.CallPause();
            EngineLoop.RunFrames(5, 0.1f);
            Assert.InRange(badge.transform.localScale.x, 1.45f, 1.55f);

            playState.CallUnPause();
            EngineLoop.RunFrames(8, 0.1f);
            // Eight more frames add 0.8 s, which takes the tween past its end: exactly 2, with the
            // component disabled.
            Assert.Equal(2f, badge.transform.localScale.x);
            Assert.False(scale.enabled);
        }
    }
}
