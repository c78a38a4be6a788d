/*
 * Scales this object and sizes its TextMeshPro text from the shared settings, each relative to
 * inspector defaults; the UIScale and FontSize flags pick which settings-change handlers it
 * removes.
 */
using UnityEngine;
using TMPro;

public class Helper_SettingsListener : MonoBehaviour {
    public bool UIScale;
    public bool FontSize;

    public float defaultUIScale;
    public int defaultFontSize;

    private void Awake() {
    }

    private void OnDesotry() {
        if (UIScale) {
            Mgr_Settings.onUIScaleChanged -= UpdateUIScale;
        }
        if (FontSize) {
            Mgr_Settings.onFontSizeChanged -= UpdateFontSize;
        }
    }

    void UpdateUIScale() {
        // E.g. defaultUIScale 2 with UIScale 1.5 gives 3 on x and y, while z stays 1.
        float newScale = defaultUIScale * Mgr_Settings.UIScale;
        transform.localScale = new Vector3(newScale, newScale, 1);
    }

    void UpdateFontSize() {
        int newScale = defaultFontSize + Mgr_Settings.FontSizeChange;
        GetComponent<TextMeshProUGUI>().fontSize = newScale;
    }
}
