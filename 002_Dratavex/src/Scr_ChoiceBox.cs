/*
 * Drives one on-screen choice that the player holds to select. It cycles through a stack of text
 * entries whose inline tags set timers, resistance, select time and shake. An outside controller
 * supplies the stack and side before Start, reports hover through IsDown, and calls
 * ChosenSlowHide, UnchosenInstantHide, ResetChoice or OnReject. Update turns hold time into a fill
 * value and calls OnChoose once the hold time is reached. LateUpdate animates highlight, fades,
 * text swaps, the staged tarot card sequence and the shared boil strength, then places the object
 * from idlePosition, alignment and shift.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.EventSystems;
using System.Globalization;

/// <summary>
/// Start runs in edit mode as well as in play, which the scrubChoice handling in Start relies on.
/// </summary>
[ExecuteInEditMode]
public class Scr_ChoiceBox : MonoBehaviour
{
    /// <summary>
    /// normalColor and hoverColor are the ends of the highlight fill blend, and unselectableColor
    /// replaces the fill when an entry carries the unselectable property.
    /// </summary>
    public Color normalColor;
    public Color unselectableColor;
    public Color hoverColor;

    /// <summary>
    /// Seconds the choice has been held. It rises while held, falls at twice that rate once
    /// released, and OnChoose fires when it reaches timeToSelect.
    /// </summary>
    public float counter;

    /// <summary>
    /// Derived from counter in setFillAmount. The value 0.5 is the resistance point that Update
    /// tests against.
    /// </summary>
    public float fillAmount;
    /// <summary>
    /// vignetteAmount and zoomAmt are only written in FixedUpdate, from rawFillFrac.
    /// </summary>
    public float vignetteAmount;
    public float zoomAmt;

    /// <summary>
    /// counter / timeToSelect with no clamping, so it can go below 0 or above 1.
    /// </summary>
    float rawFillFrac;

    /// <summary>
    /// HandleNextStackItem sets timeToSelect back to 1 for every new entry unless a selecttime
    /// property gives another value. Tarot mode sets it to 3 in Start.
    /// </summary>
    public float timeToSelect = 1f;
    public float timeToDeselect = .5f;

    float friction = 1f;
    float resistThreshold = .5f;
    private bool isDown;

    /// <summary>
    /// Previous-frame copies of the hold and resistance states, used to act only on the frame a
    /// state changes.
    /// </summary>
    private bool wasDown;
    private bool wasAtResistance;
    public bool wasPastResistance;

    /// <summary>
    /// chosen is set by OnChoose, reject by OnReject and unchosen by UnchosenInstantHide. Each one
    /// stops highlight handling or evolution in Update and LateUpdate.
    /// </summary>
    bool chosen, reject, unchosen;
    public bool isResistant;
    public bool isUnselectable;

    /// <summary>
    /// Set from the current entry's next, cue:timer and shaky tags. The two evolve flags are read
    /// by the following HandleNextStackItem call before it clears them.
    /// </summary>
    bool evolveToRandom;
    bool evolveToTop;
    /// <summary>
    /// A value of -1 means the entry has no timer cue. Any positive value counts down only while
    /// the choice is not held.
    /// </summary>
    float timerCueSecs;
    float shakiness;

    bool evolveOnHighlight; //pops only once when you highlight it
    bool evolveOnUnhighlight; //pops only once when you UNhighlight it
    bool evolveOnResistBail;//when you bail on a resistance pull

    /// <summary>
    /// The random pick is remembered so that, with three or more entries, the next random pick
    /// skips it.
    /// </summary>
    int lastRandomChoice = -1;
    /// <summary>
    /// Starts at -1 so the first sequential advance lands on entry 0.
    /// </summary>
    int stackIndex = -1;

    public ChoicesMaster choiceController;

    public RoundRect bg;
    public RoundRect outline;
    public RoundRect textMask;
    public TextMeshProUGUI tmpComponent;

    /// <summary>
    /// The choice id sent to the controller's PassChoice. It is copied from the current stack entry
    /// each time the entry changes.
    /// </summary>
    public int i;
    public int visualIndex;
    public ChoiceSide side;
    /// <summary>
    /// marginFullW is the horizontal padding added to each side of the text, and capsuleRad is the
    /// corner radius before any expansion.
    /// </summary>
    public float marginFullW = 135f;
    public float capsuleRad = 82f;

    bool hasSetResistantTrigger;

    /// <summary>
    /// A value from 0 to 1 that pushes the choice pushDist units along shiftDirVec. It is set by
    /// IsDown and, for a chosen tarot card, by the middle travel.
    /// </summary>
    public float shiftedAmt;
    /// <summary>
    /// While true, Update skips hold and cue handling. It stays true until the text-in tween
    /// finishes.
    /// </summary>
    public bool evolutionAnimInProgress;

    SimpleTween bgDeHighlightTween = new SimpleTween(SLASH_HL_STATE_CHANGE_DURATION);
    SimpleTween outlineThinTween = new SimpleTween(.5f);
    SimpleTween fadeOutTween = new SimpleTween(TAROT_STUFF_DURATION);
    /// <summary>
    /// The text swap slides out over 1/6 s and back in over 1/4 s.
    /// </summary>
    SimpleTween textEvolutionTweenOut = new SimpleTween(.5f/3);
    SimpleTween textEvolutionTweenIn = new SimpleTween(.75f/3);

    //Compass-mode Tarot
    const float tarotStartPause = (1f / 6);
    /// <summary>
    /// The six phase lengths (1/6, 1/3, 2/3, 1/4, 1/3, 5/12) add up to 26/12, which equals the 13/6
    /// in tarotTotalDuration.
    /// </summary>
    const float tarotFlipTime = (1f / 3);
    const float tarotAfterFlipPause = (2f / 3); //+2f from highlight card, for at least 2.8 seconds till you select a card
    const float tarotMiddleTravelTime = .25f;
    const float tarotZoomTime = (1f / 3);
    const float tarotEndPause = (5f / 12);
    const float tarotPerCardUnchosenPause = (1f / 6);
    static public float tarotArrivalTime = .5f; //first pile arrival time
    static public float tarotPerCardArrivalDelay = .25f; //how much this pile delays its arrival after the previous pile arrives
    static public float tarotTotalDuration = 13f / 6; //how long before your very first selectable card becomes available
    bool tarotFlippedYet;
    /// <summary>
    /// Blur applied to the back glow at full glow strength.
    /// </summary>
    const float tarotBlurMax = 50;
    /// <summary>
    /// Taken from the first stack entry in Start. Its lowercase form names the resource
    /// "tarot_&lt;name&gt;" that is loaded when the card turns face up.
    /// </summary>
    string tarotName;
    /// <summary>
    /// Each card's arrival is delayed by visualIndex * 0.25 s in Start. For example, the third pile
    /// (index 2) starts after 0.5 s and lands 1 s in.
    /// </summary>
    SimpleTween tarotArrivalTween = new SimpleTween(tarotArrivalTime);
    SimpleTween tarotFlipTween = new SimpleTween(tarotFlipTime);
    SimpleTween tarotMiddleTravelTween = new SimpleTween(tarotMiddleTravelTime);
    SimpleTween tarotZoomTween = new SimpleTween(tarotZoomTime);

    public Vector3 idlePosition;
    public float angle;
    Vector3 shiftDirVec; //for collapsing into each other on click or shifting on hover or rejection
    Vector3 alignDirVec; //for being centered later
    public List<ChoicesMaster.StackEntry> stack;
    public enum ChoiceModeOption { Normal=0, LL=1, Tarot=2, Compass=3 };
    public ChoiceModeOption choiceMode;
    public enum ChoiceSide { left = 0, right = 1, down = 2, up = 3 };

    //Compass-Mode specific fields for Tarot cards
    public MeshRenderer tarotFace;
    public LayerEffectSettings tarotFrontGlowSettings;
    public LayerEffectSettings tarotBackGlowSettings;
    public LayerEffectFilterBlur tarotBackGlowBlur;
    public Transform tarotFlipper;
    public Transform tarotShine;
    /// <summary>
    /// Shine heights for each stage: Y1 to Y2 during the flip, Y2 to Y3 during the middle travel,
    /// Y3 to Y4 during the zoom. The shine scale moves from the start value to the end value during
    /// the zoom.
    /// </summary>
    float tarotShineY1 = .1f;
    float tarotShineY2 = -.4f;
    float tarotShineY3 = -.1f;
    float tarotShineY4 = -.125f;
    float tarotShineStartScale = .6f;
    float tarotShineEndScale = .5f;

    //LL-Mode specific fields
    LineDrawGroup lineAnimator;
    /// <summary>
    /// Index 0 holds whitelinesR and index 1 holds whitelinesL, which ResizeChoiceTo relies on to
    /// place them on opposite sides.
    /// </summary>
    RectTransform[] lineHolders;

    //Manual Test-Mode
    public bool manualMode;
    public string manualText;

    /// <summary>
    /// Replaces the stack with a single entry that keeps the current id. HandleNextStackItem then
    /// always lands on index 0, whether the advance is sequential, top or random.
    /// </summary>
    public void setManualText(string newManualText)
    {
        stack = new List<ChoicesMaster.StackEntry>();
        stack.Add(new ChoicesMaster.StackEntry(i, newManualText));
        HandleNextStackItem(false);
    }

    /// <summary>
    /// Applies the pending text, translating it first when the language is not English. It shifts
    /// the previous measured width into oldTextW so the text-in tween can blend from the old width
    /// to the new one.
    /// </summary>
    void UpdateTextToAwaiting()
    {
        string processStr = AwaitingEvolutionText;
        if (Mgr_Settings.Language != LocalisationManager.Language.en)
        {
            processStr = LocalisationManager.TranslateChoice(processStr);
        }

        tmpComponent.font = LocalisationManager.currentFont;
        tmpComponent.text = processStr;
        tmpComponent.ForceMeshUpdate();
        oldTextW = newTextW;
        newTextW = tmpComponent.GetRenderedValues().x;
    }

    /// <summary>
    /// Sets the text box width, then resizes every capsule with no expansion. In LL mode the two
    /// line groups go to ±(w + 225) / 2. For example, w = 300 puts whitelinesR at +262.5 and
    /// whitelinesL at −262.5.
    /// </summary>
    void ResizeChoiceTo(float newSize)
    {
        choiceTextW = newSize;
        
        if (choiceMode == ChoiceModeOption.LL)
        {
            float newSidePar = choiceTextW + 225;
            for (int i = 0; i < 2; i++)
            {
                lineHolders[i].anchoredPosition = new Vector2(newSidePar / 2 * (i == 0 ? 1 : -1), 0);
            }
        }

        float preferedW = tmpComponent.preferredWidth;
        RectTransform tmpRT = tmpComponent.GetComponent<RectTransform>();
        tmpRT.sizeDelta = new Vector2(choiceTextW, tmpRT.sizeDelta.y);

        foreach (RoundRect rr in myRoundrects)
        {
            setExpandedCapsuleSize(rr, 0);
        }
        
    }

    /// <summary>
    /// Up and down choices have no haptic side of their own, so they drive both sides.
    /// </summary>
    Dratavex.Side ChoiceSideToHapticSide(ChoiceSide inSide)
    {
        switch (inSide)
        {
            case ChoiceSide.left: return Dratavex.Side.Left;
            case ChoiceSide.right: return Dratavex.Side.Right;
            default: return Dratavex.Side.Both;
        }
    }

    /// <summary>
    /// Outside manual and tarot mode, a Start in edit mode sets scrubChoice. Because the field is
    /// public and serialized, the flag is saved with the object, and a later Start that finds it
    /// set destroys the object.
    /// </summary>
    void Start()
    {
        if (!manualMode && choiceMode != ChoiceModeOption.Tarot)
        {
            if (scrubChoice)
            {
                if (Application.isPlaying)
                {
                    Destroy(gameObject);
                }
                else
                {
                    DestroyImmediate(gameObject);
                }
            }
            else if (!Application.isPlaying)
            {
                scrubChoice = true;
            }
        }

        startTime = GameTime.time;
        // Gives a start value in [−40000, −25000).
        boilTime = Random.value * 15000f - 40000f; //throw it off so the timing isnt in line with all other stuff on screen

        if (choiceMode != ChoiceModeOption.Tarot)
        {
            // Tarot mode never builds this list, so the code that walks it runs only in the other
            // modes. LL mode has no text mask in the list.
            myRoundrects = new List<RoundRect>();
            myRoundrects.Add(bg);
            myRoundrects.Add(outline);
            if (choiceMode != ChoiceModeOption.LL)
            {
                myRoundrects.Add(textMask);
            }
        }

        
        // Tarot cards start 100 units above, keep their laid-out pose as the arrival target, and
        // shift upward when hovered instead of toward a side.
        if (choiceMode == ChoiceModeOption.Tarot)
        {
            alignDirVec = Vector3.zero;

            shiftDirVec = Vector3.up;
            angle = Mathf.Atan2(idlePosition.y + .7f, idlePosition.x);
            pushDist = .216f;
            timeToSelect = 3;

            tarotStartPos = idlePosition;
            tarotStartRot = transform.localRotation;
            tarotStartScale = transform.localScale.x;
            transform.localPosition = new Vector3(0, 100, 0);
            tarotArrivalTween.startIn(visualIndex * tarotPerCardArrivalDelay);

            tarotName = stack[0].text;
            tarotShine.localScale = new Vector3(1, tarotShineStartScale, 1);
        }
        else
        {
            switch (side)
            {
                case ChoiceSide.up:
                    shiftDirVec = Vector3.up;
                    break;
                case ChoiceSide.down:
                    shiftDirVec = Vector3.down;
                    break;
                case ChoiceSide.left:
                    shiftDirVec = Vector3.left;
                    break;
                case ChoiceSide.right:
                    shiftDirVec = Vector3.right;
                    break;
            }

            // Left and right choices are pushed outward by half their width plus margin in
            // refreshPosition. Up and down choices stay centered on idlePosition.
            alignDirVec = side == ChoiceSide.down || side == ChoiceSide.up ? Vector3.zero : shiftDirVec;

            pushDist = 160;
        }

        if (choiceMode == ChoiceModeOption.LL)
        {
            lineAnimator = GetComponentInChildren<LineDrawGroup>();
            lineHolders = new RectTransform[] { transform.Find("whitelinesR").GetComponent<RectTransform>(), transform.Find("whitelinesL").GetComponent<RectTransform>() };
        }

        
        // Tarot cards skip the stack processing, so their tags are never parsed and their text is
        // used only for the card name.
        if (choiceMode != ChoiceModeOption.Tarot)
        {
            if (manualMode)
            {
                setManualText(manualText);
                refreshPosition();
            }
            else
            {
                HandleNextStackItem(false);
            }
        }
    }

    /// <summary>
    /// Picks the next entry, resets every per-entry flag to its default, strips and applies that
    /// entry's tags, and then either shows the text at once or starts the swap animation. The top
    /// and random modes come from the previous entry's tags, because the flags are read before they
    /// are cleared.
    /// </summary>
    private void HandleNextStackItem(bool showEvolutionAnim)
    {
        if (evolveToTop)
        {
            stackIndex = 0;
        }
        else if (evolveToRandom)
        {
            int newStackIndex;
            // The pick repeats until it is valid. With one entry anything is accepted, with two it
            // must differ from the current entry, and with more it must also differ from the last
            // random pick. For example, with three entries, current 0 and last pick 2, only 1 is
            // accepted.
            do
            {
                newStackIndex = Random.Range(0, stack.Count);
            } while (stack.Count > 1 && (newStackIndex == stackIndex || (stack.Count > 2 && newStackIndex == lastRandomChoice)));

            stackIndex = newStackIndex;
            lastRandomChoice = newStackIndex;
        }
        else
        {
            // Sequential advance wraps around. With three entries, index 2 goes to 0.
            stackIndex += 1;
            stackIndex %= stack.Count;
        }

        ChoicesMaster.StackEntry curChoiceStackEntry = stack[stackIndex];
        string curChoiceText = curChoiceStackEntry.text;

        i = curChoiceStackEntry.i;

        isResistant = false;
        isUnselectable = false;
        evolveOnHighlight = false;
        evolveOnUnhighlight = false;
        evolveOnResistBail = false;

        timerCueSecs = -1f;
        evolveToRandom = false;
        evolveToTop = false;
        shakiness = 0;
        timeToSelect = 1;

        //tags to gather and remove from text, and the associated callback
        void ProcessTagsOfType(string curTagName, System.Action<string> callback)
        {
            while (true)
            {
                int curCaseStart = curChoiceText.IndexOf("(" + curTagName + ":");
                if (curCaseStart == -1)
                {
                    break;
                }
                int curCaseEnd = curChoiceText.IndexOf(")", curCaseStart);
                int curArgStart = curCaseStart + curTagName.Length + 2;
                string curArg = curChoiceText.Substring(curArgStart, curCaseEnd - curArgStart);
                curChoiceText = curChoiceText.Substring(0, curCaseStart) + curChoiceText.Substring(curCaseEnd + 1);

                callback(curArg);
            }
        }

        // Cardinal tags are only removed from the text and have no other effect.
        ProcessTagsOfType("cardinal", (string arg) => { });
        ProcessTagsOfType("cue", (string arg) =>
        {
            string[] args = arg.Split(':');
            switch (args[0].ToLower())
            {
                case "timer":
                    // The invariant culture makes "2.5" parse with a dot whatever the system
                    // locale is.
                    timerCueSecs = float.Parse(args[1], CultureInfo.InvariantCulture);
                    break;
                case "highlight":
                    switch (args[1].ToLower())
                    {
                        case "start":
                            evolveOnHighlight = true;
                            break;
                        case "end":
                            evolveOnUnhighlight = true;
                            break;
                        default:
                            Debug.LogError("HIGHLIGHT CUE NEEDS ARGUMENT \":start\" OR \":end\"");
                            break;
                    }
                    break;
                case "resistantbail":
                    evolveOnResistBail = true;
                    break;
                default:
                    Debug.LogError("UNIMPLEMENTED CHOICE CUE: " + arg);
                    break;
            }
        });
        // Property names and their arguments are trimmed before matching, so spaces around the
        // colons are allowed. Cue names are not trimmed.
        ProcessTagsOfType("property", (string arg) =>
        {
            string[] args = arg.Split(':');
            switch (args[0].ToLower().Trim())
            {
                case "resistant":
                    isResistant = true;
                    break;
                case "unselectable":
                    isUnselectable = true;
                    break;
                case "next":
                    switch (args[1].ToLower().Trim())
                    {
                        case "random":
                            evolveToRandom = true;
                            break;
                        case "top":
                            evolveToTop = true;
                            break;
                        default:
                            Debug.LogError("NEXT PROPERTY NEEDS ARGUMENT \":random\" OR \":top\"");
                            break;
                    }
                    break;
                case "selecttime":
                    timeToSelect = float.Parse(args[1], CultureInfo.InvariantCulture);
                    break;
                case "shaky":
                    shakiness = float.Parse(args[1], CultureInfo.InvariantCulture);
                    break;
                default:
                    Debug.LogError("UNIMPLEMENTED CHOICE PROPERTY: " + arg);
                    break;
            }
        });


        // Held until UpdateTextToAwaiting puts it on screen, either at once or when the slide-out
        // ends.
        AwaitingEvolutionText = curChoiceText.Trim();

        
        // Unselectable entries get the flat fill and no outline. IsDown ignores them, and Update
        // keeps their counter at 0.
        if (isUnselectable)
        {
            bg.FillColor = unselectableColor;
            outline.Stroke = 0;
        }

        if (!isResistant)
        {
            choiceController.ResistantAnim(false); //new, no resistant set afterwards, so dial back
        }
        // With the animation, the text and width stay as they are until the out tween in
        // LateUpdate finishes. Without it, they update at once.
        if (showEvolutionAnim)
        {
            textEvolutionTweenOut.startIn(0f);
            evolutionAnimInProgress = true;

            Scr_GamepadManager.Instance.PlayGamepadFeedback(Scr_GamepadManager.ChoiceEvolve, ChoiceSideToHapticSide(side));

        }
        else
        {
            UpdateTextToAwaiting();
            ResizeChoiceTo(newTextW);
        }
    }

    /// <summary>
    /// The width is the text plus twice the margin and the expansion, the height is the bubble
    /// height plus twice the expansion, and the radius grows by the same amount. For example, text
    /// 300 with expansion 0 gives width 570 and radius 82.
    /// </summary>
    void setExpandedCapsuleSize(RoundRect capsule, float expandDist)
    {
        if (capsule == null)
        {
            return;
        }
        capsule.myMarginImg.CanvasVisibleDimensions = new Vector2(choiceTextW + (marginFullW + expandDist) * 2, ChoicesMaster.bubbleH + expandDist * 2);
        capsule.Radius = capsuleRad + expandDist;
    }

    /// <summary>
    /// Used as the zero point of the LL line animation time.
    /// </summary>
    float startTime;
    float choiceTextW;

    /// <summary>
    /// boilStrength moves toward boilStrengthGoal by boilLerpSpd per second in the sign of
    /// boilStrengthDir. LateUpdate clamps it at the goal.
    /// </summary>
    public float boilSpeed;
    public float boilTime;
    public float boilStrength;
    float boilStrengthGoal;
    public float boilTightness;
    float boilStrengthDir = 1;
    float boilLerpSpd = 1;
    public bool boilWheelToo;
    public bool scrubChoice;

    /// <summary>
    /// Re-enabling the object clears the hold state, except while a chosen fade-out is still
    /// running.
    /// </summary>
    void OnEnable()
    {
        if (fadeOutTween.active)
        {
            return;
        }
        counter = 0;
        chosen = false;
        fillAmount = 0;   
    }

    /// <summary>
    /// Jumps the boil strength to 3 and lets it fall at 3 per second, so the flash lasts about one
    /// second.
    /// </summary>
    void PerformEvolutionBoilFlash()
    {
        boilStrength = 3f;
        boilStrengthGoal = 0;
        boilStrengthDir = -1;
        boilTightness = 1f;
        boilSpeed = 2;
        boilLerpSpd = 3;
        boilWheelToo = false;
    }

    /// <summary>
    /// For a normal choice with timeToSelect 1, the stretch factor is (0.5 + 0.2) / 0.5 = 1.4.
    /// rawFillFrac 0 then gives −0.2, 0.5 gives 0.5, and 1 is reached at about 0.857. A resistant
    /// choice uses twice the time, which gives a factor of 1.2, so the linear part runs slower. Its
    /// lower half is curved from fill / 0.5 and then halved. Above the half point the upper half is
    /// curved on its own, and the 0.002 offset keeps the result above 0.5 when the curved part is
    /// zero.
    /// </summary>
    void setFillAmount()
    {
        rawFillFrac = counter / timeToSelect;
        
        if (isResistant && counter > timeToSelect/2)
        {
            fillAmount = .5f + Dratavex.Math.curve((rawFillFrac - .5f) * 2, 2, true) * .5f + .002f;
        }
        else
        {
            float realTimeToSelect = timeToSelect;
            
            if (isResistant)
            {
                realTimeToSelect *= 2f;
            }

            float fillExpand = (realTimeToSelect * .5f + .2f) / (realTimeToSelect * .5f);

            fillAmount = (rawFillFrac - .5f) * fillExpand + .5f;

            if (isResistant)
            {
                fillAmount = Dratavex.Math.curve(fillAmount / .5f, 2f, true) * .5f;
            }
        }
        
    }

    /// <summary>
    /// The order matters: boil time advances, then evolution gating, edge-triggered cues, the timer
    /// cue, hold accumulation, fill, resistance effects and finally haptic ticks.
    /// </summary>
    private void Update()
    {
        if (Mgr_PlayState.IsPaused())
        {
            return; //slightly hacky; suppresses all comp-stuff and button/mouse detection on choices when pausing
        }

        boilTime += GameTime.deltaTime * boilSpeed;

        // In LL mode the boil values are pushed to the capsule shapes, which may already be
        // destroyed.
        if (choiceMode == ChoiceModeOption.LL)
        {
            foreach (RoundRect rr in myRoundrects)
            {
                if (rr == null)
                {
                    continue;
                }

                rr.BoilStrength = boilStrength;
                rr.BoilTightness = boilTightness;
                rr.boilTime = this.boilTime;
            }
        }

        if (evolutionAnimInProgress)
        {
            return;
        }

        // Evolution cues fire only on the frame the hold state changes. The resist-bail cue also
        // needs the fill to be past the half point.
        if (!chosen && !reject && isDown != wasDown)
        {
            if ((isDown && evolveOnHighlight) || (!isDown && evolveOnUnhighlight) || (!isDown && evolveOnResistBail && fillAmount > .5f))
            {
                PerformEvolutionBoilFlash();
                HandleNextStackItem(true);
                wasDown = isDown;
                return;
            }
        }
        wasDown = isDown;

        // The timer cue runs only while the choice is not held, so holding pauses the countdown.
        // When it reaches zero the entry evolves and the boil decays from 1.
        if (!chosen && !reject && timerCueSecs > 0)
        {
            if (!isDown && !Mgr_PlayState.IsPaused())
            {
                boilStrengthGoal = 1;
                boilStrengthDir = 1;
                boilTightness = 1;
                boilSpeed = 1;
                boilLerpSpd = 6;
                boilWheelToo = false;

                timerCueSecs -= GameTime.deltaTime;
                if (timerCueSecs <= 0)
                {
                    HandleNextStackItem(true);
                    boilStrength = 1;
                    boilStrengthGoal = 0;
                    boilStrengthDir = -1;
                    return;
                }
            }
        }


        // A held choice counts up only while the controller still reports no choice (Chosen ==
        // −1). Otherwise a released choice drains.
        if (!manualMode && isDown && choiceController.Chosen == -1)
        {
            if (isResistant)
            {
                if (!hasSetResistantTrigger)
                {
                    hasSetResistantTrigger = true;
                }

                // Past the half point without both resist buttons, the counter drains at 1 per
                // second but never below half. The early return skips the rest of the frame's
                // updates.
                if (!choiceController.ResistButtonBothPressed && fillAmount > .5f)
                {
                    counter -= GameTime.deltaTime * 1f;
                    if (counter / timeToSelect < .5f)
                    {
                        counter = timeToSelect / 2;
                    }
                    setFillAmount();

                    if (!chosen && !reject)
                    {
                        if (evolveOnResistBail)
                        {
                            PerformEvolutionBoilFlash();
                            HandleNextStackItem(true);
                        }
                    }

                    return;
                }
            }
            float boilWobbly = 1;

            // Above the half point a resistant choice counts at one third speed. With timeToSelect
            // 1, the second half takes 1.5 s.
            if (isResistant && counter > timeToSelect / 2)
            {
                boilWobbly /= 3;
            }
            counter += GameTime.deltaTime * boilWobbly;

            if (isUnselectable)
            {
                counter = 0;
            }

            // Without both resist buttons a resistant choice cannot climb past the half point.
            if (isResistant && !choiceController.ResistButtonBothPressed)
            {
                counter = Mathf.Min(counter, timeToSelect / 2);
            }

            if (counter >= timeToSelect)
            {
                OnChoose();
                counter = 0;
                isDown = false;
            }
        }
        else if (!isDown && counter > 0)
        {
            counter -= GameTime.deltaTime * 2;
        }

        setFillAmount();

        // The two flags differ only at exactly 0.5. That is where the counter cap holds the fill,
        // so the resist animation shows while the past-resistance boil does not fire.
        bool atResistance = fillAmount >= .5;
        bool pastResistance = fillAmount > .5;

        if (isResistant)
        {
            if (isDown)
            {
                if (atResistance)
                {
                    if (!wasAtResistance)
                    {
                        choiceController.ResistantAnim(true);
                    }
                }
                else
                {
                    choiceController.ResistantAnim(false);
                }

                // The first frame past 0.5 triggers a strong decaying boil. Below 0.5, while held,
                // the boil ramps toward 1.5 instead.
                if (pastResistance)
                {
                    if (!wasPastResistance)
                    {
                        boilStrength = 3;
                        boilStrengthGoal = 0;
                        boilStrengthDir = -1;
                        boilTightness = 4f;
                        boilSpeed = 4f;
                        boilLerpSpd = 18f;
                        boilWheelToo = true;
                    }
                }
                else
                {
                    boilStrengthGoal = 1.5f;
                    boilStrengthDir = 1;
                    boilTightness = 2;
                    boilSpeed = 4;
                    boilLerpSpd = 12;
                    boilWheelToo = true;
                }
            }
            else
            {
                boilStrengthGoal = 0;
                boilStrengthDir = -1;
                boilLerpSpd = 6;
                boilWheelToo = true;
            }
        }

        wasAtResistance = atResistance;
        wasPastResistance = pastResistance;

        // A gamepad tick plays each time the held fill crosses a tenth. For example, 0.28 to 0.31
        // crosses from 2 to 3 and ticks. Leaving the 0 to 0.1 band gives no tick.
        if (isDown && lastFill < rawFillFrac)
        {
            int lastFillInt = Mathf.FloorToInt(lastFill * 10);
            int fillInt = Mathf.FloorToInt(rawFillFrac * 10);

            if (lastFillInt != fillInt && fillInt > 0)
            {
                Scr_GamepadManager.Instance.PlayGamepadFeedback(Scr_GamepadManager.ChoiceFillTick, ChoiceSideToHapticSide(side), 1f, Dratavex.Math.curve(rawFillFrac, 1.75f, false));
            }
        }
        lastFill = rawFillFrac;
    }

    float highlightAmt;
    const float strokeThickness = 4;
    /// <summary>
    /// Highlight moves 1/(4/60) per second, which is a quarter step per frame at 60 fps.
    /// </summary>
    const float highlightTweenLength = 4f / 60; //4-frame linear choice color transition between buttons

    float tarotStartScale;
    Vector3 tarotStartPos;
    Quaternion tarotStartRot;

    float lastFill;

    /// <summary>
    /// Tarot stages run in a chain: arrival (started in Start), then flip (started by
    /// ChosenSlowHide), then middle travel once the flip ends after a pause, then zoom once the
    /// travel ends. Unchosen cards schedule the middle travel directly.
    /// </summary>
    void LateUpdate()
    {
        if (Mgr_PlayState.IsPaused())
        {
            return; //slightly hacky; suppresses all comp-stuff and button/mouse detection on choices when pausing. LateUpdate checks its individual cases 
        }

        if (choiceMode == ChoiceModeOption.Tarot)
        {
            if (tarotArrivalTween.active)
            {
                // The card drops from y = 10 to its laid-out height and turns from upright to its
                // laid-out angle.
                float tweenFrac = Dratavex.Math.curve(tarotArrivalTween.getFrac(), 4f, true);
                idlePosition = new Vector3(tarotStartPos.x, Mathf.Lerp(10, tarotStartPos.y, tweenFrac), 0);
                transform.localRotation = Quaternion.Lerp(Quaternion.identity, tarotStartRot, tweenFrac);
            }

            if (tarotFlipTween.active)
            {
                float tweenFrac = Dratavex.Math.curve(tarotFlipTween.getFrac(), 2f, true);
                // The x scale |cos(πf)| goes 1 → 0 → 1, so the card is edge-on at f = 0.5. That is
                // the moment the face texture is swapped.
                tarotFlipper.localScale = new Vector3(Mathf.Abs(Mathf.Cos(tweenFrac * Mathf.PI)), 1, 1);
                tarotFlipper.localPosition = new Vector3(0, Mathf.Sin(tweenFrac * Mathf.PI) * -.1f, 0);
                tarotShine.localPosition = new Vector3(0, Mathf.Lerp(tarotShineY1, tarotShineY2, 1 - Mathf.Sin(tweenFrac * Mathf.PI)), 0);
                if (tweenFrac > .5 && !tarotFlippedYet)
                {
                    tarotFlippedYet = true;
                    tarotFace.material.mainTexture = Resources.Load("tarot_" + tarotName.ToLower()) as Texture;
                    tarotShine.GetComponent<LayerEffectSettings>().opacity = 1;
                }
                if (tarotFlippedYet)
                {
                    // After the swap, the glow and blur fade from full at f = 0.5 to none at f =
                    // 1.
                    float tweenFracInverse = 1 - (tweenFrac - .5f) * 2;
                    tarotFrontGlowSettings.opacity = 0;
                    tarotBackGlowSettings.opacity = tweenFracInverse;
                    tarotBackGlowBlur.blurAmt = tarotBlurMax * tweenFracInverse;
                }

                // Checked after this frame's sample, so the middle travel is scheduled once the
                // flip reports finished.
                if (!tarotFlipTween.active)
                {
                    tarotMiddleTravelTween.startIn(tarotAfterFlipPause);
                }
            }

            if (tarotMiddleTravelTween.active)
            {
                float tweenFrac = Dratavex.Math.curve(Dratavex.Math.curve(tarotMiddleTravelTween.getFrac(), 2f, true), 1.5f, false);
                idlePosition = Vector3.Lerp(tarotStartPos, Vector3.zero, tweenFrac);
                transform.localRotation = Quaternion.Lerp(tarotStartRot, Quaternion.identity, tweenFrac);
                tarotShine.localPosition = new Vector3(0, Mathf.Lerp(tarotShineY2, tarotShineY3, tweenFrac), 0);
                // For the chosen card the hover push of 1 falls to 0 as the card reaches the
                // center.
                if (chosen)
                {
                    shiftedAmt = 1 - tweenFrac;
                }

                if (!tarotMiddleTravelTween.active)
                {
                    tarotZoomTween.startIn();
                }
            }

            if (tarotZoomTween.active)
            {
                float tweenFrac = Dratavex.Math.curve(tarotZoomTween.getFrac(), 2f);
                transform.localScale = Vector3.one * Mathf.Lerp(tarotStartScale, tarotStartScale * 1.3f, tweenFrac);
                tarotShine.localScale = new Vector3(1, Mathf.Lerp(tarotShineStartScale, tarotShineEndScale, tweenFrac), 1);
                tarotShine.localPosition = new Vector3(0, Mathf.Lerp(tarotShineY3, tarotShineY4, tweenFrac), 0);
            }
        }
        else if (chosen)
        {
            if (fadeOutTween.active)
            {
                SetFade(fadeOutTween.getFrac(true));
                if (!fadeOutTween.active)
                {
                    Debug.Log("destroy after bg finishes tween");
                }
            }

            if (outlineThinTween.active)
            {
                float tweenFrac = outlineThinTween.getFrac();
                // The outline falls from twice its normal thickness to 0 while growing outward by
                // up to a quarter of the bubble height.
                outline.Stroke = Mathf.Lerp(strokeThickness * 2, 0, Dratavex.Math.curve(tweenFrac, 1, false));
                setExpandedCapsuleSize(outline, ChoicesMaster.bubbleH / 4 * Dratavex.Math.curve(tweenFrac, 8, true));
            }

            if (bgDeHighlightTween.active)
            {
                bg.FillColor = Color.Lerp(hoverColor, normalColor, bgDeHighlightTween.getFrac());
            }

        }
        else if (!isUnselectable && !unchosen)
        {
            highlightAmt += GameTime.deltaTime / highlightTweenLength * (isDown ? 1f : -1f);
            highlightAmt = Mathf.Clamp01(highlightAmt);
            bg.FillColor = Color.Lerp(normalColor, hoverColor, highlightAmt);
            outline.Stroke = Mathf.Lerp(0, strokeThickness, highlightAmt);

            if (choiceMode == ChoiceModeOption.LL)
            {
                lineAnimator.setTimeVal((GameTime.time - startTime) * 2);
            }
        }

        // The old text rises by bubbleH · f⁴. When that ends, the pending text is applied and the
        // new text rises from −bubbleH while the width blends from the old value to the new one.
        if (textEvolutionTweenOut.active)
        {
            tmpComponent.rectTransform.anchoredPosition = new Vector3(0, ChoicesMaster.bubbleH * Mathf.Pow(textEvolutionTweenOut.getFrac(), 4), 0);
            if (!textEvolutionTweenOut.active)
            {
                UpdateTextToAwaiting();
                textEvolutionTweenIn.startIn();
            }
        }

        if (textEvolutionTweenIn.active)
        {
            tmpComponent.rectTransform.anchoredPosition = new Vector3(0, -ChoicesMaster.bubbleH * Mathf.Pow(1 - textEvolutionTweenIn.getFrac(), 4), 0);
            ResizeChoiceTo(Mathf.Lerp(oldTextW, newTextW, Dratavex.Math.curve(textEvolutionTweenIn.getFrac(), 2f, true)));

            if (!textEvolutionTweenIn.active)
            {
                evolutionAnimInProgress = false;
            }
        }

        if (!manualMode)
        {
            refreshPosition();
        }


        // Before the flip, the glow on an unflipped card follows its hover push. After the flip
        // the flip stage controls the glow.
        if (choiceMode == ChoiceModeOption.Tarot && !tarotFlippedYet) //tarot only- only show on unflipped face, and since we pulled out of flipper, procs once
        {
            tarotBackGlowSettings.opacity = tarotFrontGlowSettings.opacity = shiftedAmt;
            tarotBackGlowBlur.blurAmt = tarotBlurMax * shiftedAmt;
        }

        // For example, a strength of 3 with goal 0, direction −1 and speed 3 reaches 0 after one
        // second and stays there.
        boilStrength += boilStrengthDir * GameTime.deltaTime * boilLerpSpd;
        if (boilStrengthDir > 0)
        {
            boilStrength = Mathf.Min(boilStrength, boilStrengthGoal);
        }
        else
        {
            boilStrength = Mathf.Max(boilStrength, boilStrengthGoal);
        }

        if (choiceMode != ChoiceModeOption.Tarot)
        {
            // The background and outline share one noise offset scaled by 2.5 × shakiness. A
            // shakiness of 0 keeps both centered.
            outline.transform.localPosition = bg.transform.localPosition = new Vector3(Dratavex.Math.slowNoise(GameTime.time * 25), Dratavex.Math.slowNoise(GameTime.time * 25 + 100), 0) * shakiness * 2.5f;
        }
    }

    void refreshPosition()
    {
        // For a right-side choice with text width 300 and full shift, the x offset is 150 + 135 +
        // 160 = 445 from idlePosition.
        transform.localPosition = idlePosition + alignDirVec * (choiceTextW * .5f + marginFullW) + shiftedAmt * shiftDirVec * pushDist;
    }

    const float SLASH_HL_STATE_CHANGE_DURATION = 1 / 6f;
    float pushDist;
    float oldTextW, newTextW;
    string AwaitingEvolutionText;

    //list of all roundrects of ring, populated in start
    List<RoundRect> myRoundrects;

    /// <summary>
    /// Clears the hold, selection and shift state and the resist animation. A tarot card also
    /// returns to its card back, its laid-out pose and its start scale.
    /// </summary>
    public void ResetChoice()
    {
        counter = 0f;
        fillAmount = 0f;
        hasSetResistantTrigger = false;
        choiceController.ResistantAnim(false);
        isDown = false;

        shiftedAmt = 0;
        chosen = false;
        reject = false;
        unchosen = false;

        if (choiceMode == ChoiceModeOption.Tarot)
        {
            tarotBackGlowSettings.opacity = tarotFrontGlowSettings.opacity = 0f;
            tarotShine.GetComponent<LayerEffectSettings>().opacity = 0;
            tarotFace.material.mainTexture = Resources.Load("tarot_back") as Texture;
            idlePosition = tarotStartPos;
            transform.localRotation = tarotStartRot;
            transform.localScale = new Vector3(tarotStartScale, tarotStartScale, 1);
            tarotShine.localScale = new Vector3(1, tarotShineStartScale, 1);

            tarotFlippedYet = false;
        }
    }

    /// <summary>
    /// Without outAmt, the shift is 1 when held and 0 when released. The shift updates even after
    /// the choice is chosen, but the hold state does not. Hovering a resistant choice already at
    /// the half point replays the resist animation. Any other hover clears the edge flags so the
    /// next crossing fires again.
    /// </summary>
    public void IsDown(bool v = true, float outAmt = -1f)
    {
        if (isUnselectable)
        {
            return;
        }
        if (outAmt < 0)
        {
            outAmt = v ? 1 : 0;
        }

        shiftedAmt = outAmt;


        if (isDown != v && !chosen)
        {
            isDown = v;

            if (isDown)
            {
                choiceController.audioSource.PlayOneShot(choiceController.choiceHover);
                Scr_GamepadManager.Instance.PlayGamepadFeedback(Scr_GamepadManager.ChoiceHover, ChoiceSideToHapticSide(side));

                choiceController.LastHover = this;

                if (isResistant && fillAmount >= .5)
                {
                    choiceController.ResistantAnim(true);
                }
                else
                {
                    choiceController.ResistantAnim(false);
                    wasAtResistance = false;
                    wasPastResistance = false;
                }
            }
            else
            {
                choiceController.ResistantAnim(false);
            }
        }
    }

    /// <summary>
    /// Only the first call counts, and an unselectable choice or a play state that is not waiting
    /// for a choice blocks it. Clearing the event system selection stops further submit input from
    /// reaching this object.
    /// </summary>
    public void OnChoose()
    {
        if (chosen)
        {
            return;
        }

        if (isUnselectable)
        {
            return;
        }

        if (!Mgr_PlayState.Instance.WaitingForChoice && !manualMode)
        {
            return;
        }

        chosen = true;
        choiceController.PassChoice(i, gameObject);
        
        choiceController.ResistantAnim(false);
        
        fillAmount = 1;
        Scr_GamepadManager.Instance.PlayGamepadFeedback(Scr_GamepadManager.ChoicePop);

        EventSystem.current.SetSelectedGameObject(null);
    }

    void SetFade(float alpha)
    {
        // The fill alpha tops out at 0.8 while the text goes to full white.
        Color bgCol = bg.FillColor;
        bgCol.a = .8f * alpha;
        bg.FillColor = bgCol;

        Color txtCol = Color.white;
        txtCol.a = alpha;
        tmpComponent.color = txtCol;
    }

    /// <summary>
    /// The chosen card is given order 1 and unchosen cards order 0, so the chosen card draws above
    /// the others.
    /// </summary>
    void SetTarotDrawOrder(int order)
    {
        List<GameObject> tarotObjs = new List<GameObject>();
        tarotObjs.Add(tarotFace.gameObject);
        tarotObjs.Add(tarotBackGlowSettings.gameObject);
        tarotObjs.Add(tarotFrontGlowSettings.gameObject);
        tarotObjs.Add(tarotShine.gameObject);
        foreach (GameObject name in tarotObjs)
        {
            name.GetComponent<MeshRenderer>().sortingOrder = order;
            name.GetComponent<LayerEffectSettings>().sortOrder = order;
        }
    }

    public void OnReject()
    {
        // A rejected choice ignores the hold-edge cues, the timer cue and the bail evolution.
        reject = true;
    }

    const float TAROT_STUFF_DURATION = 1f / 3;
    public void UnchosenInstantHide(int tarotUnchosenIndex)
    {
        if (choiceMode == ChoiceModeOption.Tarot)
        {
            // Unchosen cards wait out the chosen card's flip and then leave in turn. For example,
            // index 2 waits 1/6 + 1/3 + 2/3 + 2/6 = 1.5 s.
            tarotMiddleTravelTween.startIn(tarotStartPause + tarotFlipTime + tarotAfterFlipPause + tarotPerCardUnchosenPause * tarotUnchosenIndex);
            SetTarotDrawOrder(0);
        }
        else
        {
            SetFade(0);
            outline.Stroke = 0; //RNG option - hides UI thing
            if (choiceMode == ChoiceModeOption.LL)
            {
                lineAnimator.setTimeVal(0);
            }
            Destroy(transform.gameObject);
        }
        unchosen = true;
    }

    /// <summary>
    /// Tarot cards flip after a 1/6 s pause. Other choices thin their outline first and start
    /// fading once the outline tween's duration has passed.
    /// </summary>
    public void ChosenSlowHide() //a click acknowledgement
    {
        if (choiceMode == ChoiceModeOption.Tarot)
        {
            tarotFlipTween.startIn(tarotStartPause);
            SetTarotDrawOrder(1);
        }
        else
        {
            outlineThinTween.startIn();
            fadeOutTween.startIn(outlineThinTween.duration);

            if (choiceMode == ChoiceModeOption.LL)
            {
                lineAnimator.setTimeVal(0);
            }
        }
    }

    void FixedUpdate()
    {
        vignetteAmount = Mathf.Clamp01(vignetteAmount); //clamp in case we started on a non-threshold
        // Eases 3% of the gap per fixed step.
        vignetteAmount += (rawFillFrac - vignetteAmount) * .03f;

        // Only the upper half of the fill drives the zoom. For example, rawFillFrac 0.75 gives 0.5
        // before the curves are applied.
        float zoomAmtRaw = Mathf.Clamp01((rawFillFrac - .5f) * 2);
        zoomAmt = Dratavex.Math.curve(Dratavex.Math.curve(zoomAmtRaw, 2f), 3f, true);
    }
}
