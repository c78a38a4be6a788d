/*
 * Integer setting asset that can clamp values into min and max before they are stored.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

[CreateAssetMenuAttribute(menuName = "Settings/Int")]
public class IntSetting : Setting<int>
{
    public bool useRange = false;
    public int min, max;

    public override bool ValidateValue(ref int input)
    {
        if (useRange)
            input = Mathf.Clamp(input, min, max);

        return true;
    }

    public override bool TryParseFromString(string stringValue)
    {
        // Parsing writes _value directly, so the range is not applied here.
        return int.TryParse(stringValue, out _value);
    }
}
