/*
 * Logs console text with ## and ** markers turned into Unity rich-text colour and bold, behind a
 * bracketed label; it also turns Rewired axis values into one-shot button presses. perror sends
 * its text through pprint as an error with a red default colour. RewiredAxisButtons keeps press
 * state between calls, so a press is reported only on the call where the axis first crosses the
 * threshold.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text.RegularExpressions;
using UnityEngine;
using Debug = UnityEngine.Debug;

public static class PrettyPrint
{
    public static void pprint(string text, string label = null, string color = "#f0cafc", bool showLabel = true, bool ignoreMarkdown = false, bool error = false, bool autoLabel = true, LogLevel logLevel = LogLevel.Debug, bool debug = false, bool printToUnity = true, bool displayRepeats = false)
    {
        if (!ignoreMarkdown && color != null)
        {
            //Assume the text contains Unity Rich Text markdown. Colours, bold.
            text = Regex.Replace(text, @"##(.*?)##", $"<color={color}>$1</color>", RegexOptions.IgnoreCase);
            text = Regex.Replace(text, @"\*\*(.*?)\*\*", @"<b>$1</b>", RegexOptions.IgnoreCase);
        }
        if (autoLabel && label == null)
        {
            // Frame 0 is pprint and frame 1 its caller, so frame 2 is one call further up; for
            // perror calls that is perror's caller.
            label = new StackTrace().GetFrame(2).GetMethod().DeclaringType.Name;
        }
        if (showLabel && label != null)
        {
            if (color != null)
            { label = $"<color={color}>{label}</color>"; }
            text = $"[{label}] {text}";
        }
        if (!printToUnity) { return; }
        if (error) { Debug.LogError(text); }
        else { Debug.Log(text); }
        return;
    }
    public static void perror(string text, string label = null, string color = "#ff6063", bool showLabel = true, bool ignoreMarkdown = false, bool autoLabel = true, LogLevel logLevel = LogLevel.Debug, bool debug = false) => pprint(text, label, color, showLabel, ignoreMarkdown, true, autoLabel, logLevel, debug);
}

public class RewiredAxisButtons
{
    public Rewired.Player player;
    Dictionary<string, bool> _wasPressed = new();
    public float threshold = 0.8f;
    public enum Dir { POSITIVE, NEGATIVE }
    public RewiredAxisButtons(Rewired.Player player, float threshold = 0.8f) { this.player = player; this.threshold = threshold; }
    public bool GetAxisAsButton(string action)
    {
        if (action.EndsWith("+")) { return GetAxisAsButton(action.Substring(0, action.Length - 1), Dir.POSITIVE); }
        if (action.EndsWith("-")) { return GetAxisAsButton(action.Substring(0, action.Length - 1), Dir.NEGATIVE); }
        UnityEngine.Debug.LogWarning("Axis action must end with '+' or '-', defaulted to positive.");
        return GetAxisAsButton(action, Dir.POSITIVE);
    }
    public bool GetAxisAsButton(string action, Dir direction)
    {
        float v = player.GetAxis(action);
        // The direction suffix keeps separate state for the + and - sides of one axis.
        string key = action + ((direction == Dir.POSITIVE) ? "+" : "-");
        _wasPressed.TryGetValue(key, out bool was);
        // With threshold 0.8, readings 0.5, 0.9, 0.95 return false, true, false; NEGATIVE needs
        // -0.8 or below.
        bool isPressed = direction == Dir.POSITIVE ? v >= threshold : v <= -threshold;
        _wasPressed[key] = isPressed;
        return isPressed && !was;
    }
}
