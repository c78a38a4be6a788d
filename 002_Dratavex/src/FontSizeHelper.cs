/*
 * Scales a TextMeshPro font size with the size of its own RectTransform whenever the settings
 * manager raises its UI scale change event, listening only while enabled.
 */
using UnityEngine;
using TMPro;

[RequireComponent(typeof(RectTransform))]
[RequireComponent(typeof(TextMeshProUGUI))]
public class FontSizeHelper : MonoBehaviour
{
    [Header("Tweaks")]
    [SerializeField] public int defaultFontSize;

    [Header("References")]
    [SerializeField] public TextMeshProUGUI text;

    public void OnEnable()
    {
        Mgr_Settings.onUIScaleChanged += UpdateFontSize;
    }

    public void OnDisable()
    {
        Mgr_Settings.onUIScaleChanged -= UpdateFontSize;
    }

    public void OnDestroy()
    {
        Mgr_Settings.onUIScaleChanged -= UpdateFontSize;
    }

    public void UpdateFontSize()
    {
        Vector2 res = GetComponent<RectTransform>().sizeDelta;
        float xScale = res.x / 960f;
        float yScale = res.y / 600f;
        // Averages both axis ratios: a 1920 by 600 rect gives 2 and 1, so the font becomes 1.5
        // times defaultFontSize.
        text.fontSize = defaultFontSize*(xScale+yScale)/2.0f;
    }
}
