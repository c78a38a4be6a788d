/*
 * Shows the input glyph bound to a named Rewired action, as a sprite icon or, when no sprite
 * exists, as the element's name in text. It refreshes when the action name changes, when the
 * component is enabled, and when the input master reports a hardware type change.
 */
using Rewired;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

[AddComponentMenu("UI/Dynamic Glyph")]
public class DynamicGlyph : MonoBehaviour
{
    [Header("Refs")]
    [SerializeField] public GameObject icon;
    [SerializeField] public Image iconImage;
    [SerializeField] public GameObject iconWithText;
    [SerializeField] public TextMeshProUGUI iconWithTextText;

    [Header("Data")]
    [SerializeField] private string rewiredAction;
    public string RewiredAction
    {
        get => rewiredAction;
        set
        {
            // Only refreshes on a real change, so assigning the same name again does no lookup.
            if (rewiredAction != value)
            {
                rewiredAction = value;
                UpdateGlyph();
            }
        }
    }

    private void OnEnable()
    {
        // Subscribes on enable and unsubscribes on disable, so a disabled glyph gets no callbacks.
        // The immediate update covers changes that happened while it was disabled.
        Scr_InputMaster.Instance.onHardwareTypeChanged += OnHardwareTypeChanged;
        UpdateGlyph();
    }

    private void OnDisable()
    {
        Scr_InputMaster.Instance.onHardwareTypeChanged -= OnHardwareTypeChanged;
    }

    private void OnHardwareTypeChanged()
    {
        UpdateGlyph();
    }
    


    private void UpdateGlyph()
    {
        // An empty action name only logs an error and leaves the current display as it is.
        if (string.IsNullOrEmpty(rewiredAction))
        {
            Debug.LogError("<b>DynamicGlyph:</b> Attempted to get Glyph but failed!! Rewired action empty!! :(");
            return;
        }
            

        ActionElementMap map = Scr_InputMaster.Instance.GetMap(rewiredAction);
        // When there is no map, the display is left unchanged.
        if (map == null) return;
        Sprite glyph = Scr_InputMaster.Instance.GetGlyph(map);        

        if (glyph == null)
        {
            icon.SetActive(false);
            iconWithText.SetActive(true);            
            iconWithTextText.text = map.elementIdentifierName;
        }
        else
        {
            icon.SetActive(true);
            iconWithText.SetActive(false);            
            iconImage.sprite = glyph;
        }
    }
}
