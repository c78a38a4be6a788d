/*
 * Screen resolution setting whose string form is width x height @ refresh rate, as in
 * 1920x1080@60. Parsing accepts only resolutions the monitor configuration manager reports as
 * supported, and the writer formats the rate so the parser reads it back. Selecting an option
 * reparses its name and looks up a supported resolution only when the size differs from the
 * current value.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

[CreateAssetMenu(menuName = "Settings/Resolution")]
public class ResolutionSetting : Setting<Resolution>
{
    public const char resolutionSplitter = 'x';
    public const char hertzSplitter = '@';

    /// <summary>
    /// True when some option's value equals the current value; reading value also marks the setting
    /// initialised.
    /// </summary>
    public bool isValid
    {
        get => options.Any(x => Equals(x.value, value));
    }

    public override object GetDefaultValue()
    {
        // The default is queried when asked for, not read from defaultValue.
        return MonitorConfigurationManager.QueryHighestSupportedResolution();
    }

    public override int GetOptionCount()
    {
        return options.Count;
    }

    public override void SetValueByOptionIndex(int index, bool pending = true, bool notify = true)
    {
        // Out of bounds
        if (index < 0 || index >= options.Count)
            return;

        var resolution = value;
        // Option names must look like 1920x1080@60; without 'x' or '@' the parsing below throws.
        var split = options[index].name.Split('x');
        // When width and height already match, the current value is kept along with its refresh
        // rate.
        if (resolution.width != int.Parse(split[0]) ||
            resolution.height != int.Parse(split[1][..split[1].IndexOf('@')]))
        {
            var resolutions = MonitorConfigurationManager.GetSupportedResolutions();
            // Takes the supported resolution at the option's index if one exists, else builds one
            // from the parsed size with a default refresh rate.
            resolution = index < resolutions.Length ? resolutions[index] : new Resolution { width = int.Parse(split[0]), height = int.Parse(split[1][..split[1].IndexOf('@')]) };
        }

        SetValue(resolution, pending, notify);
    }

    public override bool SetValueByOptionKey(string key, bool pending = true, bool notify = true)
    {
        var option = options.Find(x => x.key == key);

        if (option == null)
            return false;

        var resolution = value;
        var split = option.name.Split('x');
        // When the size differs, the first supported resolution with that width and height is
        // used; if none has it, FirstOrDefault yields a default Resolution, which is still set.
        if (resolution.width != int.Parse(split[0]) ||
            resolution.height != int.Parse(split[1][..split[1].IndexOf('@')]))
            resolution = MonitorConfigurationManager.GetSupportedResolutions().FirstOrDefault(s => s.width == int.Parse(split[0])
            && s.height == int.Parse(split[1][..split[1].IndexOf('@')]));

        SetValue(resolution, pending, notify);

        return true;
    }

    public override string GetOptionName(int index)
    {
        // Out of bounds
        return index < 0 || index >= options.Count ? "" : options[index].name;
    }

    public bool TryParseFromStringWithoutSetting(string stringValue, out Resolution resultResolution)
    {
        resultResolution = default;

        var split = stringValue.Split(resolutionSplitter);
        if (split.Length != 2)
            return false;

        var widthStrSpan = split[0].AsSpan();

        if (!int.TryParse(widthStrSpan, out var width))
            return false;

        var heightSpan = split[1].AsSpan();
        int atCharIndex = heightSpan.IndexOf(hertzSplitter);

        if (atCharIndex < 0)
            return false;

        var heightStrSpan = heightSpan[..atCharIndex];

        if (!int.TryParse(heightStrSpan, out var height))
            return false;

        var hzSpan = heightSpan[(atCharIndex + 1)..];

        // Invariant culture keeps '.' as the decimal point whatever the system locale.
        if (!double.TryParse(hzSpan, NumberStyles.Float, CultureInfo.InvariantCulture, out var hz))
            return false;

        // The refresh rate is matched by its value, so fractional rates such as 59.94 round-trip.
        var supportedResolutions = MonitorConfigurationManager.GetSupportedResolutions();
        int matchIndex = Array.FindIndex(supportedResolutions, r => r.width == width && r.height == height && r.refreshRateRatio.value == hz);

        if (matchIndex >= 0)
        {
            resultResolution = supportedResolutions[matchIndex];
            return true;
        }

        return false;
    }

    public override bool TryParseFromString(string stringValue)
    {
        var result = TryParseFromStringWithoutSetting(stringValue, out Resolution resultResolution);

        // Success writes _value directly, bypassing validation, the pending value and
        // notification.
        if (result)
            _value = resultResolution;

        return result;
    }

    public override string GetStringValueToSerialize()
    {
        return ResolutionToString(value);
    }

    public override string ToString()
    {
        return ResolutionToString(value);
    }

    public static string ResolutionToString(Resolution resolution)
    {
        // Formats the refresh rate value in a round-trip invariant form that TryParseFromString
        // can parse back.
        return resolution.width + "x" + resolution.height + hertzSplitter + resolution.refreshRateRatio.value.ToString("R", CultureInfo.InvariantCulture);
    }

    public override int GetCurrentIndex()
    {
        // Option keys must be written in exactly the serialised form to match; otherwise the
        // result is -1.
        var key = ResolutionToString(value);
        var option = options.Find(x => x.key == key);

        if (option == null)
            return -1;

        return options.IndexOf(option);
    }

    public int GetResolutionIndex(Resolution resToCheck)
    {
        int width = resToCheck.width;
        int height = resToCheck.height;
        var refreshRateRatio = resToCheck.refreshRateRatio;

        var resolutions = MonitorConfigurationManager.GetSupportedResolutions();
        // Compares the refresh rate ratio itself, not its double value as the parser does; returns
        // -1 when nothing matches.
        for (int i = 0; i < resolutions.Length; i++)
            if (resolutions[i].width == width && resolutions[i].height == height &&
                resolutions[i].refreshRateRatio.Equals(refreshRateRatio))
                return i;

        return -1;
    }
}
