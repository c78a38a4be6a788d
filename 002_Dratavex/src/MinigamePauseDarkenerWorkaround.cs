/*
 * Holds a blur-and-darken reference, a 0.2-second fade time and a coroutine slot for pause-menu
 * open and close handlers. The handlers all have empty bodies, and FadeTo_Coroutine returns null.
 */
using System.Collections;
using UnityEngine;

public class MinigamePauseDarkenerWorkaround : MonoBehaviour
{
    public const float fadeTime = 0.2f;

    public WholeShotBlurAndDarkenPseudograb blurAndDarkenPseudograb;

    public Coroutine blurCoroutine;

    public void OnEnable()
    {
    }

    public void OnDisable()
    {
    }

    public void OnPauseMenuOpened()
    {
    }

    public void OnPauseMenuClosed(bool closeAll)
    {
    }

    public void FadeTo(float amount)
    {
    }

    public IEnumerator FadeTo_Coroutine(float amount)
    {
        return default(IEnumerator);
    }
}
