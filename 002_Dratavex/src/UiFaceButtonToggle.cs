/*
 * A toggle that shows its state only through its text colour: setting IsOn recolours the
 * TextMeshPro text to OnColor or OffColor.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

[RequireComponent(typeof(Button))]
[RequireComponent(typeof(TextMeshProUGUI))]
public class UiFaceButtonToggle : MonoBehaviour
{
    public Color OnColor = Color.white;
    public Color OffColor = new Color(0.362f, 0.362f, 0.362f, 1.0f);

    private bool _isOn;
    public bool IsOn {
        get { return _isOn; }
        set {
            _isOn = value;

            // The text is also fetched here, so IsOn can be set before this component's Awake has
            // run.
            if (Text == null) Text = GetComponent<TextMeshProUGUI>();
            Text.color = _isOn ? OnColor : OffColor;
        }
    }

    [System.NonSerialized]
    public TextMeshProUGUI Text;

    private void Awake()
    {
        Text = GetComponent<TextMeshProUGUI>();
    }
}
