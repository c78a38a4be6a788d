// Stand-in for DOTween (Demigiant, namespace DG.Tweening): the calls the game makes
// (DOVirtual.Float, SetUpdate, DOTween.Kill). Tweens advance with the engine's frames
// (EngineLoop.PostUpdate) along DOTween's default ease (OutQuad), on scaled or unscaled time.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback<in T>(T value);

    /// <summary>A running tween: elapsed time over a duration, eased, applied each frame.</summary>
    public abstract class Tween
    {
        internal float duration;
        internal float elapsed;
        internal bool isIndependentUpdate;
        internal bool active = true;

        /// <summary>Applies the eased fraction (0..1) to what the tween drives.</summary>
        internal abstract void Apply(float easedFraction);

        /// <summary>DOTween's default ease, Ease.OutQuad.</summary>
        internal static float OutQuad(float t)
        {
            return 1f - (1f - t) * (1f - t);
        }

        internal void Advance(float dt)
        {
            elapsed += dt;
            float t = duration <= 0f ? 1f : Mathf.Clamp01(elapsed / duration);
            Apply(OutQuad(t));
            if (t >= 1f) active = false;
        }
    }

    public class Tweener : Tween
    {
        internal Action<float> applyFraction;

        internal override void Apply(float easedFraction)
        {
            applyFraction(easedFraction);
        }
    }

    public static class DOVirtual
    {
        /// <summary>Calls onVirtualUpdate each frame with the eased value from 'from' to 'to'.</summary>
        public static Tweener Float(float from, float to, float duration, TweenCallback<float> onVirtualUpdate)
        {
            var t = new Tweener
            {
                duration = duration,
                applyFraction = f => onVirtualUpdate(from + (to - from) * f),
            };
            DOTween.Add(t);
            return t;
        }
    }

    public static class TweenSettingsExtensions
    {
        /// <summary>true: the tween runs on unscaled time (ignores Time.timeScale).</summary>
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
        {
            if (t != null) t.isIndependentUpdate = isIndependentUpdate;
            return t;
        }
    }

    public static class DOTween
    {
        private static readonly List<Tween> tweens = new List<Tween>();
        private static bool hooked;

        internal static void Add(Tween t)
        {
            if (!hooked)
            {
                hooked = true;
                EngineLoop.PostUpdate += Update;
                EngineLoop.Resetting += OnResetting;
            }
            tweens.Add(t);
        }

        /// <summary>Kills the tweens whose target or id is targetOrId; returns how many were killed.
        /// The only tweens made here are DOVirtual ones, which have neither, so none match.</summary>
        public static int Kill(object targetOrId, bool complete = false)
        {
            return 0;
        }

        private static void Update()
        {
            foreach (var t in tweens.ToArray())
            {
                if (!t.active) continue;
                try
                {
                    t.Advance(t.isIndependentUpdate ? Time.unscaledDeltaTime : Time.deltaTime);
                }
                catch (Exception e)
                {
                    // Like DOTween's safe mode: a failing tween is logged and killed.
                    t.active = false;
                    Debug.LogWarning("DOTween: a tween callback threw and the tween was killed: " + e);
                }
            }
            tweens.RemoveAll(t => !t.active);
        }

        private static void OnResetting()
        {
            tweens.Clear();
            EngineLoop.PostUpdate -= Update;
            EngineLoop.Resetting -= OnResetting;
            hooked = false;
        }
    }
}
