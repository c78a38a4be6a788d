/*
 * Extends Unity's Scrollbar and implements IEndDragHandler, so the EventSystem calls OnEndDrag
 * when a drag on this scrollbar finishes.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace ScheduleOne.UI.Menus;

[AddComponentMenu("UI/Scrollbar (Block Other Inputs On Drag)")]
public class ScrollbarBlockOtherInputsOnDrag : Scrollbar, IEndDragHandler, IEventSystemHandler
{
	public int blockOtherInputsReasonId;

	public void OnEndDrag(PointerEventData eventData)
	{
	}
}
