/*
 * Coroutine helpers that animate UI and transforms: fading a CanvasGroup or every Image and
 * TextMeshPro text under a RectTransform, and moving or resizing a target along an AnimationCurve.
 * Each loop samples the curve at elapsed time divided by duration, applies the value, then adds
 * the frame's delta time, and after passing duration snaps to the exact end value, since the last
 * sample usually falls short of it. Each loop checks Mgr_PlayState.IsPaused and yields one extra
 * frame when it is set. They are meant to run through StartCoroutine.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Dratavex
{
    public static class CoroutineAnimations
    {
        /// <summary>
        /// Sets alpha on every Image and TextMeshProUGUI on target and below it, inactive ones
        /// included, keeping each color's RGB.
        /// </summary>
        public static void SetAllUIAlpha(RectTransform target, float value)
        {
            // get all children
            Image[] childImages = target.GetComponentsInChildren<Image>(true);
            TextMeshProUGUI[] childText = target.GetComponentsInChildren<TextMeshProUGUI>(true);

            // set alpha to show
            foreach (Image image in childImages)
            {
                image.color = new Color(image.color.r, image.color.g, image.color.b, value);
            }
            foreach (TextMeshProUGUI text in childText)
            {
                text.color = new Color(text.color.r, text.color.g, text.color.b, value);
            }
        }

        public static IEnumerator FadeCanvasGroup(bool toTransparent, CanvasGroup target, float duration, AnimationCurve curve = null, float waitTime = 0f, bool pausable = false, bool ignoreTimeScale = false)
        {
            // The default curve runs linearly from 0 at time 0 to 1 at time 1.
            if (curve == null)
            {
                curve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
            }

            float time = 0;
            float evalFactor = 1f / duration;

            // The start alpha is applied before the initial wait, so the target sits fully visible
            // or hidden during it.
            target.alpha = (toTransparent) ? 1 : 0;

            // The pausable wait counts GameTime, the other scaled time; ignoreTimeScale affects
            // only the loop below, not this wait.
            yield return pausable ? (object)(new PausableWaitForSeconds(waitTime)) : new WaitForSeconds(waitTime);

            while (time <= duration)
            {
                if (Mgr_PlayState.IsPaused())
                {
                    // This adds one frame of delay; the step below still runs and still adds delta
                    // time.
                    yield return new WaitForEndOfFrame();
                }

                float newAlpha = 0;
                // With duration 2 and time 0.5 the curve is sampled at 0.25; a fade to transparent
                // inverts it, so a linear curve gives alpha 0.75 there.
                newAlpha = curve.Evaluate(time * evalFactor);
                if (toTransparent)
                {
                    newAlpha = 1 - newAlpha;
                }

                // Time advances after sampling, so the first frame uses the curve value at 0.
                time += ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
                target.alpha = newAlpha;
                yield return new WaitForEndOfFrame();
            }

            float finalAlpha = (toTransparent) ? 0 : 1;
            target.alpha = finalAlpha;
        }

        /// <summary>
        /// Works like FadeCanvasGroup on each Image and text color below target; components are
        /// collected once at the start, so children added during the fade are untouched. curve has
        /// no default here and the loop always uses scaled delta time.
        /// </summary>
        public static IEnumerator FullFadeAllChildrenRectTransform(bool toTransparent, RectTransform target, float duration, AnimationCurve curve, float waitTime = 0f, bool pausable = false)
        {
            Debug.Log("fade all in " + target.name + (toTransparent ? " to 0f" : " to 1f"));
            // get all children
            Image[] childImages = target.GetComponentsInChildren<Image>(true);
            TextMeshProUGUI[] childText = target.GetComponentsInChildren<TextMeshProUGUI>(true);

            float time = 0;
            float evalFactor = 1f / duration;

            // set alpha to show
            foreach (Image image in childImages)
            {
                image.color = new Color(image.color.r, image.color.g, image.color.b, (toTransparent) ? 1f : 0f);
            }
            foreach (TextMeshProUGUI text in childText)
            {
                text.color = new Color(text.color.r, text.color.g, text.color.b, (toTransparent) ? 1f : 0f);
            }

            yield return pausable ? (object)(new PausableWaitForSeconds(waitTime)) : new WaitForSeconds(waitTime);

            // time is in seconds
            while (time <= duration)
            {
                if (Mgr_PlayState.IsPaused())
                {
                    yield return new WaitForEndOfFrame();
                }

                float newAlpha = 0;
                newAlpha = curve.Evaluate(time * evalFactor);
                if (toTransparent)
                {
                    newAlpha = 1 - newAlpha;
                }

                time += Time.deltaTime;
                foreach (Image image in childImages)
                {
                    image.color = new Color(image.color.r, image.color.g, image.color.b, newAlpha);
                }
                foreach (TextMeshProUGUI text in childText)
                {
                    text.color = new Color(text.color.r, text.color.g, text.color.b, newAlpha);
                }
                yield return new WaitForEndOfFrame();
            }

            // Snaps every collected component to the end alpha.
            float finalAlpha = (toTransparent) ? 0 : 1;
            foreach (Image image in childImages)
            {
                image.color = new Color(image.color.r, image.color.g, image.color.b, finalAlpha);
            }
            foreach (TextMeshProUGUI text in childText)
            {
                text.color = new Color(text.color.r, text.color.g, text.color.b, finalAlpha);
            }
        }

        /// <summary>
        /// Start is read on the coroutine's first step, and each position is start plus the offset
        /// to goTo scaled by the curve, so curve values outside 0 to 1 overshoot or fall short.
        /// </summary>
        public static IEnumerator MoveRectTransform(Vector2 goTo, RectTransform target, float duration, AnimationCurve curve, float waitTime = 0f)
        {
            float time = 0;
            float evalFactor = 1f / duration;
            Vector2 start = target.anchoredPosition;
            Vector2 jump = goTo - start;

            while (time <= duration)
            {
                if (Mgr_PlayState.IsPaused())
                {
                    Debug.Log("pasued");
                    yield return new WaitForEndOfFrame();
                }

                float progress = 0;
                progress = curve.Evaluate(time * evalFactor);
                time += Time.deltaTime;

                target.anchoredPosition = new Vector2(start.x + jump.x * progress, start.y + jump.y * progress);
                yield return new WaitForEndOfFrame();
            }

            // Lands exactly on goTo whatever the last curve value was.
            target.anchoredPosition = new Vector2(start.x + jump.x, start.y + jump.y);
        }

        /// <summary>
        /// Same scheme as MoveRectTransform, applied to localPosition in three dimensions.
        /// </summary>
        public static IEnumerator MoveTransform(Vector3 goTo, Transform target, float duration, AnimationCurve curve, float waitTime = 0f)
        {
            float time = 0;
            float evalFactor = 1f / duration;
            Vector3 start = target.localPosition;
            Vector3 jump = goTo - start;

            while (time <= duration)
            {
                if (Mgr_PlayState.IsPaused())
                {
                    Debug.Log("pasued");
                    yield return new WaitForEndOfFrame();
                }

                float progress = 0;
                progress = curve.Evaluate(time * evalFactor);
                time += Time.deltaTime;

                target.localPosition = new Vector3(start.x + jump.x * progress, start.y + jump.y * progress, start.z + jump.z * progress);
                yield return new WaitForEndOfFrame();
            }

            target.localPosition = new Vector3(start.x + jump.x, start.y + jump.y, start.z + jump.z);
        }

        /// <summary>
        /// Interpolates sizeDelta the same way; the start size is read before the initial wait, so
        /// size changes made during the wait are overwritten.
        /// </summary>
        public static IEnumerator ScaleRectTransform(Vector2 goTo, RectTransform target, float duration, AnimationCurve curve, float waitTime = 0f, bool pausable = false)
        {
            float time = 0;
            float evalFactor = 1f / duration;
            Vector2 start = target.sizeDelta;
            Vector2 jump = goTo - start;

            yield return pausable ? (object)(new PausableWaitForSeconds(waitTime)) : new WaitForSeconds(waitTime);

            while (time <= duration)
            {
                if (Mgr_PlayState.IsPaused())
                {
                    yield return new WaitForEndOfFrame();
                }
                float progress = 0;
                progress = curve.Evaluate(time * evalFactor);
                time += Time.deltaTime;

                target.sizeDelta = new Vector2(start.x + jump.x * progress, start.y + jump.y * progress);
                yield return new WaitForEndOfFrame();
            }

            target.sizeDelta = new Vector2(start.x + jump.x, start.y + jump.y);
        }
    }
}
