/*
 * Fades a CanvasGroup to alpha 0 while the last active Rewired controller is a joystick, and to
 * alpha 1 otherwise. The check repeats whenever Scr_InputMaster reports a hardware change.
 * Subscription happens only in play mode.
 */
using Rewired;
using UnityEngine;

[RequireComponent(typeof(CanvasGroup))]
public class UiHider : MonoBehaviour {
	public CanvasGroup canvasGroup;
	
	public void Awake() {
		if (canvasGroup == null)
			canvasGroup = GetComponent<CanvasGroup>();
	}

	public void OnEnable() {
		if (Application.isPlaying) {
			Scr_InputMaster.Instance.onHardwareTypeChanged += RefreshVisibility;
			RefreshVisibility();
		}
	}

	public void OnDisable() {
		if (Application.isPlaying) {
			Scr_InputMaster.Instance.onHardwareTypeChanged -= RefreshVisibility;
		}
	}

	public void RefreshVisibility() {
		// Only alpha changes; interactable and raycast settings stay as they are.
		canvasGroup.alpha = Scr_InputMaster.Instance.Player.controllers.GetLastActiveController() is Joystick ? 0f : 1f;
	}
}
