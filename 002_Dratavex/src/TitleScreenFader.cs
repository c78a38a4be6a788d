/*
 * Fades a black image by evaluating the curve from 1 down to 0 over fadeTime in unscaled time. The
 * fade runs at Start and again after every scene load until the object is destroyed.
 */
using System.Collections;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class TitleScreenFader : MonoBehaviour
{
    [Header("Fading")] [SerializeField] public Image fadeImg;
    [SerializeField] public float fadeTime;
    [SerializeField] public AnimationCurve fadeAnimCurve;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Start()
    {
        SceneManager.sceneLoaded += this.OnSceneLoaded;
        this.StartCoroutine(this.I_FadeIn());
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        this.StartCoroutine(this.I_FadeIn());
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public IEnumerator I_FadeIn()
    {
        var t = 0f;
        while (t < this.fadeTime)
        {
            t = Mathf.Clamp(t + Time.unscaledDeltaTime, 0f, this.fadeTime);
            // Clamping t means the last pass reads the curve at exactly 0. With a fadeTime of 2,
            // the curve is read at 0.75 after 0.5 seconds.
            var alpha = this.fadeAnimCurve.Evaluate(1f - t / this.fadeTime);
            this.fadeImg.color = new Color(0f, 0f, 0f, alpha);
            yield return null;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnDestroy()
    {
        // Removing the handler stops scene loads from starting coroutines on a destroyed object.
        SceneManager.sceneLoaded -= this.OnSceneLoaded;
    }
}
