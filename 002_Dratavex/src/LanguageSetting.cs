using Lockstep.Localization;
using UnityEngine;
using UnityEngine.SceneManagement;
using Lockstep.Util;

[CreateAssetMenu(menuName = "Settings/Language")]
public class LanguageSetting : Setting<string>
{
    public override bool TryParseFromString(string stringValue)
    {
        // EN is always accepted; other languages need dynamic config and a matching dictionary
        // key.
        if (stringValue == "EN")
        {
            _value = "EN";
            return true;
        }

        if (Localisation.Instance.allowDynamicLanguageConfig)
        {
            if (Localisation.Instance.Dictionaries.ContainsKey(stringValue))
            {
                // Stores the dictionary's languageID, which may differ from the key that was
                // passed in.
                _value = Localisation.Instance.Dictionaries[stringValue].languageID;
                return true;
            }
        }

        return false;
    }
}
