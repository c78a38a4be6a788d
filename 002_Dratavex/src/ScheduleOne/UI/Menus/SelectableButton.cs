/*
 * A selectable element implementing IPointerDownHandler, so the EventSystem calls OnPointerDown on
 * a pointer press over it; onPress is assignable in the Inspector.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using System.Runtime.CompilerServices;



#nullable disable
namespace ScheduleOne.UI.Menus;

[AddComponentMenu("UI/Selectable Button")]
public class SelectableButton : SelectableElement, IPointerDownHandler, IEventSystemHandler
{
	public UnityEvent onPress;

	public void OnPointerDown(PointerEventData eventData)
	{
	}
}
