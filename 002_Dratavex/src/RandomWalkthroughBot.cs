/*
 * Bot that can record frame-time data while it runs. With performance logging on, it subscribes to
 * a FrameTimeLogger in the scene and collects one CSV line for each scene and shot reported. When
 * logging stops, it writes all collected lines to logs.csv. Logging can start through Initialise,
 * or through the DoPerfLogging setter at any time. It stops through Destroy or the setter.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class RandomWalkthroughBot : SelravexPlayerBot {
    private const string LOG_TITLE = "Random Walkthrough Bot";
    private const string LOG_PALETTE = "#62d2a2";
    private const int MAX_INK_WAIT_TIME = 10;

#region PERF_LOGGING
    [SerializeField] private bool doPerfLogging = false;
    private List<string> perfRecordings = new List<string>();
    private FrameTimeLogger frameLogger;
    /// <summary>
    /// Setting the property starts or stops logging immediately, not only at Initialise or Destroy.
    /// </summary>
    public bool DoPerfLogging {
        get { return doPerfLogging; }
        set {
            doPerfLogging = value;
            if (doPerfLogging) {
                StartPerfLogger();
            } else {
                StopPerfLogger();
            }
        }
    }
#endregion
    
#region REWIRED_INPUT
    private Rewired.Player player = null;
    private Rewired.CustomController controller = null;
#endregion

    private Coroutine crtRunScene;

#region OVERRIDES
    public override void Initialise() {
        if (doPerfLogging) {
            StartPerfLogger();
        }
    }

    public override void Destroy() {
        if (doPerfLogging) {
            StopPerfLogger();
        }
        
        base.Destroy();
    }
#endregion
    
#region PERFORMANCE_CAPTURE
    private void OnFrameTimeLog(string sceneName, string shotName, float median, float low) {
        // Each record becomes one CSV row: scene, shot, median, low.
        perfRecordings.Add($"{sceneName}, {shotName}, {median}, {low}");
    }

    private void StartPerfLogger() {
        frameLogger = FindObjectOfType<FrameTimeLogger>();
        if (frameLogger==null) {
            // Without a logger, the agent failure is reported and nothing is subscribed.
            Autopilot.AgentFailure( this, "Walkthrough could not find requested FrameTimeLogger" );
            return;
        }
        
        // Console output is turned off, so data arrives only through this event.
        frameLogger.DoLogToConsole = false;
        frameLogger.onLogData += OnFrameTimeLog;
    }

    private void StopPerfLogger() {
        if (frameLogger!=null) {
            frameLogger.onLogData -= OnFrameTimeLog;
        }

        if (perfRecordings!=null && perfRecordings.Count>0) {
            // A relative path puts the file in the working directory, and any existing file is
            // overwritten. Records are kept after writing, so a later stop writes them again.
            var streamWriter = new StreamWriter("logs.csv");
            foreach (var perfData in perfRecordings) {
                streamWriter.WriteLine(perfData);
            }
            
            Debug.Log("Perf logs recorded ("+((FileStream)streamWriter.BaseStream).Name+")");
            streamWriter.Close();
        }
    }
#endregion
}
