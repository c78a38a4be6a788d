/*
 * Fills a dropdown with the entries from a fixed resolution list that fit within the current
 * screen resolution. The list is built on Awake and rebuilt on each call to
 * UpdateResolutionOptions.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class Helper_Resolution : MonoBehaviour
{
    string screenSize;

    public TMP_Dropdown resolutionDropdown;

    List<Vector2> allResolutions = new ()
    {
        new(3840, 2160),
        new(2560, 1600),
        new(2560, 1440),        
        new(2048, 1536),
        new(2048, 1280),
        new(2048, 1080),
        new(1920, 1440),
        new(1920, 1200),
        new(1920, 1080),
        new(1768, 992),
        new(1680, 1050),
        new(1600, 1200),
        new(1600, 1024),
        new(1280, 768)

    };



    List<TMP_Dropdown.OptionData> newResolutionOptions = new();

    void Awake()
    {
        UpdateResolutionOptions();
    }

    public void UpdateResolutionOptions()
    {
       
        // Expects text of the form "width x height @ refresh". For example, "1920 x 1080 @ 60Hz"
        // gives 1920 and 1080, and z holds the refresh part, which is only logged.
        screenSize = Screen.currentResolution.ToString();
        string x = screenSize.Split('x')[0].Trim();
        string y = screenSize.Split('x')[1].Split('@')[0].Trim();
        string z = screenSize.Split('x')[1].Split('@')[1].Trim();
        int x_i = int.Parse(x);
        int y_i = int.Parse(y);

        Debug.Log(x + " " + y + " " + z);

        // The same list is cleared and reused, so repeated calls don't pile up entries.
        newResolutionOptions.Clear();

        foreach (Vector2 res in allResolutions)
        {
            // Both sides must fit. On a 1920x1080 screen, 1920x1200 is dropped while 1920x1080 and
            // 1768x992 stay, in the list's order.
            if (res.x <= x_i && res.y <= y_i)
            {
                TMP_Dropdown.OptionData optionData = new TMP_Dropdown.OptionData();
                optionData.text = $"{res.x} x {res.y}";
                newResolutionOptions.Add(optionData);
            }
        }

        resolutionDropdown.options = newResolutionOptions;
    }


}
