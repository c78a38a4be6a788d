/*
 * Holds the references a styling component works with: the selectable element, a text label,
 * outline and fill rectangles, and a hardware change listener.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Localization;
using System.Runtime.CompilerServices;



#nullable disable
namespace ScheduleOne.UI.Menus;

/// <summary>
/// RequireComponent makes Unity add a HardwareChangeListener when this component is added, and
/// blocks its removal while this stays.
/// </summary>
[AddComponentMenu("Selectables/Basic Selectable Styler")]
[RequireComponent(typeof(HardwareChangeListener))]
public class BasicStyler : MonoBehaviour
{
	[Header("References")]
	public SelectableElement selectable;

	public TextMeshProUGUI text;

	public RoundRectAuto outlineRect;

	public RoundRectAuto fillRect;

	public HardwareChangeListener hardwareChangeListener;
}
