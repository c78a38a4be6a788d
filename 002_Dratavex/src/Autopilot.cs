// Purpose of this file/AutopilotController (really MonoBehaviour) is to handle non-scene based
// elements of the game.
// Debugging: Add  '--doPerfCheck'  to automatically start random performance checker

using UnityEngine;
using UnityEngine.SceneManagement;
using Dratavex;
using System;

// Static class holding callbacks and managing the results
public class Autopilot
{
    /// <summary>
    /// Static hub that reports autopilot results and ends the run.
    /// </summary>
    private const string LOG_TITLE = "AUTOPILOT";
    private const string LOG_PALETTE = "#ffdd99";

    public static Notify onAutopilotFinished;       // Notify subscribers that we're done
    
    private static string outputFile = "Autopilot.log";
    public static string OutputFile { 
        get { return outputFile; }
        set { outputFile = value; }
    }
    // Exit the application at the end of the autopilot run?
    // Note that this should be false when running tests with the editor being open.
    public static bool ShutDownOnFinish = false;


    // ---- PRIVATE ----

    static void PrintResults(string msg)
    {
        // Overwrites OutputFile on every call, so the file keeps only the last result.
        System.IO.StreamWriter logfile = new System.IO.StreamWriter(OutputFile);
        logfile.WriteLine(msg);
        logfile.Close();
        PrettyPrint.pprint(msg, label: LOG_TITLE, color: LOG_PALETTE);
    }
    
    public static void RunAgent(AutopilotAgentBase agent)
    {
        agent.Initialise();
        agent.Run();
    }

    public static void AgentFailure(AutopilotAgentBase agent, string msg)
    {
        PrintResults("Autopilot failure: '" + msg + "'");
        StopAutopilot(agent, retval: 1);
    }

    public static void AgentSuccess(AutopilotAgentBase agent)
    {
        PrintResults("Autopilot success!");
        StopAutopilot(agent, retval: 0);
    }

    static void StopAutopilot(AutopilotAgentBase agent, int retval)
    {
        // Quit app from command line if running in 'batch mode'
        if (Application.isBatchMode) {
            ShutDownAppOrEditor(retval);
            return;
        }
        onAutopilotFinished?.Invoke();
        agent.Destroy();
        // Applied after cleanup so subscribers see the finish before the app quits.
        if (ShutDownOnFinish)
            ShutDownAppOrEditor(retval);
    }
    static void ShutDownAppOrEditor(int retval)
    {
        PrettyPrint.pprint($"Quitting editor with code: {retval}.",
            label: LOG_TITLE, color: LOG_PALETTE);
        // The return code lets a command-line runner tell pass (0) from failure (1).
        Application.Quit(retval);
    }
}


public abstract class AutopilotAgentBase : MonoBehaviour
{
    public abstract void Initialise();
    public abstract void Run();
    public abstract void Destroy();
}


public class AutopilotController : MonoBehaviour
{
    /// <summary>
    /// Sets the shared shutdown flag globally, so a later bot started here overrides it.
    /// </summary>
    public SelravexPlayerBot StartPlayerBot<T>(bool shutDownOnFinish) where T : SelravexPlayerBot
    {
        GameObject playerBotObj = new GameObject($"{typeof(T)} agent");
        T playerBot = playerBotObj.AddComponent<T>();
        Autopilot.ShutDownOnFinish = shutDownOnFinish;
        Autopilot.RunAgent(playerBot);
        return playerBot;
    }

    void Awake()
    {
        // Prevent multiple autopilots in newly loaded scenes
        AutopilotController[] objs = FindObjectsOfType<AutopilotController>();
        // Any controller beyond the first destroys itself, so only one survives scene loads.
        if (objs != null && objs.Length > 1) {
            Destroy(gameObject);
        }
    }

    void Start()
    {
        // Check if we should be enabled or not, based on the build configuration
        if (!Application.isEditor) {
            Mgr_Build buildMgr = FindObjectOfType<Mgr_Build>();
            if (buildMgr == null || !buildMgr.IsDebugBuild) {
                Destroy(gameObject);
                return;
            }
        }

        // Check for presence of command line arguments
        SelravexPlayerBot playerBot = null;
        bool quickOutOnFirstChoice = false;
        string[] args = Environment.GetCommandLineArgs();
        // When several bot flags are given, each one starts another bot; the variable keeps only
        // the last.
        for (var i = 0; i < args.Length; i++) {
            if (args[i] == "--autopilotLog" && i + 1 < args.Length) {
                Autopilot.OutputFile = args[i + 1];
            }
            if (args[i] == "--doPerfCheck") {
                playerBot = StartPlayerBot<RandomWalkthroughBot>(shutDownOnFinish: true);
                (playerBot as RandomWalkthroughBot).DoPerfLogging = true;
            }
            else if (args[i] == "--doWalkthrough") {
                playerBot = StartPlayerBot<RandomWalkthroughBot>(shutDownOnFinish: true);
            }
            else if (args[i] == "--doDialogueProof") {
                playerBot = StartPlayerBot<DialogueProofingBot>(shutDownOnFinish: true);
            }

            if (args[i] == "--quickOutAtFirstChoice") {
                quickOutOnFirstChoice = true;
            }
        }
        
        if (playerBot != null) {
            // Applied after the loop because the flag may come before or after the bot argument.
            playerBot.DEBUG_QuickOutAtFirstChoice = quickOutOnFirstChoice;
        }
    }
}
