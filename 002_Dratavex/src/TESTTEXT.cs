using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// Pressing space shows the next string from text in the attached TextMeshProUGUI, wrapping back to
/// the first after the last.
/// </summary>
public class TESTTEXT : MonoBehaviour
{
    public List<string> text = new List<string>();
    string display = "";
    int i;

    void Update()
    {
        // Spacebar to rotate through the test textboxes
        if (Input.GetKeyDown("space"))
        {
            display = text[i];

            GetComponent<TextMeshProUGUI>().text = display;

            i++;
            if (i >= text.Count) i = 0;
        }
    }
}
