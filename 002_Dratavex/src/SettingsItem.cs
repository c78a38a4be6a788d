/*
 * Base for a settings row: Initialise gathers the row's child images, texts and selectable objects
 * and dims them, and subclasses call CheckSelected to follow the event system's selection. When
 * the selection enters or leaves the row, its colours shift one grey step, and on entry the shared
 * tooltip shows this row and gamepad feedback plays.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;

public abstract class SettingsItem : MonoBehaviour {

    private List<Image> images = new List<Image>();
    private List<TextMeshProUGUI> texts = new List<TextMeshProUGUI>();
    private List<GameObject> selectables = new List<GameObject>();

    [SerializeField]
    private string locNameIndex;

    public string LocNameIndex { get { return locNameIndex; } }

    private const string HEX_COLOUR_HIGH = "#ffffff";
    private const string HEX_COLOUR_MID = "#808080";
    private const string HEX_COLOUR_LOW = "#333333";

    [SerializeField]
    protected GameObject settingWidget;

    protected bool isSelected;

    /// <summary>
    /// Pointer hover selects the widget, so mouse and gamepad pass through the same selection
    /// check.
    /// </summary>
    public void UiPointerEnter() {
        EventSystem.current.SetSelectedGameObject(settingWidget);
    }

    public GameObject SelectableObject { get { return settingWidget; } }

    private SettingsTooltip tooltip;

    private Color clrHigh;
    private Color clrMid;
    private Color clrLow;

    protected void Initialise() {
        tooltip = GameObject.FindObjectOfType<SettingsTooltip>();
        foreach(Image img in GetComponentsInChildren<Image>()) {
            images.Add(img);
        }
        foreach (TextMeshProUGUI tmp in GetComponentsInChildren<TextMeshProUGUI>()) {
            texts.Add(tmp);
        }
        foreach (Selectable sel in GetComponentsInChildren<Selectable>()) {
            selectables.Add(sel.gameObject);
        }
        ColorUtility.TryParseHtmlString(HEX_COLOUR_HIGH, out clrHigh);
        ColorUtility.TryParseHtmlString(HEX_COLOUR_MID, out clrMid);
        ColorUtility.TryParseHtmlString(HEX_COLOUR_LOW, out clrLow);
        ChangeAllColours();
    }

    protected void CheckSelected() {
        if (settingWidget != null) {
            // The row counts as selected when the current selection is any of its child
            // selectables; colours change only on a transition, since each shift is relative.
            var newIsSelected = selectables.Contains(EventSystem.current.currentSelectedGameObject);
            if (isSelected != newIsSelected) {
                isSelected = newIsSelected;

                ChangeAllColours();
                if (isSelected) {
                    tooltip.Arrive(this);
                    Scr_GamepadManager.Instance.PlayGamepadFeedback(Scr_GamepadManager.SettingsMove);
                }
            }
        }
    }

    /// <summary>
    /// Shifts each colour one step among #333333, #808080 and #ffffff, up when selected and down
    /// when not, leaving other colours alone. E.g. white text turns grey in Initialise and white
    /// again when selected; two calls in the same state shift twice.
    /// </summary>
    private void ChangeAllColours() {
        Color GetNewColour(Color clrCurr) {
            if (isSelected) {
                if (clrCurr == clrMid) {
                    return clrHigh;
                } else {
                    if (clrCurr == clrLow) {
                        return clrMid;
                    } else {
                        return clrCurr;
                    }
                }
            } else {
                if (clrCurr == clrHigh) {
                    return clrMid;
                } else {
                    if (clrCurr == clrMid) {
                        return clrLow;
                    } else {
                        return clrCurr;
                    }
                }
            }
        }

        foreach (Image img in images) {
            img.color = GetNewColour(img.color);
        }
        foreach (TextMeshProUGUI tmp in texts) {
            tmp.color = GetNewColour(tmp.color);
        }
    }
}
