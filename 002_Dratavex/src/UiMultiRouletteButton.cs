/*
 * While both focused and active, presses this button whenever the Rewired submit action fires: the
 * Button's onClick listeners run first, then OnPressed. Start makes the Button non-interactable,
 * so only this path triggers it. While IgnoreStyle_Legacy is set, the style overrides return
 * without changing anything.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Dratavex;
using Rewired;
using UnityEngine.SceneManagement;
using TMPro;

[RequireComponent(typeof(Button))]
public class UiMultiRouletteButton : UiElement {
	public TextMeshProUGUI label;
	public bool IgnoreStyle_Legacy = true;

	[SerializeField] string rewiredSubmitAction = "MGPressCross";

	Button button;

	public TextMeshProUGUI Text => label;
	public System.Action OnPressed;

	public override void SetStyle() {
		if (IgnoreStyle_Legacy) {
			return;
		}
		SetDeselectedStyle();
	}

	public void Start() {
		button = GetComponent<Button>();
		button.interactable = false;
	}

	public override void SetSelectedStyle() {
		if (IgnoreStyle_Legacy) {
			return;
		}
		roundRect.fillColor = UiStyle.focusBGColor;
		roundRect.outlineColor = UiStyle.focusOutlineColor;
		roundRect.stroke = UiStyle.focusOutlineThickness;
	}

	public override void SetDeselectedStyle() {
		if (IgnoreStyle_Legacy) {
			return;
		}
		roundRect.fillColor = UiStyle.normalBGColor;
		roundRect.outlineColor = UiStyle.normalOutlineColor;
		roundRect.stroke = UiStyle.normalOutlineThickness;
	}

	void Update() {
		if (!focused || !active) {
			return;
		}
		if (this.RewiredPlayer.GetButtonDown(rewiredSubmitAction)) {
			Submit();
			return;
		}
	}

	void Submit() {
		button.onClick.Invoke();
		OnPressed?.Invoke();
	}
}
