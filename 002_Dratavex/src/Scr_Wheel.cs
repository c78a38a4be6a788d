/*
 * Animates the on-screen choice wheel each LateUpdate from public fields other code writes: the
 * countdown and selection fractions and the joystick angle and distance. Arrive resets and shows
 * the wheel and sets startedYet, without which LateUpdate does nothing; Depart starts the explode
 * tween and hides the support pieces. In dice mode the wheel is moved off screen and a die-roll
 * sequence runs instead, started by RollDie and chained through four start times (grow, roll,
 * number, fade out), where -1 means that stage has not been reached. When the dice sequence
 * finishes, startedYet is cleared until the next Arrive.
 */
using Dratavex;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Rewired;
using static Scr_InputMaster;
using static GameTime;

public class Scr_Wheel : MonoBehaviour {

    /// <summary>
    /// Explode plays over half a second after Depart, swelling the selection ring out past the
    /// wheel edge.
    /// </summary>
    [Header("Animation control")]
    SimpleTween explodeTween = new SimpleTween(0.5f);
    bool explodeComplete = true;

    /// <summary>
    /// Both last a sixth of a second: one slides the resist icons in, the other fades the support
    /// circles in tarot mode.
    /// </summary>
    SimpleTween resistantArrivalTween = new SimpleTween((1f / 6f) );
    SimpleTween tarotFadeTween = new SimpleTween( (1f / 6f) );

    bool resistant;
    public float selectionTimeFrac;
    public float countdownTimeFrac;
    public float joystickAng;
    public float joystickDist;

    /// <summary>
    /// Zero or negative falls back to circleRad when the joystick vector is turned into a pixel
    /// offset.
    /// </summary>
    public float circleRadOverride = -1f;
    public const float circleRad = 160f;
    public const float wheelRad = 88.5f;
    const float selectionStrokeW = 32f;
    const float selectionRadius = 50f;

    public float yOff;
    public bool diceMode, tarotMode;

    [Header("L&L piece references")]
    public LayerEffectFilterOffset diceOffset;
    public Material diceSelectionTimerMat;
    public Transform diceEverythingTransform;
    public Material diceCountdownTimerMat;
    public Transform diceOutlineTransform;
    public TextMeshProUGUI numberField;
    public SublayerEffectSettings diceTotalFader;
    public LayerEffectFilterBloom diceBloomControl;

    [Header("Wheel piece references")]
    public CircleMeter countdownBar;
    public Color countdownFull, countdownMid, countdownLow;
    public CircleMeter selectionBar;
    public Image resistantIcon1;
    public Image resistantIcon2;
    public GameObject blackSupport;
    public GameObject choiceMeterSupport;
    public Sprite resistSprite1Normal, resistSprite1Pressed;
    public Sprite resistSprite2Normal, resistSprite2Pressed;

    CircleMeter blackSupportCircle, choiceMeterSupportCircle;
    Color blackSupportColor, choiceMeterSupportColor;

    /// <summary>
    /// Picks a random spin axis in the screen plane, sets the result text (faded in later) and
    /// stamps the grow start; LateUpdate derives every later stage from this time.
    /// </summary>
    public void RollDie( string result ) {
        spinAxis = Quaternion.Euler(0, 0, UnityEngine.Random.Range(0f, 360f));
        numberField.text = result;
        toBigStartTime = GameTime.time;
        dieRollAnim = true;
    }

    /// <summary>
    /// Stage lengths in seconds. Fade out begins once diceBigAnimTotalSecs have passed since the
    /// grow start, so a roll runs 0.5 s grow, 4 s roll, number from about 4.5 s, fade out from 6.4
    /// to 7.0 s.
    /// </summary>
    const float toBigLength = 0.5f, rollLength = 4f, numberFadeLength = 0.4f, fadeOutLength = 0.6f;
    public const float diceBigAnimTotalSecs = 6.4f;
    Quaternion spinAxis;
    bool dieRollAnim;
    float toBigStartTime = -1f, rollStartTime = -1f, numberStartTime = -1f, fadeOutStartTime = -1f;

    /// <summary>
    /// SetFade scales the authored colours cached here, so Start must run before Arrive fades
    /// anything.
    /// </summary>
    void Start() {
        blackSupportCircle = blackSupport.GetComponent<CircleMeter>();
        choiceMeterSupportCircle = choiceMeterSupport.GetComponent<CircleMeter>();
        blackSupportColor = blackSupportCircle.FillColor;
        choiceMeterSupportColor = choiceMeterSupportCircle.OutlineColor;
    }

    bool startedYet;

    public float diceVerticalOff;

    void LateUpdate() {

        if( !startedYet ) { return; }

        if( tarotFadeTween.active ) {
            SetFade( tarotFadeTween.getFrac() );
        }

        if( resistant ) {
            resistantIcon1.sprite = Scr_InputMaster.Instance.ResistButton1Pressed ? resistSprite1Pressed : resistSprite1Normal;
            resistantIcon2.sprite = Scr_InputMaster.Instance.ResistButton2Pressed ? resistSprite2Pressed : resistSprite2Normal;
        }

        // Polar joystick input to a vector; a distance of 1 gives unit length, later scaled by the
        // circle radius.
        Vector2 joyVec = new Vector2(Mathf.Cos(joystickAng), Mathf.Sin(joystickAng)) * joystickDist;
        Color countdownColorTarget;

        if( resistant && resistantArrivalTween.active ) {
            // Icons rise from y 96 to 136 along an eased curve while the arrival tween runs,
            // mirrored at x ±116.
            float h = Mathf.Lerp(96, 136, Math.curve(resistantArrivalTween.getFrac(), 2, true));
            resistantIcon1.transform.localPosition = new Vector3(116, h, 0);
            resistantIcon2.transform.localPosition = new Vector3(-116, h, 0);
        }

        // Piecewise blend: above half, SmoothStep from mid to full; between a quarter and half,
        // from low to mid; below, low. E.g. 0.75 gives SmoothStep(0.5) = 0.5, halfway to full; 0.3
        // gives 0.2, SmoothStep 0.104 toward mid.
        if(countdownTimeFrac > 0.5f) {
            countdownColorTarget = Color.Lerp(countdownMid, countdownFull, Mathf.SmoothStep(0, 1, (countdownTimeFrac - 0.5f) * 2f));
        }
        else if(countdownTimeFrac > 0.25) {
            countdownColorTarget = Color.Lerp( countdownLow, countdownMid, Mathf.SmoothStep(0,1,(countdownTimeFrac - 0.25f) * 4) );
        }else {
            countdownColorTarget = countdownLow;
        }

        if( diceMode ) {

            // position of the whole dice animation is on this object, so we move it far off screen to get out of the way
            transform.localPosition = new Vector3(0, 2160, 0);

            diceCountdownTimerMat.SetFloat("_CountdownProgress", dieRollAnim ? 1 : 1 - countdownTimeFrac );
            diceCountdownTimerMat.SetColor("_MeterColor", countdownColorTarget);

            diceSelectionTimerMat.SetFloat("_FadeProgress", dieRollAnim ? 1 : selectionTimeFrac );

            // E.g. full deflection straight right puts the dice 160 right of centre, 77 plus
            // diceVerticalOff up.
            diceOffset.offset = joyVec * (circleRadOverride > 0 ? circleRadOverride : Scr_Wheel.circleRad) + new Vector2(0, 77f + diceVerticalOff);

            float shrink = 0f;
            float moveToCenter = 0f;
            // shrink eases in (1 − cos) while moveToCenter eases out (sin), so the die leaves the
            // joystick spot fast but enlarges late; at half time they are 0.29 and 0.71. Passing
            // the end stamps the roll start once.
            if (toBigStartTime > 0) {
                float growProgress = (GameTime.time - toBigStartTime)/toBigLength;
                shrink = 1 - Mathf.Cos( Mathf.Clamp01(growProgress) * Mathf.PI/2 );
                moveToCenter = Mathf.Sin( Mathf.Clamp01(growProgress) * Mathf.PI/2 );

                if( growProgress > 1f ) {
                    if (rollStartTime < 0) {
                        rollStartTime = GameTime.time;
                    }
                }
            }

            diceOutlineTransform.localScale = Vector3.one * Mathf.Lerp(15, 10.5f, Math.curve(shrink, 4, true));

            // The bloom blur tracks the scale, 15 up to 37.5, so the glow widens with the die.
            float diceScale = Mathf.Lerp(1f, 2.5f, shrink);
            diceEverythingTransform.localScale = Vector3.one * diceScale;
            diceBloomControl.blurAmt = 15 * diceScale;

            diceOffset.offset *= (1 - moveToCenter);

            Quaternion spin = Quaternion.identity;

            if (rollStartTime > 0) {

                // amt oscillates ever faster (phase grows as progress^4 × 100) while it and
                // spinSpeed decay as (1 − p)^4, so distAngle starts at −1000 degrees and settles
                // to 0.
                float rollElapsedFrac = (GameTime.time - rollStartTime) / rollLength;
                float rollProgress = Mathf.Clamp01(rollElapsedFrac);

                // crazy flop stuff go
                float amt = Mathf.Cos( Mathf.PI + Mathf.Pow(rollProgress,4)*100 ) * Mathf.Pow(1-rollProgress,4);
                float spinSpeed = Mathf.Pow(1-rollProgress,4);

                float distAngle = 1000f * spinSpeed * amt;
                // Rotating about Y inside the frame of the random spinAxis makes each roll tumble
                // around a differently tilted axis.
                spin = spin * Quaternion.Inverse(spinAxis);
                spin = spin * Quaternion.Euler(0, distAngle, 0);
                spin = spin * spinAxis;

                if (rollElapsedFrac > 1f) {
                    if (numberStartTime < 0) {
                        numberStartTime = GameTime.time;
                    }
                }
            }

            diceEverythingTransform.localRotation = spin;

            Color textColor = new Color(1, 1, 1, 0);

            if ( numberStartTime > 0 ) {
                float betweenNumberAndRollStart = GameTime.time - numberStartTime;
                float fadeInAmt = betweenNumberAndRollStart / numberFadeLength;

                textColor.a = Mathf.Clamp01(fadeInAmt);

                if( GameTime.time - toBigStartTime > diceBigAnimTotalSecs && fadeOutStartTime < 0 ) {
                    fadeOutStartTime = GameTime.time;
                }
            }

            float totalFaderFade = 1f;

            // On completion every stamp returns to -1 and dice mode, startedYet and the layer are
            // turned off, so the next RollDie starts clean.
            if ( fadeOutStartTime > 0 ) {

                float fadeOutProgress = (GameTime.time - fadeOutStartTime) / fadeOutLength;

                textColor.a = 1-fadeOutProgress;
                totalFaderFade = 1-fadeOutProgress;

                if ( fadeOutProgress > 1f ) {
                    toBigStartTime = -1;
                    rollStartTime = -1;
                    numberStartTime = -1;
                    fadeOutStartTime = -1;
                    dieRollAnim = false;
                    diceMode = false;
                    startedYet = false;
                    diceTotalFader.gameObject.SetActive(false);
                    LayerEffectRenderer.refreshActiveShots();
                }
            }

            numberField.color = textColor;
            diceTotalFader.opacity = totalFaderFade;
        } else {

            countdownBar.StartFrac = 1 - countdownTimeFrac;
            countdownBar.OutlineColor = countdownColorTarget;

            selectionBar.EndFrac = Mathf.Clamp01(selectionTimeFrac);

            // E.g. joystickDist 0.5 at angle 0 with no override gives x = 80, then yOff is added.
            transform.localPosition = joyVec * (circleRadOverride > 0 ? circleRadOverride : Scr_Wheel.circleRad ) + Vector2.up * yOff;

            if ( explodeTween.active ) {
                float frac = explodeTween.getFrac();

                // Ring thins from 32 to 0 while its radius grows from 50 to 135 (wheelRad + 46.5),
                // held fully filled.
                selectionBar.Stroke = Mathf.Lerp(selectionStrokeW, 0f, frac);
                selectionBar.Radius = Mathf.Lerp(selectionRadius, Scr_Wheel.wheelRad + 46.5f, Math.curve(frac, 8f, true) );
                selectionBar.EndFrac = 1f;

                // explode the wheel
                if (!explodeTween.active) {
                    explodeComplete = true;
                    startedYet = false;
                }
            }
        }
    }

    /// <summary>
    /// Multiplies the saved authored alphas, so fadeAmt 1 restores them exactly and repeated calls
    /// never compound.
    /// </summary>
    void SetFade( float fadeAmt ) {
        Color c = blackSupportColor;
        c.a *= fadeAmt;
        blackSupportCircle.FillColor = c;

        c = choiceMeterSupportColor;
        c.a *= fadeAmt;
        choiceMeterSupportCircle.OutlineColor = c;
    }

    /// <summary>
    /// Showing restarts the slide-in; hiding only clears the icon colours so they vanish at once.
    /// </summary>
    void SetResistant( bool nowResistant ) {
        resistant = nowResistant;

        if(resistant) {
            resistantArrivalTween.startIn(0);
        }

        resistantIcon1.color = resistantIcon2.color = nowResistant ? Color.white : Color.clear;
    }

    /// <summary>
    /// Restores the selection ring to its start size after any earlier explode, reactivates what
    /// Depart hid and centres the wheel; the dice fader is active only in dice mode.
    /// </summary>
    public void Arrive() {

        explodeComplete = false;

        selectionTimeFrac = 0f;
        selectionBar.Stroke = selectionStrokeW;
        selectionBar.Radius = selectionRadius;
        selectionBar.EndFrac = 0f;

        blackSupport.SetActive(true);
        choiceMeterSupport.SetActive(true);
        countdownBar.gameObject.SetActive(true);

        if( diceTotalFader ) {
            diceTotalFader.gameObject.SetActive(diceMode);
        }

        if ( diceMode ) {
            LayerEffectRenderer.refreshActiveShots();
        }

        joystickDist = 0f;
        startedYet = true;
        transform.localPosition = Vector2.up * yOff ;

        if ( tarotMode ) {
            tarotFadeTween.startIn(0);
            SetFade(0f);
        }
    }

    public void Depart() {
        explodeTween.startIn(0);

        blackSupport.SetActive(false);
        choiceMeterSupport.SetActive(false);
        countdownBar.gameObject.SetActive(false);
    }

    public void ShowResistant() {
        SetResistant(true);
    }

    public void HideResistant() {
        SetResistant(false);
    }
}
