/*
 * Generic base for typed setting assets, keeping a committed value and a pending value alongside a
 * list of named options. Value writes, option selection, RevertToDefault and ApplyPendingValue
 * route through SetValue, which runs the subclass's ValidateValue, then either stages the result
 * as pending or commits it to both fields, and optionally raises the change notification. A
 * settings screen can stage changes, then commit them with ApplyPendingValue or discard them with
 * RevertPendingValue.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class Setting<T> : Setting
{
    [SerializeField, HideInInspector]
    public T defaultValue;
    public T _value;
    public T _pendingValue;
    /// <summary>
    /// Becomes true on any read of value or any write; ApplyPendingValue does nothing until then.
    /// </summary>
    public bool _initialized;
    
    [SerializeField]
    public List<SettingsOption<T>> options;

    // Platform specific default values
    [SerializeField, HideInInspector] public bool setPlatformSpecificDefaults;
    [SerializeField, HideInInspector] public T defaultValuePS4;
    [SerializeField, HideInInspector] public T defaultValuePS5;
    [SerializeField, HideInInspector] public T defaultValueSteamdeck;

    public T value
    {
        get { _initialized = true; return _value; }
        // Assigning value only stages it as pending, since it passes pending true.
        set { SetValue(value, true, true); }
    }

    public T pendingValue { get { return _pendingValue; } set { SetPendingValue(value); } }

    /// <summary>
    /// Lets a setting be used where a T is expected, reading value and so marking it initialised.
    /// </summary>
    public static implicit operator T(Setting<T> setting) { return setting.value; }

    public override void ResetRuntimeState()
    {
        _value = defaultValue;
        _pendingValue = defaultValue;
        _initialized = true;
    }

    public override void SetValue(object newValue, bool pending = true, bool notify = true)
    {
        // A value of another type is ignored silently, without notification.
        if (newValue is T formattedValue)
            SetValue(formattedValue, pending, notify);
    }

    public override void SetValueByOptionIndex(int index, bool pending, bool notify = true)
    {
        // Out of bounds
        if (index < 0 || index >= options.Count)
            return;

        SetValue(options[index].value, pending, notify);
    }

    public void SetPendingValue(T newValue, bool notify = true)
    {
        _initialized = true;

        // A value rejected by ValidateValue is dropped, but listeners are still notified.
        if (ValidateValue(ref newValue))
            _pendingValue = newValue;

        if (notify)
            NotifyValueChanged();
    }

    public override bool SetValueByOptionKey(string key, bool pending = true, bool notify = true)
    {
        SettingsOption<T> option = options.Find(x => x.key == key);

        if (option == null)
            return false;

        SetValue(option.value, pending, notify);
        return true;
    }

    public override void ApplyPendingValue(bool notify = true)
    {
        if (!_initialized)
            return;

        SetValue(_pendingValue, false, notify);
    }

    public override void RevertPendingValue()
    {
        _pendingValue = _value;
    }

    public void SetValue(T value, bool pending = true, bool notify = true)
    {
        _initialized = true;

        // ValidateValue may also adjust the value by reference, as range clamping does, before it
        // is stored.
        if (ValidateValue(ref value))
        {
            if (pending)
                _pendingValue = value;
            else
            {
                _value = value;
                _pendingValue = value;
            }
        }

        if (notify)
        {
            NotifyValueChanged();
        }
    }

    public override void RevertToDefault()
    {
        // Uses pending true by default, so the default is only staged until applied.
        SetValue(defaultValue);
    }

    public override int GetOptionCount()
    {
        return options.Count;
    }

    public override string GetOptionName(int index)
    {
        // Out of bounds
        if (index < 0 || index >= options.Count)
            return "";

        return options[index].name;
    }

    public virtual bool ValidateValue(ref T input)
    {
        return true;
    }

    public override object GetDefaultValue()
    {
        return defaultValue;
    }

    public object GetPlatformSpecificDefault()
    {
        return _value;
    }

    public override object GetValue(bool pending)
    {
        return pending ? _pendingValue : _value;
    }

    public override int GetCurrentIndex()
    {
        // The committed value's ToString must equal an option's key to match; otherwise the result
        // is -1.
        var key = _value.ToString();
        return options.FindIndex(x => x.key == key);
    }

    public override string ValueToPrettyString(bool useDefaultValue)
    {
        // Compares against the committed value, or the default when asked, and returns ERR when no
        // option holds it.
        var option = options.Find(x => ((T)x.value).Equals(useDefaultValue ? defaultValue : value));

        return option != null ? option.GetTranslation() : "ERR";
    }

    public override string GetStringValueToSerialize()
    {
        return value.ToString();
    }

    public override string ToString()
    {
        return value.ToString();
    }
}
