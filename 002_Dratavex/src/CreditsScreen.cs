/*
 * Runs the credits scene. Start hands two callbacks to the CreditsTMP roll and hides the logo. The
 * roll's back callback shows the logo again and may play a shader fade that restarts the roll. Its
 * end callback loads the "Title" scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class CreditsScreen : MonoBehaviour
{
#region private variables

    public string nextScene;
    public CreditsTMP creditsObj;

    public Image logo;

#endregion

#region Audio
    // Fields
    [Space(4), Header("Music (not implemented yet)")]
    public AudioClip[] creditsMusic;
    
    
    [Space(4), Header("Tweaking")]
    public bool fadeLogo;
    public bool startCreditsBeforeFadeIsDone;
    public float logoFadeTime;
    public float logoFadeSpeed;

#endregion

    // Start is called before the first frame update
    public void Start()
    {
        // Get Credits Object and initalize all objects that compose it.
        StartCredits();
    }

    public IEnumerator I_LoadCredits()
    {
        FadeLogoBeforeCredits();
        yield return null;
    }

    public IEnumerator FadeLogoBeforeCredits()
    {
        // Don't do anything if logo fade is off
        if(fadeLogo){

            float duration = logoFadeTime;
            
            // Start fading
            float timer = 0f;
            // The timer advances by deltaTime times logoFadeSpeed, so the fade lasts logoFadeTime
            // / logoFadeSpeed seconds; e.g. 2 and 4 give half a second. A duration of zero or less
            // skips the loop and restarts the credits at once.
            while(timer < duration)
            {  
                 logo.material.SetFloat("_Shine", 0.75f * (1f - (timer / duration)));
                 logo.material.SetFloat("_Tolerance", 0.2f + 1f * (timer / duration));

                timer += Time.deltaTime * logoFadeSpeed;
                yield return null;
            }

            StartCredits();
        }

        yield return null;
    }

    public void StartCredits()
    {
        creditsObj.StartCredits(OnCreditsBack, OnCreditsEnd);
        logo.gameObject.SetActive(false);
    }

    public void OnEnd()
    {
        SceneManager.LoadSceneAsync(nextScene);
    }

    public void OnCreditsBack(){
        // Each back press flips fadeLogo. When it becomes false, the coroutine does nothing, so
        // the logo stays shown and the credits are not restarted.
        fadeLogo = !fadeLogo;
        logo.gameObject.SetActive(true);
        StartCoroutine(FadeLogoBeforeCredits());
    }
    public void OnCreditsEnd(){
        SceneManager.LoadSceneAsync("Title");
    }
}
