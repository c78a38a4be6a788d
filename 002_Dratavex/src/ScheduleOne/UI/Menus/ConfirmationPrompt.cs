/*
 * Declares a prompt Interactable with a text label, a parent transform for option objects made
 * from a prefab, and a group controller for selecting among them. It also holds Rewired input
 * bindings and the prompt's Rewired player.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

namespace ScheduleOne.UI.Menus;

public class ConfirmationPrompt : Interactable
{
	public delegate void OnClosed();

	/// <summary>
	/// Stays null until a listener subscribes; += adds to the listeners instead of replacing them.
	/// </summary>
	public OnClosed onClosed;

	[Header("References")]
	[SerializeField]
	public SelectableGroupController optionController;

	[SerializeField]
	public TextMeshProUGUI label;

	[SerializeField]
	public RectTransform optionParent;

	[Header("Prefabs")]
	[SerializeField]
	public GameObject optionPrefab;

	[Header("Input")]
	[SerializeField]
	public RewiredAxisAction uiDirectionalAxis;

	/// <summary>
	/// Stored as an int because Rewired identifies actions by integer id.
	/// </summary>
	[SerializeField]
	[RewiredAction]
	public int uiSubmit;

	[Header("Tweaks")]
	[SerializeField]
	public bool closeAfterOptionPicked;

	public ConfirmationPromptOption[] options;

	public Rewired.Player player;

	public int selectedIndexBeforeMouseInput;
}
