/*
 * A selectable element for prompt buttons, holding its text, outline and fill rectangles, a Unity
 * Button and a hardware change listener.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace ScheduleOne.UI.Menus;

public class ConfirmationPromptButton : SelectableElement
{
	[Header("References")]
	public TextMeshProUGUI text;

	public RoundRectAuto outlineRect;

	public RoundRectAuto fillRect;

	public Button button;

	public HardwareChangeListener hardwareChangeListener;
}
