/*
 * Drives character sprites and arrivals from a Timeline track of SpriteSwitchBehaviour clips.
 * ProcessFrame walks every input each frame. The first frame a clip gains weight, it resolves the
 * clip's linked transform, falling back to finding the track binding's name in the current view.
 * It then applies the clip's hide, sprite sequence or expression settings once, and the played
 * flag is reset when the weight returns to zero. After that it calls the base ProcessFrame. The
 * LerpClip override forwards arrive and leave requests to CKnotCharacterManager: once per clip
 * change in play mode, and on every call in edit mode.
 */
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.SceneManagement;
using UnityEngine.Timeline;

public class SpriteSwitchMixerBehaviour : ClipAwareMixerBehaviourLerper<SpriteSwitchBehaviour> {


    /// <summary>
    /// Set after the missing-binding warning prints, so that warning appears only once; Awake
    /// clears it again.
    /// </summary>
    bool firstFrame;
    /// <summary>
    /// The last clip LerpClip acted on in play mode; a clip triggers an arrive or leave only when
    /// it differs from this one and its frac is above zero.
    /// </summary>
    SpriteSwitchBehaviour lastClip;


    protected override bool shouldRoundTime() => false;


    public void Awake() {
        firstFrame = false;
    }


    public override void LerpClip(SpriteSwitchBehaviour insideBehaviour, float frac, object playerData) {
        if (insideBehaviour == null)
            return;

        // Clips not flagged for CKnot characters are ignored entirely by this method, in both play
        // and edit mode.
        if (!insideBehaviour.isCKnotCharacter) {
            return;
        }



        if (Application.isPlaying) {
            if (insideBehaviour != lastClip && frac > 0f) {
                lastClip = insideBehaviour;

                // Arriving or leaving counts as a real transition only once frac has reached 1;
                // e.g. an Arriving clip first seen at frac 0.4 calls ArriveCharacter with false.
                bool isARealTransition = frac >= 1f;

                // Hold here to catch the arguments during leave/arrive
                var __ = insideBehaviour.LinkedTransform.GetComponent<CKnotCharacterInfo>().gameObject.name;

                switch (insideBehaviour.cKnotArrivalStatus) {
                    case SpriteSwitchBehaviour.CKnotArrivalStatus.Arriving:
                        CKnotCharacterManager.Instance.ArriveCharacter(insideBehaviour, isARealTransition);
                        break;

                    case SpriteSwitchBehaviour.CKnotArrivalStatus.Leaving:
                        CKnotCharacterManager.Instance.LeaveCharacter(insideBehaviour, isARealTransition);
                        break;

                    // Present always passes true, whatever the frac.
                    case SpriteSwitchBehaviour.CKnotArrivalStatus.Present:
                        CKnotCharacterManager.Instance.ArriveCharacter(insideBehaviour, true);
                        break;
                };
            }
        }
        else {
            // IN EDIT MODE
            bool bShouldSetVisible = false;
            // In edit mode visibility is recomputed on every call rather than once per clip:
            // Arriving shows once frac is above 0, Leaving shows while frac is below 1, and
            // Present always shows; any other status leaves bShouldSetVisible false and so calls
            // LeaveCharacter.
            switch (insideBehaviour.cKnotArrivalStatus) {
                case SpriteSwitchBehaviour.CKnotArrivalStatus.Arriving:
                    bShouldSetVisible = frac > 0f;
                    break;

                case SpriteSwitchBehaviour.CKnotArrivalStatus.Leaving:
                    bShouldSetVisible = frac < 1f;
                    break;

                case SpriteSwitchBehaviour.CKnotArrivalStatus.Present:
                    bShouldSetVisible = true;
                    break;

            }
            if (bShouldSetVisible) {
                CKnotCharacterManager.Instance.ArriveCharacter(insideBehaviour, true);
            }
            else {
                CKnotCharacterManager.Instance.LeaveCharacter(insideBehaviour, true);
            }
        }
    }

    public override void ProcessFrame(Playable playable, FrameData info, object playerData) {
        GameObject trackBinding = playerData as GameObject;
        if (trackBinding == null && !firstFrame) {
            firstFrame = true;
            PrettyPrint.pprint($"##A Sprite Switch track is missing it's track binding, please check##", "Integration", "#ffbb42");
        }


        int inputCount = playable.GetInputCount();
        for (int i = 0; i < inputCount; i++) {
            float inputWeight = playable.GetInputWeight(i);
            ScriptPlayable<SpriteSwitchBehaviour> inputPlayable = (ScriptPlayable<SpriteSwitchBehaviour>)playable.GetInput(i);
            SpriteSwitchBehaviour container = inputPlayable.GetBehaviour();

            // A zero-weight input clears played, so the clip's setup runs again when the playhead
            // re-enters it.
            if (inputWeight == 0f) {
                if (container.played == true) {

                    container.played = false;

                }
                continue;
            }
            else {
                // Setup runs once per entry, on the first frame the input has weight.
                if (container.played == false) {
                    container.played = true;

                    if (container.LinkedTransform == null) {
                        if (trackBinding == null) {
                            PrettyPrint.pprint($"##Missing both the linked tranform and track binding, please reassign trackbinding##", "Integration", "#ffbb42");
                            // Returning here, or at the null check just below, ends the whole
                            // frame: later inputs and the base ProcessFrame are skipped for this
                            // frame.
                            return;
                        }
                        // The linked transform is resolved from the bound GameObject's name and
                        // stored on the clip, so later entries reuse it.
                        container.LinkedTransform = GetLinkedTransform(trackBinding.name);
                    }
                    if (container.LinkedTransform == null)
                        return;
                    CharacterCtrl charSet = container.LinkedTransform.GetComponent<CharacterCtrl>();

                    // A hide clip first calls CallCharacterExpression with no sprite or
                    // expression, then still goes on into the sequence or expression branch below.
                    if (container.hide) {
                        charSet.CallCharacterExpression(null, null, false, 0, container.hide);
                    }

                    if (container.spriteSequence) {
                        container.LinkedTransform.GetComponent<SimpleSpriteListAnimation>().CallFromClip(container.loopAnim);
                    }
                    else {
                        charSet.CallCharacterExpression(container.spriteOLD, container.expressionName, container.loopAnim, container.trackID, container.hide);

                        // The mouth type is changed only on the expression path, never for sprite
                        // sequences.
                        if (container.changeMouthType) {
                            container.LinkedTransform.GetComponent<FriendlyMonster.RhubarbTimeline.RhubarbSprite>().mouthType = container.chosenMouthString;
                        }
                    }
                }
            }
        }

        base.ProcessFrame(playable, info, playerData); // Required for lerping
    }



    /// <summary>
    /// Looks the name up in the current view as given, then in upper case, then in lower case; e.g.
    /// "Ana" tries "Ana", "ANA", "ana". Logs an error and returns null if no view is current or
    /// none of the three matches.
    /// </summary>
    public Transform GetLinkedTransform(string charName) {
        if (ViewController.CurrentView == null) {
            Debug.LogError("shot controller is null ");
            return null;
        }
        View view = ViewController.CurrentView.GetComponent<View>(); // Get current view


        // Summon the character to the current role using that view
        Transform targetChar = view.FindCharInView(charName); // Set the linked transform
        if (targetChar == null) {
            targetChar = view.FindCharInView(charName.ToUpper());

            if (targetChar == null) {
                targetChar = view.FindCharInView(charName.ToLower());

                if (targetChar == null) {
                    Debug.LogError("No character of name " + charName + " found in view " + view.name);
                }
            }
        }
        return targetChar;
    }
}
