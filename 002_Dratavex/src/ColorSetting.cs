/*
 * Colour setting asset that reads its stored string as an HTML colour such as #FF8000 or red.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

[CreateAssetMenu(menuName = "Settings/Color")]
public class ColorSetting : Setting<Color>
{
    public override bool TryParseFromString(string stringValue)
    {
        if (ColorUtility.TryParseHtmlString(stringValue, out _value))
            return true;

        return false;
    }
}
