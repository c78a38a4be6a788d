/*
 * Shows a skip button with a countdown while the play-state manager signals an interstitial, and
 * hides it when the interstitial ends. Pressing the button asks the manager to skip. The static
 * event subscription is added in Start and removed in OnDestroy.
 */
using UnityEngine;
using TMPro;
using System.Collections;

public class SkipIntButton : MonoBehaviour
{
    public GameObject Button;
    public TextMeshProUGUI ButtonTimer;
    Coroutine counter;


    public void Start()
    {
        Mgr_PlayState.triggerInterstitial += IntTrigger;        
    }

    public void OnDestroy()
    {
        Mgr_PlayState.triggerInterstitial -= IntTrigger;
    }

    public void IntTrigger(bool start, double duration)
    {
        if (start)
        {
            IntStart(duration);
        }
        else
        {
            IntEnd();
        }
    }

    public void IntStart(double dur)
    {
        Button.SetActive(true);
        // Shows the duration rounded to one decimal place.
        ButtonTimer.text = System.Math.Round(dur, 1).ToString();        

        counter = StartCoroutine(CountDownTimer(dur));
    }

    public void IntEnd()
    {
        StopCoroutine(counter);        
        Button.SetActive(false);
    }

    public void SkipIntButtonTrigger()
    {
        Mgr_PlayState.Instance.SkipInt();
    }

    public IEnumerator CountDownTimer(double dur)
    {
        // Counts down one whole second per step, so a starting fraction is kept. For example, 3.5
        // shows 3.5, 2.5, 1.5, 0.5 and -0.5, and the loop stops once the value is no longer
        // positive.
        while(dur > 0)
        {
            yield return new WaitForSeconds(1f);
            dur -= 1;
            ButtonTimer.text = System.Math.Round(dur, 1).ToString();
        }
        
    }
}
