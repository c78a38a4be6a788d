/*
 * Boolean setting asset that accepts every value and shows itself as localised On or Off text.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

[CreateAssetMenu(menuName = "Settings/Bool")]
public class BoolSetting : Setting<bool>
{
    public override bool ValidateValue(ref bool input)
    {
        return true;
    }

    public override bool TryParseFromString(string stringValue)
    {
        // Writes _value directly, skipping SetValue and its notification; a failed parse leaves it
        // false.
        return bool.TryParse(stringValue, out _value);
    }

    public override string ValueToPrettyString(bool useDefaultValue)
    {
        bool resultStringToBool = useDefaultValue ? defaultValue : value;
        return resultStringToBool ? LocalisationManager.Instance.GetString("Tooltips_Settings", "On") : LocalisationManager.Instance.GetString("Tooltips_Settings", "Off");
    }
}
