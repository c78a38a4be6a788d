/*
 * Shows a character's expression in edit mode and at runtime. The character can be drawn with a UI
 * Image, Spine animations through Scr_SpineCtrl, or a SpriteRenderer. CallCharacterExpression
 * looks up the sprite or animation list for an expression name in characterDataSO and sends it to
 * the first of these that is present. Spine animations are routed to tracks chosen by GetTrackID.
 * Hiding a Spine character works by parking its MeshRenderer at sorting order -999 and remembering
 * the old order, which UnhideThisChar restores.
 */
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class CharacterCtrl : MonoBehaviour {

    public SO_Character characterDataSO;

    UnityEngine.UI.Image img;
    SpriteRenderer sRend;
    Scr_SpineCtrl spineCtrl;

    bool hidden;
    int storedSortingOrder;
    int storedZpos;

    public void Start()
    {
        // Caches whichever renderers exist. Each of the three may be null.
        img = this.GetComponentInChildren<UnityEngine.UI.Image>();
        spineCtrl = this.GetComponent<Scr_SpineCtrl>();
        sRend = this.GetComponent<SpriteRenderer>();
    }

    public void CallCharacterExpression(Sprite spriteOLD, string expressionName, bool loop, int trackID, bool hide = false)
    {
        // A hide request ends the call here, and no expression is applied.
        if (hide)
        {
            HideThisChar();
            return;
        }

        if (hidden)
        {
            UnhideThisChar();
            // After unhiding, the component references are fetched again before use.
            img = this.GetComponentInChildren<UnityEngine.UI.Image>();
            spineCtrl = this.GetComponent<Scr_SpineCtrl>();
            sRend = this.GetComponent<SpriteRenderer>();
        }

        MeshRenderer meshRenderer = this.GetComponent<MeshRenderer>();
        // -999 is the marker that HideThisChar uses. A character still at that order is refused
        // with an error.
        if (meshRenderer != null && meshRenderer.sortingOrder == -999)
        {
            Debug.LogError(this.name + " SORTING ORDER IS STUCK AT -999");
            return;
        }

        if(characterDataSO == null)
        {
            Debug.LogError("ERROR XPR02: there is no SO assigned to " + this.name + " in view " + ViewController.CurrentView.name);
            return;
        }

        // A directly supplied sprite is used only when no expression name is given.
        if(spriteOLD != null && (expressionName == null || expressionName == ""))
        {
            if (img != null)
            {
                img.sprite = (spriteOLD);
            }
            else if (sRend != null)
            {
                sRend.sprite = (spriteOLD);
            }
        }
        else if(img != null)
        {
            Sprite sprite = characterDataSO.GetSprite(expressionName);
            img.sprite = (sprite);
        }
	else if (spineCtrl != null)
	    {
		    List<string> anims = characterDataSO.GetSpines(expressionName);
		    if (anims == null)
		    {
			    return;
		    }
		    
		    foreach (string anim in anims)
		    {                
			    int setID = GetTrackID(anim);
			    spineCtrl.PlayAnim(anim, loop, setID);
		    }
	    }
	    else if (sRend != null)
	    {
		    Sprite sprite = characterDataSO.GetSprite(expressionName);
		    sRend.sprite = (sprite);
	    }
	    else
	    {
            // This branch is reached only with spineCtrl null, so it fetches the component again
            // and retries the Spine path.
            if(spineCtrl == null)
            {
                spineCtrl = this.GetComponent<Scr_SpineCtrl>();
                
                List<string> animsTry = characterDataSO.GetSpines(expressionName);
                if (animsTry == null)
                {
                    return;
                }
		    
                foreach (string anim in animsTry)
                {                
                    int setID = GetTrackID(anim);
                    spineCtrl.PlayAnim(anim, loop, setID);
                }
            }
	        

            if (spineCtrl==null)
            {
                Debug.LogError("ERROR XPR01: missing img/spriteRenderer/spine component on " + this.transform.name + " in " + ViewController.CurrentView.name);
            }
	    }
	    
	    // this fixes the timestep not doing the character state on the same instance that they are placed
	    Spine.Unity.SkeletonAnimationFixedTimestep fixedTimestep = this.GetComponent<Spine.Unity.SkeletonAnimationFixedTimestep>();
	    // Forcing an update makes the new animation state show on the same frame the character is
	    // placed.
	    if (fixedTimestep != null)
	    {
		    fixedTimestep.ForceUpdate();
	    }
    }

    public int GetTrackID(string animName)
    {
        // Works only on the last '/' segment. A trailing "_<number>" sets the track directly. For
        // example, "fang/body_idle_2" gives track 2, and a number above 9 gives -1.
        string[] suffixes = animName.Split('/');
        string prefix = suffixes[suffixes.Length - 1];

        int newID = -1;

        string[] substrings = suffixes[suffixes.Length - 1].Split('_');
        if (System.Int32.TryParse(substrings[substrings.Length - 1], out newID))
        {
            if (newID > 9)
            {
                Debug.Log("something has gone wrong with the track ID parser, wants to put " + animName + " on track id " + newID);
                return -1;
            }
            return newID;
        }

        int ignored;
        // If the segment starts with a digit, the second '_' part is checked instead of the first.
        // For example, "1_exp_smile" gives 3, "body_idle" gives 2, and anything else gives 4.
        bool numericStart = System.Int32.TryParse(prefix.Substring(0, 1), out ignored);

        string partToCheck = substrings[0];
        if (numericStart)
        {
            partToCheck = substrings[1];
        }
        
        switch (partToCheck.ToLower())
        {
            case "body":
                {
                    return 2;
                }
            case "xpr" :
            case "exp":
                {
                    return 3;
                }                
            default:
                {
                    return 4;
                }
        }
    }

    public void HideThisChar()
    {
        if(img != null)
        {
            img.enabled = false;
        }
        else if(spineCtrl != null)
        {
            // If the character is already at -999, 100 is stored instead, so unhiding does not
            // restore the hidden value.
            if (this.GetComponent<MeshRenderer>().sortingOrder != -999f)
            {
                storedSortingOrder = this.GetComponent<MeshRenderer>().sortingOrder;
            }
            else
            {
                storedSortingOrder = 100;
            }
            this.GetComponent<MeshRenderer>().sortingOrder = -999;
            spineCtrl.spineAnim.enabled = true;
        }
        else if(sRend != null)
        {
            sRend.enabled = false;
        }
        // The flag is set even when no renderer was found.
        hidden = true;
    }

    public void UnhideThisChar()
    {
        Debug.Log("reached unhide character");
        if (img != null)
        {
            img.enabled = true;
        }
        else if (spineCtrl != null)
        {
            Debug.Log(storedSortingOrder);
            this.GetComponent<MeshRenderer>().sortingOrder = storedSortingOrder;
        }
        else if (sRend != null)
        {
            sRend.enabled = true;
        }
        hidden = false;
    }

    public bool CheckForExpression(string expressionName)
    {
        if (characterDataSO == null)
        {
            return false;
        }
        if (spineCtrl == null)
        {
            return false;
        }
        // Returns true only when every listed animation exists on the Spine control. An empty list
        // also returns true.
        List<string> anims = characterDataSO.GetSpines(expressionName);
        if (anims == null)
        {
            return false;
        }
        foreach (string anim in anims){
            if (!spineCtrl.CheckForAnimation(anim))
            {
                return false;
            }
        }
        return true;
    }

}
