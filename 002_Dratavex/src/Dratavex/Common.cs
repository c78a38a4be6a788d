/*
 * Shared helpers: logging of asset-import events, conversion of frame-based timestamps and ranges
 * to seconds, a delayed SetActive coroutine and platform checks. AeTimeToSeconds parses each
 * timestamp with a local function and subtracts two of them when a range is given. The delayed
 * SetActive waits on game time through PausableWaitForSeconds.
 */
using Spine.Unity;
using System;
using System.Collections;
using TMPro;
using UnityEngine;
using System.Linq;

using Debug = UnityEngine.Debug;
using GalmeTor;
using static PrettyPrint;

namespace Dratavex
{
    public static class Common
    {
        /// <summary>
        /// Logs each of the four path arrays at debug level, one line per array, skipping empty
        /// ones.
        /// </summary>
        public static void LogOnPostProcessAllAssets(string[] importedAssets, string[] deletedAssets, string[] movedAssets, string[] movedFromAssetPaths, string label = null)
        {
            if (importedAssets.Any())
                pprint(importedAssets.AsString(", ", nameof(importedAssets)), label, logLevel: LogLevel.Debug);
            if (deletedAssets.Any())
                pprint(deletedAssets.AsString(", ", nameof(deletedAssets)), label, logLevel: LogLevel.Debug);
            if (movedAssets.Any())
                pprint(movedAssets.AsString(", ", nameof(movedAssets)), label, logLevel: LogLevel.Debug);
            if (movedFromAssetPaths.Any())
                pprint(movedFromAssetPaths.AsString(", ", nameof(movedFromAssetPaths)), label, logLevel: LogLevel.Debug);
        }

        /// <summary>
        /// Returns seconds for a single timestamp, or end minus start for a range, and -1 for any
        /// invalid input, logging an error unless suppressErrors is set.
        /// </summary>
        public static float AeTimeToSeconds(string time, int fps = 60, bool suppressErrors = false)
        {
            // only one session, or two session seperated by "-" is accepted. negative values are not
            // -01:03-3:43 is valid
            // -01:03 is valid
            // -1:03-1:43 is valid 

            // equivalent to regex  ^(\d{0}\d:)?(\d{0}\d:)?(\d{0}\d:)?(\d{0}\d:)?\d{0}\d:(:[\d]+)?(-(\d{0}\d:)?(\d{0}\d:)?(\d{0}\d:)?(\d{0}\d:)?\d{0}\d:(:[\d]+))?$

            float AeTimestampToSeconds(string timestamp, int i)
            {
                // The last part counts frames and is divided by fps; earlier parts, read right to
                // left, are seconds, minutes and hours. With fps 60, "01:03" reverses to
                // ["03","01"] and gives 3/60 + 1 = 1.05 seconds.
                timestamp = timestamp.Trim();
                string[] timestampParts = timestamp.Split(':');
                System.Array.Reverse(timestampParts);

                // At least two parts are needed, so a bare number such as "5" is rejected.
                if (timestampParts.Length < 2)
                {
                    return -1f;
                }

                float result = 0f;
                for (int time_i = 0; time_i < timestampParts.Length; time_i++)
                {
                    string part = timestampParts[time_i];
                    // Every part must be one or two characters long.
                    if (string.IsNullOrEmpty(part) || part.Length > 2)
                    {
                        return -1f;
                    }

                    float timeInt;
                    if (!float.TryParse(part, out timeInt))
                    {
                        return -1f;
                    }

                    float divider = time_i == 0 ? (1f / i) : Mathf.Pow(60f, time_i - 1);

                    result += timeInt * divider;
                }

                return result;
            }

            string[] sessions = time.Split('-');
            float timeResult = -1f;
            if (sessions.Length == 1)
            {
                timeResult = AeTimestampToSeconds(sessions[0], fps);
            }
            else if (sessions.Length == 2)
            {
                float start = AeTimestampToSeconds(sessions[0], fps);
                float end = AeTimestampToSeconds(sessions[1], fps);
                // The range must run forward: "1:03-1:43" at 60 fps gives 1.7167 - 1.05, about
                // 0.67 seconds, while equal or reversed ends fail.
                if (start >= 0 && end >= 0 && end > start)
                {
                    timeResult = end - start;
                }
            }

            if (timeResult < 0)
            {
                if (!suppressErrors)
                {
                    Debug.LogError("Invalid syntax for timestamp / range " + time);
                }
                return -1f;
            }

            return timeResult;
        }

        /// <summary>
        /// With a delay of zero or less the state changes on the coroutine's first step; otherwise
        /// after the delay has passed in game time.
        /// </summary>
        public static IEnumerator SetActive(GameObject go, bool active, float delay)
        {
            if (delay <= 0f)
            {
                go.SetActive(active);
            }
            else
            {
                yield return new PausableWaitForSeconds(delay);
                go.SetActive(active);
            }
        }

        public static bool IsStandalone()
        {
            // Only the Windows and macOS players count as standalone; the editor and other
            // platforms return false.
            RuntimePlatform rp = Application.platform;
            if (rp == RuntimePlatform.WindowsPlayer
            || rp == RuntimePlatform.OSXPlayer
            )
            {
                return true;
            }
            else
            {
                return false;
            }

        }
        /// <summary>
        /// Both console checks return false unconditionally.
        /// </summary>
        public static bool IsPs4()
        {
            return false;
        }

        public static bool IsPs5()
        {
            return false;
        }
    }
}
