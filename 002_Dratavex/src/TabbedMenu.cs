/*
 * Declares an Interactable menu that lays out MenuPage pages alongside MenuTab tabs. It holds
 * references for the tab row, tab name field, tab controller and controls layout, and Rewired
 * action ids for tab switching, back and options. It also keeps fade timings, haptic feedback
 * assets, open and active flags, and the leaving and current pages. Code can subscribe to
 * onOpened, and to onClosed, which receives a bool.
 */
using System.Collections.Generic;
using ScheduleOne;
using ScheduleOne.UI;
using ScheduleOne.UI.Menus;
using TMPro;
using UnityEngine;
using UnityEngine.Localization.Settings;
using UnityEngine.UI;

/// <summary>
/// RequireComponent makes Unity add a SelectableGroupController to this GameObject when the menu is
/// added, and prevents removing it while the menu remains.
/// </summary>
[RequireComponent(typeof(SelectableGroupController))]
public class TabbedMenu : Interactable
{
	public delegate void OpenMenuCallback();

	public delegate void CloseMenuCallback(bool closeAll);

	public OpenMenuCallback onOpened;

	public CloseMenuCallback onClosed;

	[Header("References")]
	[SerializeField]
	public CanvasGroup MainCanvasGroup;

	[SerializeField]
	public Transform TabContainer;

	[SerializeField]
	public RectTransform TabRow;

	[SerializeField]
	public TextMeshProUGUI tabNameField;

	[SerializeField]
	public SelectableGroupController tabController;

	[SerializeField]
	public LayoutGroup controlsLayout;

	[SerializeField]
	public GameObject controlPrefab;

	public GameObject tabPrefab;

	public MenuPage[] pages;

	public MenuTab[] tabs;

	[Header("Input")]
	[RewiredAction]
	public int input_previousTab;

	[RewiredAction]
	public int input_nextTab;

	[RewiredAction]
	public int input_back;

	[RewiredAction]
	public int input_openOptions;

	/// <summary>
	/// The ruleset is named by a string, unlike the integer action ids above.
	/// </summary>
	[RewiredRuleset]
	public string ruleset_whileOpen;

	[Header("Tweaks")]
	public bool wrapAround;

	public bool rememberLastOpenedTab;

	public float backgroundFadeTime;

	public float menuFadeTime;

	public string reason;

	[Header("Haptics")]
	public SO_OneShotGamepadFeedback tabHaptic;

	public SO_OneShotGamepadFeedback pauseBeginHaptic;

	public SO_OneShotGamepadFeedback pauseEndHaptic;

	public float lastTabChangeDirection;

	public SimpleTweenPaused tabChangeTween;

	/// <summary>
	/// As a const it is fixed at compile time, is not serialized and cannot be changed from the
	/// Inspector.
	/// </summary>
	public const float tabChangeTweenDist = -50f;

	public MenuPage leavingTab;

	public MenuPage currentTab;

	public List<LabelledButtonPrompt> buttonPrompts;

	public bool _isOpen;

	public bool _isActive;

	public Rewired.Player player;

	public int pauseReasonId;

	public int uiHideReasonId;

	public int lastInput;

	public float holdTime;

	/// <summary>
	/// Keeping the Coroutine handle lets the running fade be stopped with StopCoroutine before
	/// another starts.
	/// </summary>
	public Coroutine menuFadeCoroutine;

	public float fadeAnimationCurrentProgress;
}
