/*
 * An ElementListPage that holds a list of SettingsItem entries, three tooltip text fields, a
 * revert-to-default action and the Setting currently tracked.
 */
using System.Collections.Generic;
using ScheduleOne;
using ScheduleOne.UI;
using ScheduleOne.UI.Menus;
using TMPro;
using UnityEngine;
using UnityEngine.Localization.Settings;

public class SettingsPage : ElementListPage
{
	[Header("Data")]
	[SerializeField]
	public List<SettingsItem> items;

	[Header("References")]
	[SerializeField]
	public TextMeshProUGUI tooltipTitle;

	[SerializeField]
	public TextMeshProUGUI tooltip;

	[SerializeField]
	public TextMeshProUGUI defaultValueTip;

	[Header("Inputs")]
	[SerializeField]
	public LabelledRewiredAction revertToDefault;

	public Setting currentSetting;
}
