/*
 * Exposes a TextMeshPro text as a label string and the object's transform as a RectTransform.
 */
using TMPro;
using UnityEngine;

public class UiRouletteLabel : MonoBehaviour {
	[Header("References")]
	public TextMeshProUGUI textComponent;

	public RectTransform rectTransform {
		get {
			// The cast throws if this transform is not a RectTransform.
			return (RectTransform)transform;
		}
	}

	public string label {
		get {
			return textComponent.text;
		}
		set {
			textComponent.text = value;
		}
	}
}
