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
		// Play mode only; enabling in the editor leaves the alpha untouched.
		if (Application.isPlaying) {
			As.onHardwareTypeChanged += RefreshVisibility;
			RefreshVisibility();
		}
	}

	public void OnDisable() {
		if (Application.isPlaying) {
			As.onHardwareTypeChanged -= RefreshVisibility;
		}
	}

	public void RefreshVisibility() {
		// Only alpha changes; interactable and raycast blocking stay as they are.
		canvasGroup.alpha = PersistantBehaviour<PlayerData>.Instance.input.currentHardware is Joystick ? 0f : 1f;
	}
}
