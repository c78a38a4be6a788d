/*
 * A TabbedMenu for settings that adds Rewired action ids for unpause and apply. It also holds
 * prefabs for two prompts, a parent to place them under, the resolution Setting and a timer value.
 */
using ScheduleOne;
using ScheduleOne.UI;
using ScheduleOne.UI.Menus;
using UnityEngine;
using UnityEngine.UI;

public class SettingsMenu : TabbedMenu
{
	[Divider("SettingsMenu")]
	[Header("Pause Input")]
	[SerializeField]
	[RewiredAction]
	public int input_unpause;

	[SerializeField]
	[RewiredAction]
	public int input_apply;

	[Header("References")]
	[SerializeField]
	public GameObject applySettingsPromptPrefab;

	[SerializeField]
	public GameObject keepResolutionPromptPrefab;

	[SerializeField]
	public RectTransform promptParent;

	[SerializeField]
	public Setting resolutionSetting;

	[Header("Controls")]
	[SerializeField]
	public LabelledRewiredAction applyAction;

	[Header("Tweaks")]
	[SerializeField]
	public float resolutionPromptTimer;

	/// <summary>
	/// Typed as object, so whatever is stored here must be cast back to its real type before use.
	/// </summary>
	public object lastSafeResolutionValue;
}
