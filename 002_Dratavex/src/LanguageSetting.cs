/*
 * Language setting asset whose value is a language code string, checked only when parsed from
 * text; SetValue accepts any string.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

[CreateAssetMenu(menuName = "Settings/Language")]
public class LanguageSetting : Setting<string>
{
    public override bool TryParseFromString(string stringValue)
    {
        // EN is always accepted; other languages need a matching LocalisationManager.Language
        // name.
        if (stringValue == "EN")
        {
            _value = "EN";
            return true;
        }

        if (LocalisationManager.StringToLanguage(stringValue) != LocalisationManager.Language.Unknown)
        {
            _value = stringValue;
            return true;
        }

        // Rejected codes return false and leave the stored value as it was.
        return false;
    }
}
