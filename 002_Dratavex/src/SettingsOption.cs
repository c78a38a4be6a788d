/// <summary>
/// Generic named setting with a key and value; its translated text comes from the Tooltips_Settings
/// localisation table, looked up by name.
/// </summary>
[System.Serializable]
public class SettingsOption<T>
{
    public string name;
    public string key;
    public T value;

    public string GetTranslation()
    {
        return LocalisationManager.Instance.GetString("Tooltips_Settings", name);
    }
}
