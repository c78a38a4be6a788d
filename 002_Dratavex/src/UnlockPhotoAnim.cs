/*
 * Plays an unlock photo animation on enable: five tweens start at staggered delays, and each is
 * applied while active, so stages overlap. The icon scales in, the text pops up, and a flash swaps
 * a blank layer for the icon under a fading white layer. A shine then sweeps across, and a final
 * fade hides text and icon before disabling the object and refreshing layer-effect shots.
 */
using UnityEngine;
using Rewired;

public class UnlockPhotoAnim : MonoBehaviour
{
    public Transform scaleTransform;
    public LayerEffectSettings blankFader;
    public LayerEffectSettings whiteFader;
    public LayerEffectSettings iconFader;
    public Transform shineTransform;
    public Transform textTransform;
    
    public SublayerEffectSettings textFader;
    
    SimpleTween iconArrivalTween = new SimpleTween(0.16666667f);
    SimpleTween textArrivalTween = new SimpleTween(0.5f);
    SimpleTween flashTween = new SimpleTween(0.33333334f);
    SimpleTween shineTween = new SimpleTween(0.2f);
    SimpleTween fadeOutTween = new SimpleTween(1f);

    public SO_OneShotGamepadFeedback unlockHaptic;
    
	void OnEnable()
    {
        LayerEffectRenderer.refreshActiveShots();
        
        iconArrivalTween.startIn(0f);
        textArrivalTween.startIn(0.26666668f);
        // Starts together with the text, so the icon is revealed as the text appears.
        flashTween.startIn(0.26666668f);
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
        }
        
        //TEXT TWEEN
        if (textArrivalTween.active)
        {
            float textArrivalFrac = textArrivalTween.getFrac();
            textFader.opacity = Mathf.Ceil(textArrivalFrac);
            textTransform.localPosition = new Vector3(0f, -0.075f * (1f - Dratavex.Math.curve(textArrivalFrac, 3f, true)), 0f);
        }
        
        //FLASH TWEEN
        if(flashTween.active)
        {
            float flashFrac = flashTween.getFrac();
            const float flashFracCutoff = 0.0f;
            // With the cutoff at 0, only a fraction of 0 or less keeps the blank layer; any later
            // frame shows the icon with white at 1 - frac, so 0.25 gives 0.75.
            if (flashFrac <= flashFracCutoff)
            {
                blankFader.opacity = 1.0f;
                iconFader.opacity = 0.0f;
                whiteFader.opacity = 0.0f;
            }
            else
            {
                blankFader.opacity = 0.0f;
                iconFader.opacity = 1.0f;
                whiteFader.opacity = 1 - flashFrac;
            }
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
            if (!textArrivalTween.active) { textFader.opacity = 1 - fadeOutFrac; }
            // Each fader stays with its own tween while that tween is active; the fade-out sets it
            // to 1 - frac only after that tween ends.
            if (!flashTween.active) { iconFader.opacity = 1 - fadeOutFrac; }
            if(!fadeOutTween.active)
            {
                
                gameObject.SetActive(false);
                LayerEffectRenderer.refreshActiveShots();
            }
        }
    }
    
}
