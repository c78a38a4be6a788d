/*
 * Per-character component for the side-positioned characters that CKnotCharacterManager places.
 * The manager fills tweenFrom, tweenTo, activeTween and the arriving or exiting flags, and this
 * component's Update samples the tween every frame. Update moves the character along an eased path
 * and fades it in or out. SetOpacity writes to a LayerEffectSettings on the same object.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class CKnotCharacterInfo : MonoBehaviour {
    private bool facingFound;
    private bool _artFacesRight;
    /// <summary>
    /// The result is worked out from the GameObject name on the first call and cached. Three names
    /// count as right-facing art, and every other name counts as left-facing.
    /// </summary>
    public bool artFacesRight() {
        if (!facingFound) {
            switch (name) {
                case "Fang":
                case "Trish":
                case "Ms. Roberts":
                    _artFacesRight = true;
                    break;
                default:
                    _artFacesRight = false;
                    break;
            }
            facingFound = true;
        }
        
        return _artFacesRight;
    }

    public void setFacingAway(bool facingAway) {
        // The sprite is mirrored when the wanted facing matches the art's facing. For example,
        // right-facing art with facingAway true gets an x scale of -1.
        transform.localScale = new Vector3((facingAway == artFacesRight() ? -1 : 1), 1, 1);
    }

    //
    // FADING
    //

    public void SetOpacity(float newOpacity, bool onlyIfNotChangedYet = false) {
        // With onlyIfNotChangedYet, a call after any earlier opacity change does nothing, so it
        // can only set an initial value.
        if (opacityChangedYet && onlyIfNotChangedYet) {
            return;
        }
        
        if (!mySettings) {
            mySettings = GetComponent<LayerEffectSettings>();
        }
        mySettings.opacity = newOpacity;
        opacityChangedYet = true;
    }
    

    //
    // GENERAL FUNKARELLA

    public int effectiveSlot;
    public bool rightSide;

    public UnityEngine.Vector3 tweenFrom;
    public UnityEngine.Vector3 tweenTo;

    public SimpleTween activeTween;
    [NonSerialized] public bool stillArriving;
    [NonSerialized] public bool exiting;
    [NonSerialized] public bool firstFrame;
    private LayerEffectSettings mySettings;
    private bool opacityChangedYet;

    private View containingView;  
        
    private void Update() {
        if (activeTween.active) {
            firstFrame = false;

            var fraction = activeTween.getFrac(false);
            var fractionSmooth = fraction;
            // Position uses a curved fraction, while opacity below uses the raw linear fraction.
            fractionSmooth = Dratavex.Math.curve(fractionSmooth, 2, true);
            var overallPosition = UnityEngine.Vector3.Lerp(tweenFrom, tweenTo, fractionSmooth);

            // Only x and z come from the tween, so the character keeps whatever height it already
            // has.
            var applyableLocalPosition = new Vector3(overallPosition.x, transform.localPosition.y, overallPosition.z);
            transform.localPosition = applyableLocalPosition;
            
            var appearanceOpacity = 1f;
            if (stillArriving) appearanceOpacity = fraction;
            // If both flags are set, exiting wins because it is checked last.
            if (exiting) appearanceOpacity = 1f - fraction;

            SetOpacity(appearanceOpacity);
            
            // Once sampling has left the tween inactive, the arrival is over. Later slot changes
            // can then tween this character again.
            if (!activeTween.active) {
                stillArriving = false;
            }
        }
    }

    public void EndTween() {
    }

    public View GetContainingView() {
        if (containingView==null) {
            containingView = GetComponentInParent<View>(true);
        }
        return containingView;
    }
}
