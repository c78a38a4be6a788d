using UnityEngine;
using TMPro;

/// <summary>
/// Each frame sizes the attached RectTransform to its text. Text that fits within maxWidth stays
/// unwrapped at its preferred size; wider text wraps at maxWidth and the height follows.
/// </summary>
public class TestTMP : MonoBehaviour
{
	public float maxWidth = 400f;

	TextMeshProUGUI text;
	RectTransform rect;

	void Start() {

	}

	void Update()
	{
		// Components are looked up lazily on the first Update.
		if (text == null) {
			text = GetComponent<TextMeshProUGUI>();
		}

		if (rect == null) {
			rect = GetComponent<RectTransform>();
		}

		if (text.preferredWidth <= maxWidth) {
			text.enableWordWrapping = false; //fix stupid breaks

			Vector2 sizeDelt = new Vector2(text.preferredWidth, text.preferredHeight);

			if (rect.sizeDelta != sizeDelt) {
				rect.sizeDelta = sizeDelt;
			}
		} else {
			text.enableWordWrapping = true;
			rect.sizeDelta = new Vector2(maxWidth, text.preferredHeight);
		}
	}
}
