/*
 * Button handlers: apply all settings, or store a chosen font size.
 */
using UnityEngine;

public class Helper_SettingsButtons : MonoBehaviour {

    public void Apply() {
        Mgr_Settings.ApplySettings();
    }
    public void FontSize(int v) {
        Mgr_Settings.FontSize = v;
    }
}
