/*
 * Shows one memory row as two bars and two MB labels.
 */
using UnityEngine;
using UnityEngine.UI;

public class RamMeterRow : MonoBehaviour
{
    public RectTransform mainBar;
    
    public RectTransform sumBar;

    public Text used;
    public Text avail;
    
    public void Display(float usedMB, float availMB, float sumFrac = 0f)
    {
        const float maxW = 100f;
        // The main bar's right offset is the used share of 100 units, e.g. 256 of 512 MB gives 50;
        // a zero available value gives 0 instead of dividing by zero.
        float sumW = (availMB > 0 ? (usedMB / availMB) * maxW : 0f);

        mainBar.offsetMax = new Vector2(sumW,mainBar.offsetMax.y);

        // E.g. a sumFrac of 0.034 puts the right edge at 3.4.
        sumBar.offsetMax = new Vector2((maxW * sumFrac),sumBar.offsetMax.y);

        used.text = string.Format("{0:F0} MB", usedMB);

        avail.text = string.Format("{0:F0} MB", availMB);
    }

}
