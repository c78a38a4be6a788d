/*
 * Binds a slider to the game's time scale. Each change updates the label, Time.timeScale and the
 * value stored in Mgr_Settings, and Start loads the stored value back in.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class DebugPlaybackSettings : MonoBehaviour {
	[Header("Master Texture Limit")]
	[SerializeField]
	private Slider timescaleLimitSlider;

	[SerializeField]
	private TextMeshProUGUI timescaleLimitLabel;

	public void UiChangeMasterTimescale(float fVal) {
		timescaleLimitLabel.text = fVal.ToString();

		Time.timeScale = fVal;

		Mgr_Settings.TimeScale = fVal;
	}

	// Start is called before the first frame update
	void Start() {
		// OnEnable has already added the listener, so a changed value applies here too. The
		// explicit call covers an unchanged value.
		timescaleLimitSlider.value = Mgr_Settings.TimeScale;
		UiChangeMasterTimescale(Mgr_Settings.TimeScale);
	}

	void OnEnable() {
		// The listener is registered only while enabled.
		timescaleLimitSlider.onValueChanged.AddListener(UiChangeMasterTimescale);
	}

	void OnDisable() {
		timescaleLimitSlider.onValueChanged.RemoveListener(UiChangeMasterTimescale);
	}
}
