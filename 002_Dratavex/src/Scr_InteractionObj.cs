/*
 * Acts as one clickable button inside a Scr_Interaction panel. Releasing the pointer over this
 * same object calls Select, which marks it chosen, reports choiceInt to the nearest
 * Scr_Interaction at or above it, and hides the button. Reset clears chosen and shows the button
 * again. Pointer down only logs.
 */
using Rewired;
using UnityEngine;
using UnityEngine.EventSystems;

public class Scr_InteractionObj : MonoBehaviour, 
  IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
{
  public int choiceInt; // choice number
  public string toolTip;
  public bool chosen;
  // which interaction this is part of
  public Scr_Interaction mgr;

  //=================================================
  #region Mouse Input
  //=================================================
  public void OnPointerDown(PointerEventData eventData)
  {
    if (eventData.pointerCurrentRaycast.gameObject)
    {
      Mgr_DebugTools.MiscDebug("pointer down");
    }
  }

  public void OnPointerUp(PointerEventData eventData)
  {
    // The release counts only if the raycast still hits this object, so dragging off the button
    // before letting go does not select it.
    if (eventData.pointerCurrentRaycast.gameObject == gameObject)
    {
      Select();
    }
  }

  public void OnPointerEnter(PointerEventData eventData)
  {
  }

  public void OnPointerExit(PointerEventData eventData)
  {
  }

  #endregion
  //=================================================
	
  public void Select()
  {
    chosen = true;
    // Searches this object and its parents, so the button must sit under a Scr_Interaction.
    GetComponentInParent<Scr_Interaction>().SelectInteractionChoice(choiceInt);
    this.gameObject.SetActive(false);
  }

  public void Reset()
  {
    chosen = false;
    gameObject.SetActive(true);
  }
}
