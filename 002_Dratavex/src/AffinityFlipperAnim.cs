/*
 * Plays a card flip when the object is enabled, driving its x-scale and the cardwhite layer's
 * opacity from three tweens handled in else-if priority: arrival, then departure, then a last
 * wait. That wait disables the parent object and refreshes layer-effect shots. Nothing advances
 * while play is paused.
 */
using UnityEngine;

public class AffinityFlipperAnim : MonoBehaviour
{
    public LayerEffectSettings cardwhite; 
    public SO_OneShotGamepadFeedback unlockHaptic;
    SimpleTween arrivalTween = new SimpleTween(0.8333333f);
    SimpleTween departureTween = new SimpleTween(0.33333334f);
    SimpleTween actuallyDisappearTween = new SimpleTween(8f);
	
    void OnEnable()
    {
        LayerEffectRenderer.refreshActiveShots();
        arrivalTween.startIn(0f);
        departureTween.startIn(6f);
        actuallyDisappearTween.startIn(0f);
        transform.localScale = new Vector3(0f, 1f, 1f);
        Scr_GamepadManager.Instance.PlayGamepadFeedback(unlockHaptic, -1, 1f, 1f);
        Update();
    }
    void Update()
    {
        if (Mgr_PlayState.IsPaused()) {
            return; 
        }
        
        if(arrivalTween.active)
        {
            float arrivalFrac = Dratavex.Math.curve(arrivalTween.getFrac(), 3f, true);
            // arrivalFrac 0 gives cos(0.5π)=0, 0.2 gives cos(π)=-1, 0.6 gives cos(2π)=1 and 1
            // gives cos(3π)=-1, so the absolute value turns the card edge-on repeatedly while the
            // sign picks the white face.
            float scaleVal = Mathf.Cos((0.5f + 2.5f * arrivalFrac) * Mathf.PI );
            transform.localScale = new Vector3(Mathf.Abs(scaleVal), 1f, 1f);
            if(scaleVal > 0f) {
                cardwhite.opacity = 1f;
            }
            else {
                cardwhite.opacity = 0f;
            }
        }
        else if(departureTween.active)
        {
            float departureFrac = Dratavex.Math.curve(departureTween.getFrac(), 2f, false);
            transform.localScale = new Vector3(Mathf.Cos(departureFrac * Mathf.PI / 2f), 1f, 1f);
            cardwhite.opacity = departureFrac;
            
        }
        else if(actuallyDisappearTween.active)
        {
            // active is read again after getFrac, so hiding happens on the frame where that call
            // ends the tween.
            actuallyDisappearTween.getFrac();
            if(!actuallyDisappearTween.active)
            {
                transform.parent.gameObject.SetActive(false);
                LayerEffectRenderer.refreshActiveShots();
            }
        }
    }
}
