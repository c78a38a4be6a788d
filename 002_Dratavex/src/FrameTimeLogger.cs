/*
 * Measures frame times per shot, where a shot is the current ViewController view. While a shot is
 * unmeasured, each frame's unscaled delta is stored. When the view changes, or more than
 * maxStatsInterval of pause-aware game time has passed since the change, the samples are sorted
 * and a median and a 90th-percentile time go to onLogData once for that shot.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FrameTimeLogger : MonoBehaviour
{
    [SerializeField]
    private float maxStatsInterval = 10.0f; // in seconds
    [SerializeField]
    private bool doLogToConsole = true;

    private GameObject lastView;
    private List<float> times = new List<float>();
    private float lastShotChangeTime = 0.0f;
    private bool currentShotAlreadyMeasured = false;
    private string activeSceneName;

    public bool DoLogToConsole
    {
        get { return doLogToConsole; }
        set
        {
            doLogToConsole = value;
            // Removing first means repeated sets never subscribe the console handler twice.
            onLogData -= OnLogData;
            if (doLogToConsole)
            {
                onLogData += OnLogData;
            }
        }
    }

    public LogData onLogData;

    public delegate void LogData(string sceneName, string shotName, float median, float low);

    private void OnLogData(string sceneName, string shotName, float median, float low)
    {
        Debug.Log(String.Format("[Scene '{0}' - shot '{1}'] Median: {2:N2}ms ({3:N2}fps), Low: {4:N2}ms ({5:N2}fps).",
            sceneName, shotName,
            median * 1000.0f,
            1.0f / median,
            low * 1000.0f,
            1.0f / low));
    }

    void generateStatsForShot()
    {
        if (lastView && !currentShotAlreadyMeasured && times.Count > 0)
        {
            times.Sort();
            // Example: 10 sorted samples give a median of times[5] and a low of times[9]; with 1
            // sample, both round to index 0. The low value is the slower frame time, so its fps is
            // lower.
            var median = times[Mathf.RoundToInt(times.Count * 0.50f)];
            var low = times[Mathf.Min(Mathf.RoundToInt(times.Count * 0.90f), times.Count - 1)];

            onLogData?.Invoke(activeSceneName, lastView.name, median, low);

            times.Clear();
        }

        // This is set even when nothing was logged, so sampling stops and later calls do nothing
        // until the view changes.
        currentShotAlreadyMeasured = true;
    }

    // =============================================================================================

    private void Start()
    {
        // Running the setter subscribes the console handler according to the serialized value.
        DoLogToConsole = doLogToConsole; // Force an event dispatch
    }

    void Update()
    {
        if (!currentShotAlreadyMeasured)
        {
            times.Add(Time.unscaledDeltaTime);
        }

        if (GameTime.time - lastShotChangeTime > maxStatsInterval)
        {
            generateStatsForShot();
        }

        if (lastView != ViewController.CurrentView)
        {
            generateStatsForShot();

            lastView = ViewController.CurrentView;
            lastShotChangeTime = GameTime.time;
            currentShotAlreadyMeasured = false;

            activeSceneName = Mgr_DebugTools.SceneName;
        }
    }

    // =============================================================================================

}
