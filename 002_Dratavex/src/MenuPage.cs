/*
 * Declares an abstract base for menu pages: an Interactable with a tab name, icon, canvas group,
 * platform flags and selection audio settings. It also exposes four parameterless callback fields
 * that other code can subscribe to.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class MenuPage : Interactable
{
	public delegate void ContentCheckCallback();

	public delegate void ControlUpdateCallback();

	public delegate void SetActiveCallback();

	/// <summary>
	/// Delegate fields stay null until a listener is added with +=, so invoking one needs a null
	/// check first.
	/// </summary>
	public MenuPage.ContentCheckCallback checkForNewContent;

	public MenuPage.ControlUpdateCallback onControlsUpdated;

	public MenuPage.SetActiveCallback onSetActive;

	public MenuPage.SetActiveCallback onSetInactive;

	[Header("Page Data")]
	public string tabName;

	public Sprite icon;

	[SerializeField]
	public LabelledRewiredAction[] actionsToAddToControls;

	[Header("Components")]
	public CanvasGroup canvasGroup;

	public List<GameObject> instantlySwapInAndOut;

	public PlatformFlags enabledOnThisPlatform;

	public AudioClip selectionChangedAudio;

	public float sfxVol;

	public bool _isActive;
}
