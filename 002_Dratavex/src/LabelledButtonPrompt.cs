/*
 * Keeps a help label localised. The text comes from the Tooltips_Settings table under the override
 * key, or help_actions when none is set, and gets a HelpText style tag in front. The label
 * refreshes on enable and on every language change while enabled. SetAction rebuilds the stored
 * bindings from player 0's element maps for an action and then refreshes the label.
 */
using System;
using System.Runtime.CompilerServices;
using Rewired;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

[AddComponentMenu("UI/Labelled Button Prompt")]
public class LabelledButtonPrompt : MonoBehaviour
{
    [SerializeField] public TextMeshProUGUI label;
    [SerializeField] public RewiredActionElement element;

    [SerializeField] public string localisationOverride;

    [NonSerialized] public string _localisationKey;

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void OnEnable()
    {
        LocalisationManager.Instance.LanguageChanged += this.RefreshLabel;
        this.RefreshLabel();
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void OnDisable()
    {
        // The null check lets a disable during teardown go through when the manager is already
        // gone.
        if (LocalisationManager.Instance != null) LocalisationManager.Instance.LanguageChanged -= this.RefreshLabel;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void OnDestroy()
    {
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void RefreshLabel()
    {
        this._localisationKey =
            !string.IsNullOrEmpty(this.localisationOverride) ? this.localisationOverride : "help_actions";
        var str = "<style=HelpText>" + LocalisationManager.Instance.GetString("Tooltips_Settings", this._localisationKey);
        this.SetLabel(str);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void SetLabel(string newLabel)
    {
        // The TMP_Text is read from the label's object. If none is found, the text is left
        // unchanged.
        var labelText = this.label.GetComponent<TMP_Text>();
        if (labelText != null) labelText.text = newLabel;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void SetAction(int actionId)
    {
        var player = ReInput.players.GetPlayer(0);

        // The list is cleared first so pairs holds only the maps found now, with nothing left from
        // an earlier action.
        this.element.pairs.Clear();
        foreach (var actionElementMap in player.controllers.maps.ElementMapsWithAction(actionId, true))
        {
            this.element.pairs.Add(new RewiredActionElementPair(
                actionElementMap.controllerMap.controllerType,
                actionElementMap.elementIdentifierId,
                actionElementMap.axisRange));
        }

        this.RefreshLabel();
    }
}
