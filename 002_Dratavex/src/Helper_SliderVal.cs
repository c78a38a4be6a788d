/*
 * Writes a slider's current value into the TextMeshPro text on this same GameObject.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class Helper_SliderVal : MonoBehaviour
{
    public void ChangeSliderVal(Slider slider)
    {
        GetComponent<TextMeshProUGUI>().text = slider.value.ToString();
    }
}
