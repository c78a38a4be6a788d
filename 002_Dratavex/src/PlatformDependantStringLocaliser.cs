/*
 * Fills a text box with a localised string whose key depends on the platform, checking PS5 before
 * PS4 and otherwise using the standalone key, and does so again whenever the language changes
 * while enabled.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class PlatformDependantStringLocaliser : MonoBehaviour
{
    public TextMeshProUGUI textBox;
    public string Dictionary;
    public string PS5LocKey;
    public string PS4LocKey;
    public string StandaloneLocKey;

    public void OnEnable() {
        LocalisationManager.Instance.LanguageChanged += OnLanguagedChanged;
    }
    public void OnDisable() {
        LocalisationManager.Instance.LanguageChanged -= OnLanguagedChanged;
    }

    public void Start() {
        // Start sets the text initially; the subscription alone does nothing until the event is
        // raised.
        OnLanguagedChanged();
    }

    public void OnLanguagedChanged() {
        if (Dratavex.Common.IsPs5()) {
                textBox.text = LocalisationManager.Instance.GetString(Dictionary, PS5LocKey);
        } else if (Dratavex.Common.IsPs4()) {
                textBox.text = LocalisationManager.Instance.GetString(Dictionary, PS4LocKey);
        } else {
                textBox.text = LocalisationManager.Instance.GetString(Dictionary, StandaloneLocKey);
        }
    }
}
