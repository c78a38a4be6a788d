/*
 * Plays an unlock animation on enable: four tweens start at staggered delays, and each is applied
 * while active, so stages overlap. The icon scales in as a white layer fades, the text pops up and
 * a shine sweeps across. A final fade then hides icon and text, disables the object and refreshes
 * layer-effect shots. A haptic plays at the start.
 */
using UnityEngine;

public class UnlockFlashbackAnim : MonoBehaviour
{
    public Transform scaleTransform;
    public LayerEffectSettings whiteFader;
    public LayerEffectSettings iconFader;
    public Transform shineTransform;
    public Transform textTransform;
    
    public SublayerEffectSettings textFader;
    
    SimpleTween iconArrivalTween = new SimpleTween(0.33333334f);
    SimpleTween textArrivalTween = new SimpleTween(0.5f);
    SimpleTween shineTween = new SimpleTween(0.2f);
    SimpleTween fadeOutTween = new SimpleTween(1f);

    public SO_OneShotGamepadFeedback unlockHaptic;
    
	void OnEnable()
    {
        LayerEffectRenderer.refreshActiveShots();
        
        iconArrivalTween.startIn(0f);
        textArrivalTween.startIn(0.26666668f);
        shineTween.startIn(2f);
        fadeOutTween.startIn(4f);
        
        Scr_GamepadManager.Instance.PlayGamepadFeedback(unlockHaptic, -1, 1f, 1f);
        
        Update();
        
    }
    
    void Update()
    {
        if (Mgr_PlayState.IsPaused()) {
            return; 
        }

        //ICON TWEEN
        if(iconArrivalTween.active)
        {
            float iconArrivalFrac = iconArrivalTween.getFrac();
            scaleTransform.localScale = Vector3.one * Mathf.Lerp(0.5f, 1f, Dratavex.Math.curve(iconArrivalFrac, 3f, true));
            whiteFader.opacity = 1 - iconArrivalFrac;
        }
        
        //TEXT TWEEN
        if (textArrivalTween.active)
        {
            float textArrivalFrac = textArrivalTween.getFrac();
            // Ceil snaps opacity to 1 as soon as the fraction is above 0, so the text shows fully
            // at once while its offset eases from -0.075 up to 0.
            textFader.opacity = Mathf.Ceil(textArrivalFrac);
            textTransform.localPosition = new Vector3(0f, -0.075f * (1f - Dratavex.Math.curve(textArrivalFrac, 3f, true)), 0f);
        }
        
        //SHINE TWEEN
        if (shineTween.active)
        {
            float shineFrac = shineTween.getFrac();
            shineTransform.localPosition = new Vector3(Mathf.Lerp(-0.7f, 0.7f, shineFrac), 0f, 0f);
        }
        
        //FADE OUT TWEEN
        if (fadeOutTween.active)
        {
            float fadeOutFrac = fadeOutTween.getFrac();
            // Text opacity is left to the text tween while that tween is active, so only one tween
            // sets it in a frame.
            if (!textArrivalTween.active) { textFader.opacity = 1 - fadeOutFrac; }
            iconFader.opacity = 1 - fadeOutFrac;
            if(!fadeOutTween.active)
            {
                
                gameObject.SetActive(false);
                LayerEffectRenderer.refreshActiveShots();
            }
        }
    }
    
}
