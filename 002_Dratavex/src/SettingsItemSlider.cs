/*
 * A settings row wrapping the Slider on settingWidget. Its label shows the raw slider value, and
 * each change plays left or right gamepad feedback depending on the direction.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Rewired;

public class SettingsItemSlider : SettingsItem
{
    [SerializeField] private TextMeshProUGUI textLabel;

    private Slider slider;
    private float value;

    public void UiSliderChanged()
    {
        SetLabel();

        // value holds the previous slider value, so a drop plays left feedback and a rise or no
        // change plays right.
        if (value > slider.value)
            Scr_GamepadManager.Instance.PlayGamepadFeedback(Scr_GamepadManager.SettingsListLeft, Dratavex.Side.Left);
        else
            Scr_GamepadManager.Instance.PlayGamepadFeedback(Scr_GamepadManager.SettingsListRight, Dratavex.Side.Right);

        value = slider.value;
    }

    private void GetInitialSetting()
    { }

    private void SetLabel()
    {
        textLabel.text = slider.value.ToString();
    }

    private void Start()
    {
        Initialise();

        slider = settingWidget.GetComponent<Slider>();
        SetLabel();

        value = slider.value;
    }

    private void Update()
    {
        CheckSelected();
    }
}
