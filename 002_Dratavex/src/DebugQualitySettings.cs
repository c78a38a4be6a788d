/*
 * Drives the master texture limit from a slider and labels the resulting texture size as a
 * fraction.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class DebugQualitySettings : MonoBehaviour {
	[Header("Master Texture Limit")]
	[SerializeField]
	private Slider texLimitSlider;

	[SerializeField]
	private TextMeshProUGUI texLimitLabel;

	public void UiChangeMasterTextureLimit(float fVal) {
		// The fractional part is dropped.
		int iVal = (int)fVal;

		if (iVal == 0) {
			texLimitLabel.text = "1";
		} else {
			// Each step halves the texture size. For example, 2 gives "1/4".
			texLimitLabel.text = $"1/{Mathf.Pow(2, iVal)}";
		}

		QualitySettings.masterTextureLimit = iVal;
	}

	// Start is called before the first frame update
	void Start() {
		// This refreshes the label from the current setting but leaves the slider's value as it
		// is.
		UiChangeMasterTextureLimit(QualitySettings.masterTextureLimit);
	}

	void OnEnable() {
		texLimitSlider.onValueChanged.AddListener(UiChangeMasterTextureLimit);
	}

	void OnDisable() {
		texLimitSlider.onValueChanged.RemoveListener(UiChangeMasterTextureLimit);
	}
}
