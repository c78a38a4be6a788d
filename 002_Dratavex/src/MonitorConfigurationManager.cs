using UnityEngine;

/// <summary>
/// The resolutions the monitor supports, as Screen reports them.
/// </summary>
public static class MonitorConfigurationManager
{
    public static Resolution[] GetSupportedResolutions()
    {
        return Screen.resolutions;
    }

    public static Resolution QueryHighestSupportedResolution()
    {
        // Screen.resolutions lists sizes from lowest to highest, so the highest is the last one.
        var resolutions = GetSupportedResolutions();
        return resolutions[resolutions.Length - 1];
    }
}
