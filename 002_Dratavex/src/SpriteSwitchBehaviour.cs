using System;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Serialization;
using UnityEngine.Timeline;

////////////////////
////
//// SPRITE SWITCH BEHAVIOUR
///

[System.Serializable][NotKeyable] // <--- don't want these to be keyable inside the actual CUE sheets, better to recauclate the ink.
public class SpriteSwitchBehaviour : ClipAwareBehaviour
{
    public bool spriteSequence;
    public Sprite spriteOLD;

    public string expressionName;

    public bool loopAnim;

    public int trackID;

    public bool delete;

    /// <summary>
    /// Not serialized, so it starts false on every new playable.
    /// </summary>
    [NonSerialized] public bool played;

    public bool hide;
    Transform linkedTransform;

    public Transform LinkedTransform
    {
        get { return linkedTransform; }
        set { linkedTransform = value; }
    }

    public SO_Character characterDataSO; // read only outside of the behaevior
    public SpriteSwitchClip clipRef;

    public int chosenMouth;

    // can be set, represents what mouth codes our guy sshould be using.
    public bool pulledDefaultMouth;
    
    public bool changeMouthType;

    //* character status and mouth type

    public string chosenMouthString
    {
        get
        {
            // Falls back to "neutral" when the character has no mouth types.
            if (characterDataSO.mouthTypes == null || characterDataSO.mouthTypes.Count == 0) return "neutral";

            // chosenMouth must be a valid index into mouthTypes or this throws.
            return characterDataSO.mouthTypes[chosenMouth];
        }
    }
    
    private bool hasCheckedCKnotStatus;
    private bool isActuallyCKnotCharacter;
    public bool isCKnotCharacter
    {
        // Looked up once and cached; a transform assigned later is not re-checked after the first
        // lookup.
        get
        {
            // helps with editor clips
            if (LinkedTransform == null)
            {
                return false;
            }

            if (!hasCheckedCKnotStatus) 
            {
                isActuallyCKnotCharacter = LinkedTransform.GetComponent<CKnotCharacterInfo>() != null ? true : false;
                hasCheckedCKnotStatus = true;
            }
            return isActuallyCKnotCharacter;
        }
    }
    
    // if we get the bool if they're facing away, we can set values to their faced away state
    public bool cKnotFacingAway;

    public CKnotArrivalStatus cKnotArrivalStatus;
    
    public CKnotCharacterManager.CKnotAwaySide cKnotTweenAwaySide;

    public enum CKnotArrivalStatus
    {
        Present,
        Arriving,
        Leaving
    }

    public override void OnPlayableCreate(Playable playable)
        {
            
        }

    /// <summary>
    /// Returns true when the expression is missing, and also when there is no linked transform or
    /// CharacterCtrl.
    /// </summary>
    public bool CheckAnimationsExist()
    {
        if (linkedTransform == null && clipRef == null)
        {
            return true;
        }

        if (linkedTransform == null)
        {
            return true;
        }

        var charCtrl = linkedTransform.GetComponent<CharacterCtrl>();
        if (charCtrl == null)
        {
            return true;
        }

        return !charCtrl.CheckForExpression(expressionName);
    }
}
