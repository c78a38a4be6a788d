using System;
using System.Runtime.CompilerServices;
using UnityEngine;

/// <summary>
///     Abstract base class for a setting.
///     A setting is a generic parameter for the game that affects something
///     somewhere to a fair degree. This can be graphics or audio related,
///     gameplay impacting or having to do with accessibility.
///     Each setting holds a valid range of values, a default value and a tooltip
///     explaining what the parameter does.
/// </summary>
public abstract class Setting : ScriptableObject
{
    /// <summary>
    ///     Delegate that is called when a setting's value is changed.
    ///     The delegate will be called right after the value is changed.
    /// </summary>
    public delegate void ValueChangeCallback();

    /// <summary>
    ///     Callback that is fired when a setting's value is changed
    /// </summary>
    public ValueChangeCallback onValueChanged;

    /// <summary>
    ///     Callback that is fired when a PENDING setting's value is changed
    /// </summary>
    public ValueChangeCallback onPendingValueChanged;
    public ValueChangeCallback onAppliedPendingValue;
    public ValueChangeCallback onRevertPendingValue;

    [SerializeField] [HideInInspector] public string _settingName;
    [SerializeField] [HideInInspector] public string _settingKey;

    /// <summary>
    ///     Is this setting's value different from the saved one?
    /// </summary>
    public bool _isDirty;

    [SerializeField] [TextArea] [HideInInspector]
    public string _tooltip;

    [SerializeField] [HideInInspector] public bool showDefaultValueInTooltip;

    [SerializeField] [HideInInspector] public Platform platformFlags;

    [SerializeField] [HideInInspector] public bool userSelectsFromOptions;

    /// <summary>
    ///     Accessor for the settingName field
    /// </summary>
    public string settingName
    {
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        get => this._settingName;
    }

    /// <summary>
    ///     Accessor for the isDirty field
    /// </summary>
    public bool isDirty
    {
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        get => this._isDirty;

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        set => this._isDirty = value;
    }

    /// <summary>
    ///     Accessor for the settingKey field
    /// </summary>
    public string settingKey
    {
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        get => this._settingKey;
    }

    /// <summary>
    ///     Accessor for the tooltip field
    /// </summary>
    public string tooltip
    {
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        get => this._tooltip;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public bool ValidOnThisPlatform()
    {
        Platform platformMask = default(Platform);
        #if UNITY_STANDALONE
        platformMask = Platform.PC;
        #elif UNITY_PS4
        platformMask = Platform.PS4;
        #endif

        return 0 != (platformMask & this.platformFlags);
    }

    /// <summary>
    ///     Fires onValueChanged
    /// </summary>
    public void NotifyValueChanged()
    {
        this.onValueChanged?.Invoke();
    }

    public abstract bool TryParseFromString(string stringValue);
    public abstract void ApplyPendingValue(bool notify = true);
    public abstract void SetValue(object newValue, bool pending, bool notify = true);
    public abstract void SetValueByOptionIndex(int index, bool pending, bool notify = true);
    public abstract bool SetValueByOptionKey(string key, bool pending = true, bool notify = true);
    public abstract int GetOptionCount();
    public abstract string GetOptionName(int index);
    public abstract int GetCurrentIndex();
    public abstract void RevertPendingValue();
    public abstract void RevertToDefault();

    public abstract object GetDefaultValue();

    /// <summary>
    ///     Get the value of this setting.
    ///     Take note that non-pending changes to settings will be immediate.
    ///     If you want to get the valid value of a setting that needs to be applied,
    ///     you need to call ApplyPendingValue.
    /// </summary>
    /// <param name="pending">Do you want to get the value set in the pending value or the valid one?</param>
    public abstract object GetValue(bool pending);

    /// <summary>
    ///     Convert the current value of the setting to a string nicely
    /// </summary>
    public abstract string ValueToPrettyString(bool useDefaultValue = false);

    /// <summary>
    ///     Convert the current value of the setting to a serialization-friendly string
    ///     that can be converted later to the appropriate value with TryParseFromString.
    /// </summary>
    public abstract string GetStringValueToSerialize();

    /// <summary>
    ///     Settings are ScriptableObjects, so their state can outlive a play session.
    ///     This resets any runtime state so that no state is left over.
    /// </summary>
    public abstract void ResetRuntimeState();
}
