/*
 * Moves keyboard focus among the child TMP input fields, cached in Awake. Tab moves forward and
 * Shift+Tab backward, and Up and Down arrows do the same when Ctrl is not held. Fields whose
 * GameObject is inactive in the hierarchy are skipped.
 */
using TMPro;
using UnityEngine;

public class TabbableInputFields : MonoBehaviour {
	public KeyCode TabKey;
	public KeyCode ShiftTabKey;
	public TMP_InputField[] inputFields;

	public void Awake() {
		CacheInputFields();
	}

	public void CacheInputFields() {
		inputFields = GetComponentsInChildren<TMP_InputField>();
	}

	public void Update() {
		// Tab takes precedence over the arrows when both are pressed in the same frame.
		if (Input.GetKeyDown(KeyCode.Tab) || Input.GetKeyDown(KeyCode.UpArrow) || Input.GetKeyDown(KeyCode.DownArrow)) {
			if (Input.GetKeyDown(KeyCode.Tab)) {
				Select(Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift) ? -1 : 1);
			}
			else if (Input.GetKeyDown(KeyCode.UpArrow) && !Input.GetKey(KeyCode.LeftControl) && !Input.GetKey(KeyCode.RightControl)) {
				Select(-1);
			}
			else if (Input.GetKeyDown(KeyCode.DownArrow) && !Input.GetKey(KeyCode.LeftControl) && !Input.GetKey(KeyCode.RightControl)) {
				Select(1);
			}
		}
	}

	public int GetFocusedIndex() {
		for (int i = 0; i < inputFields.Length; i++) {
			if (inputFields[i].isFocused) {
				return i;
			}
		}

		return -1;
	}

	public void Select(int direction) {
		int index = GetFocusedIndex();
		int count = inputFields.Length;

		if (count == 0) {
			return;
		}

		int totalAttempts = 0;
		// With no focused field, the index is -1. For example, with 3 fields, forward goes to 0
		// and backward goes to 1.
		int nextIndex = (index + direction + count) % count;

		// In case there's some UI that's toggled off, we'll just skip it
		while (!inputFields[nextIndex].gameObject.activeInHierarchy) {
			nextIndex = (nextIndex + direction + count) % count;

			// If every field is inactive, focus is left unchanged.
			if (totalAttempts >= count) {
				return;
			}

			totalAttempts++;
		}

		inputFields[nextIndex].Select();
	}
}
