/*
 * Shows or hides every child of this object when the play state raises its interstitial event. It
 * subscribes in Awake and unsubscribes in OnDestroy.
 */
using UnityEngine;
using TMPro;

public class Helper_InterstitialUI : MonoBehaviour
{
    public TextMeshProUGUI time;
    
    private void Awake() {
        Mgr_PlayState.triggerInterstitial += TriggerUI;
    }

    void TriggerUI(bool enabled, double dur)
    {
        foreach (Transform child in transform) 
        {
            child.gameObject.SetActive(enabled);
            // Rounds the duration to whole seconds for the label, so 4.6 becomes "5 sec".
            if (enabled) time.text = string.Format("{0} sec", Mathf.Round((float)dur));
        }
    }
    void TriggerUI(bool enabled)
    {
        foreach (Transform child in transform) 
        {
            child.gameObject.SetActive(enabled);
        }
    }

    private void OnDestroy() {
        Mgr_PlayState.triggerInterstitial -= TriggerUI;
    }
}
