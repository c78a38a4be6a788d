/*
 * Asset for one setting: PS4, PS5 and PC platform flags, a kind that is toggle, option or percent,
 * a default, and value fields for strings, floats and bools.
 */
using UnityEngine;

[ExecuteInEditMode]
[CreateAssetMenu(fileName = "SettingData", menuName = "ScriptableObjects/SettingData", order = 1)]
public class SO_Setting : ScriptableObject 
{
    public bool PS4;
    public bool PS5;
    public bool PC;

    public SO_Setting.SettingType settingType;
    public object defaultSetting;
    public object recordedValue; // not used
    public string selectedStringValue;
    public string[] stringValue;
    public float floatValue;
    public bool boolValue;

    public enum SettingType
    {
        toggle,
        option,
        percent,
    };

    void Awake()
    {
    }

}
