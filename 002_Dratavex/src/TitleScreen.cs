/*
 * Runs the opening sequence of fading screens. Start streams in the background textures, then
 * activates the held objects and tells Mgr_LevelFlow the scene can be revealed. Each NextScreen
 * call crossfades from the current CanvasGroup to the next. On reaching the last screen it holds
 * for waitTime, fades it out and starts a new game.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;

public class TitleScreen : MonoBehaviour
{
    public float fadeTime = 1.0f;
    public float waitTime = 3.0f;

    public GameObject backgroundHolder;
    public GameObject[] thingsToActivateWhenReady;

    public List<CanvasGroup> screens;
    private int screenIndex = 0;
    private bool canProgress = true;

    private void Awake()
    {
        // Every screen after the first starts transparent; the first keeps its authored alpha.
        for(int i = 1; i < screens.Count; i++)
        {
            screens[i].alpha = 0.0f;
        }
    }

    public void NextScreen()
    {
        // canProgress blocks new calls while a fade runs and stays false after the last screen, so
        // NextScreen cannot step past the end.
        if (!canProgress)
            return;

        StartCoroutine(FadeToNextScreen());
    }

    IEnumerator FadeToNextScreen()
    {
        canProgress = false;

        float t = 0.0f;

        while(t < fadeTime)
        {
            t += Time.deltaTime;
            // Lerp clamps, so alpha falls from 1 to 0: with fadeTime 1 and t at 0.25 it is 0.75,
            // and any overshoot ends at exactly 0.
            screens[screenIndex].alpha = Mathf.Lerp(0.0f, 1.0f, 1.0f - t / fadeTime);
            yield return null;
        }

        t = 0.0f;
        screenIndex++;

        while (t < fadeTime)
        {
            t += Time.deltaTime;
            screens[screenIndex].alpha = Mathf.Lerp(0.0f, 1.0f, t / fadeTime);
            yield return null;
        }

        if(screenIndex == screens.Count - 1)
        {
            t = 0;
            while (t < waitTime)
            {
                yield return null;
                t += Time.deltaTime;
            }
            t = 0.0f;

            while (t < fadeTime)
            {
                t += Time.deltaTime;
                screens[screenIndex].alpha = Mathf.Lerp(0.0f, 1.0f, 1.0f - t / fadeTime);
                yield return null;
            }

            Mgr_LevelFlow.Instance.NewGame();
        }
        else
        {
            canProgress = true;
        }
    }





    private void Start()
    {
        StartCoroutine(I_LoadTitle());
    }

    private IEnumerator I_LoadTitle()
    {
        // Objects are activated only after every background texture reports loaded.
        yield return I_WaitForTextureStream();

        foreach (var obj in thingsToActivateWhenReady)
            obj.SetActive(true);

        Mgr_LevelFlow.Instance.ReadyToRevealNewScene();
    }

    private IEnumerator I_WaitForTextureStream()
    {
        HashSet<Texture2D> backgroundTextures = View.GetAllSpriteTexturesInChildren(backgroundHolder);

        foreach (var tex in backgroundTextures)
            View.LoadOrUnloadTexture(tex, true);

        while (!View.AreTexturesLoaded(backgroundTextures)) {
            yield return null;
        }

    }
}
