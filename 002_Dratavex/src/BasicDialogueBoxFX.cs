/*
 * Animates a choice box through hover, choose and reject effects by setting flags that Update
 * checks each frame to step colour and position lerps. Choosing moves the box to its parent's
 * origin, then after a pausable wait lifts and fades it before passing the chosen index to
 * InkMaster.ActiveInstance.FinishChoices. Rejecting slides it sideways and fades it. The chosen
 * and reject flags block later hovers, and ResetBoxFX clears the flags and restores the colour
 * captured in Start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Dratavex;

/// <summary>
/// Choices have a basic Hover and Drop functionality.
/// </summary>
public class BasicDialogueBoxFX : MonoBehaviour
{

    bool hover;
    Vector3 noHoverPos, hoverPos;
    
    public float hoverUpAmount, moveOverAmount, moveUpAmount;
    public float lerpHoverSpeed,
        lerpChooseSpeed,
        hideSpeed,
        waitTime;
    public Vector3 hoverScale = new Vector3(1.05f, 1.05f, 1.05f);
    public static Vector3 noHoverScale = new Vector3(1f, 1f, 1f);

    public Color
        hoverCol = new Color(1, 1, 1, 0),
        noHoverCol = new Color(30, 0, 190),
        startCol,
        textStartCol,
        hideTextCol = new Color(1, 1, 1, 0);

    Image img;
    Transform trans;
    int choice;
    bool lerpCol, lerpScale, lerpPos, lerpFontCol, lerpChoose;
    Color thisCol, goToCol, textGoToCol;
    Vector3 thisPos, goToPos, startPos;
    float lerpColTime, lerpChooseTime;

    bool chosen, hide, reject;

    private void Start()
    {
        img = GetComponent<Image>();
        trans = GetComponent<Transform>();
        startCol = img.color;
        startPos = transform.position;
    }
    private void Update()
    {
        if (trans == null)
        {
            trans = GetComponent<Transform>();
        }

        if (img == null)
        {
            img = GetComponent<Image>();
        }

        if (lerpCol)
        {
            LerpHovering();
        }

        if (lerpChoose)
        {
            LerpChoosing();
        }
        if (hide)
        {
            LerpHiding();
        }
    }

    public void ResetBoxFX()
    {

        chosen = false;
        hide = false;
        reject = false;

        lerpCol = false;
        lerpChoose = false;
        hide = false;

        img = GetComponent<Image>();
        img.color = startCol;

    }

    #region Lerps
    /// <summary>
    /// With a lerpHoverSpeed of 4 the fade completes after about 0.25 seconds; Color.Lerp clamps at
    /// 1, so the colour then equals goToCol and the flag clears.
    /// </summary>
    void LerpHovering()
    {
        //text has no depth so has to be done behind the scenes
        lerpColTime += (Time.deltaTime * lerpHoverSpeed);
        img.color = Color.Lerp(thisCol, goToCol, lerpColTime);
        if (img.color == goToCol)
        {
            lerpCol = false;
        }
    }

    /// <summary>
    /// Shares lerpChooseTime with the hiding stage. Once the clamped slerp reaches goToPos, a
    /// chosen box is retargeted upward with a transparent colour and the time is reset, while a
    /// rejected box just stops.
    /// </summary>
    void LerpChoosing()
    {
        lerpChooseTime += (Time.deltaTime * lerpChooseSpeed);

        img.color = Color.Lerp(thisCol, goToCol, lerpChooseTime);
        trans.localPosition = Vector3.Slerp(thisPos, goToPos, lerpChooseTime);

        if (trans.localPosition == goToPos)
        {
            lerpChoose = false;

            //Levitate out of text 
            if (chosen)
            {
                thisPos = trans.localPosition;
                goToPos = new Vector3(trans.localPosition.x, trans.localPosition.y + moveUpAmount, trans.localPosition.z);
                goToCol = new Color(0, 0, 0, 0);
                lerpChooseTime = 0;
                StartCoroutine(Wait(waitTime));
            }
        }
    }

    /// <summary>
    /// Checking chosen again after the wait lets a reset during the pause cancel the hiding stage.
    /// </summary>
    IEnumerator Wait(float i)
    {
        yield return new PausableWaitForSeconds(i);
        if (chosen)
        {
            hide = true;
            lerpChooseTime = 0;
        }
    }

    /// <summary>
    /// Hiding runs hideSpeed times faster than choosing; reaching the raised position reports the
    /// choice, and hide is cleared so it does not report again.
    /// </summary>
    void LerpHiding()
    {
        lerpChooseTime += (Time.deltaTime * (lerpChooseSpeed * hideSpeed));

        img.color = Color.Lerp(thisCol, goToCol, lerpChooseTime);
        trans.localPosition = Vector3.Lerp(thisPos, goToPos, lerpChooseTime);
        if (trans.localPosition == goToPos)
        {
            InkMaster.ActiveInstance.FinishChoices(choice);
            hide = false;
        }
    }


    #endregion

    public void OnPointerEnter(PointerEventData eventData)
    {
        
        if (!chosen & !reject)
        {
            Hover();
        }
    }

    /// <summary>
    /// Only the first call of a hover saves the resting position and restarts the colour fade;
    /// repeat calls just reapply the hover scale and the saved raised position.
    /// </summary>
    public void Hover()
    {
        //Save current position stuff to the original
        if (!hover)
        {
            noHoverPos = transform.localPosition;
            hoverPos = new Vector3(noHoverPos.x, noHoverPos.y + hoverUpAmount, noHoverPos.z);
            hover = !hover;
            thisCol = img.color;
            lerpColTime = 0;
            lerpCol = true;
        }

        goToCol = hoverCol;
        transform.localScale = hoverScale;
        transform.localPosition = hoverPos;
    }

    public void ExitHover()
    {

        if (hover)
        {
            hover = !hover;
            thisCol = img.color;
            lerpColTime = 0;
        }

        thisCol = img.color;
        goToCol = noHoverCol;
        lerpCol = true;
        transform.localScale = noHoverScale;
        transform.localPosition = noHoverPos;
    }

    //Rising up and disappear
    public void OnChoose(int i)
    {

        // The index is held until the hide stage ends; the colour target equals the current
        // colour, so this first stage only moves the box.
        choice = i;

        //Pos
        thisPos = trans.localPosition;
        goToPos = new Vector3(0, 0, 0);

        //Color
        thisCol = img.color;
        goToCol = img.color;

        lerpChooseTime = 0;
        lerpChoose = true;
        chosen = true;
      
    }

    //Slide off sidebs
    public void OnReject()
    {
        trans = transform;
        img = GetComponent<Image>();
        //Pos

        float moveOver = moveOverAmount;
        // Slides away from the centre: with moveOverAmount 200, a box at x -50 targets -250 and
        // one at x 50 targets 250.
        if(trans.localPosition.x < 0)
        {
            moveOver *= -1;
           
        }

        textGoToCol = hideTextCol;
        reject = true;
        thisPos = trans.localPosition;

        goToPos = new Vector3(trans.localPosition.x + moveOver, trans.localPosition.y, trans.localPosition.z);

        //Color
        thisCol = img.color;
        goToCol = new Color(0, 0, 0, 0);

        lerpChooseTime = 0;
        lerpChoose = true;
        // Keeping chosen false means LerpChoosing ends after the slide, without the lift and
        // FinishChoices call.
        chosen = false;
    }
}
