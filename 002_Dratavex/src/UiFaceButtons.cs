/*
 * Shows the prompt for one face button, choosing controller or keyboard visuals from PlayerData's
 * current hardware. RefreshFace runs whenever CurrentFace is set, on enable and reset, and when As
 * reports a hardware change while enabled. Controller icons appear only for a Joystick, and
 * keyboard icons and texts only for a Keyboard. Any other hardware hides both groups. The face
 * sprite follows the button's compass position for controllers. For keyboards,
 * UseAdvancedKbHandling decides which key sprite or text is used.
 */
using Dratavex;
using Rewired;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UiFaceButtons : MonoBehaviour {
    [SerializeField]
    public FaceButton _currentFace;
    public FaceButton CurrentFace {
        get { return _currentFace; }
        // Setting the property refreshes the visuals at once; writing _currentFace directly does
        // not.
        set { _currentFace = value; RefreshFace();  }
    }

	[Header("Refs")]
	public Sprite SpriteNorth;
	public Sprite SpriteEast;
	public Sprite SpriteSouth;
	public Sprite SpriteWest;
	public Image ControllerFace;
	public Image KeyboardFace;

	public Image[] ControllerIcons;
	public Image[] KeyboardIcons;
	public TextMeshProUGUI[] KeyboardTexts;

	public Sprite KBBlank;

	public void Awake() {
		ApplyFallbackSprites();
	}

	public void Start() {
		ApplyFallbackSprites();
	}

	public void OnEnable() {
		ApplyFallbackSprites();
		As.onHardwareTypeChanged += OnHardwareTypeChanged;
        RefreshFace();
	}

	public void OnDisable() {
		As.onHardwareTypeChanged -= OnHardwareTypeChanged;
	}

	public void Reset() {
		ApplyFallbackSprites();
        RefreshFace();
	}

	public void ApplyFallbackSprites() {
	}

    [ContextMenu("RefreshFace")]
    public void RefreshFace() {
		var ds = PersistantBehaviour<PlayerData>.Instance;

		foreach (Image icon in ControllerIcons) {
			icon.gameObject.SetActive(ds.input.currentHardware is Joystick);
		}

		foreach (Image icon in KeyboardIcons) {
			icon.gameObject.SetActive(ds.input.currentHardware is Keyboard);
		}

		foreach (TextMeshProUGUI text in KeyboardTexts) {
			text.gameObject.SetActive(ds.input.currentHardware is Keyboard);
		}

		// Cross uses South, Circle East, Square West and Triangle North. Any other value leaves
		// the sprite as it was.
		switch (_currentFace) {
			case FaceButton.Cross:
				if (ControllerFace != null)
					ControllerFace.sprite = SpriteSouth;
				break;
			case FaceButton.Circle:
				if (ControllerFace != null)
					ControllerFace.sprite = SpriteEast;
				break;
			case FaceButton.Square:
				if (ControllerFace != null)
					ControllerFace.sprite = SpriteWest;
				break;
			case FaceButton.Triangle:
				if (ControllerFace != null)
					ControllerFace.sprite = SpriteNorth;
				break;
			default:
				break;
		}

		// Use unity ui
		if (ds.input.currentHardware is Joystick) {
			if (KeyboardFace != null)
				KeyboardFace.sprite = KBBlank;
		}
		//Use keyboard UI
		else {
			if (KeyboardFace != null) {
				switch (_currentFace) {
					case FaceButton.Cross:
						KeyboardFace.sprite = Dratavex.Input.SimpleInput.UseAdvancedKbHandling ? Dratavex.Input.SimpleInput.Key_Z : Dratavex.Input.SimpleInput.Key_LeftShift;
						for (int i = 0; i < KeyboardTexts.Length; i++) {
							KeyboardTexts[i].text = "";
						}
						break;
					case FaceButton.Circle:
						KeyboardFace.sprite = Dratavex.Input.SimpleInput.UseAdvancedKbHandling ? Dratavex.Input.SimpleInput.Key_X : Dratavex.Input.SimpleInput.Key_LeftCtrl;
						for (int i = 0; i < KeyboardTexts.Length; i++) {
							KeyboardTexts[i].text = "";
						}
						break;
					case FaceButton.Square:
						// In advanced handling, Square has no key sprite and shows the letter E in
						// the texts instead. Every other case clears the texts.
						KeyboardFace.sprite = Dratavex.Input.SimpleInput.UseAdvancedKbHandling ? null : Dratavex.Input.SimpleInput.Key_LeftAlt;
						for (int i = 0; i < KeyboardTexts.Length; i++) {
							KeyboardTexts[i].text = Dratavex.Input.SimpleInput.UseAdvancedKbHandling ? "E" : "";
						}
						break;
					case FaceButton.Triangle:
						KeyboardFace.sprite = Dratavex.Input.SimpleInput.UseAdvancedKbHandling ? Dratavex.Input.SimpleInput.Key_C : Dratavex.Input.SimpleInput.Key_Space;
						for (int i = 0; i < KeyboardTexts.Length; i++) {
							KeyboardTexts[i].text = "";
						}
						break;
					default:
						break;
				}
			}
		}
    }

	public void OnHardwareTypeChanged() {
        RefreshFace();
	}
}
