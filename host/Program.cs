using System;
using System.Collections.Concurrent;
using System.IO;
using System.Threading;
using Rewired;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Host
{
    /// <summary>
    /// The start: boots the "Splash" scene as the engine would and runs frames at a fixed step until
    /// the game quits or the frame limit (--frames N) is reached. The game's log goes to standard
    /// output. Each line of standard input names a Rewired action (e.g. Submit) that player 0 presses
    /// for one frame (one line a frame). The command line reaches the game (AutopilotController
    /// reads it).
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            int frameLimit = int.MaxValue;
            int i = Array.IndexOf(args, "--frames");
            if (i >= 0 && i + 1 < args.Length) frameLimit = int.Parse(args[i + 1]);

            string home = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Dratavex");
            EngineLoop.DataPath = Path.Combine(home, "Data");
            EngineLoop.PersistentDataPath = Path.Combine(home, "Persistent");
            EngineLoop.ResourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");
            EngineLoop.BuildScenes.Add(SplashScene.Name);

            // --debugBuild boots the debug build's flavour of the scene (Mgr_Build.IsDebugBuild), in which
            // the debug tools and the autopilot flags (--doWalkthrough, ...) work.
            SplashScene.ConfigureProject(Array.IndexOf(args, "--debugBuild") >= 0);
            EngineLoop.RunInitializeOnLoadMethods(typeof(Mgr_PlayState).Assembly);
            SceneManager.sceneLoaded += (scene, mode) => Console.WriteLine($"[host] frame {Time.frameCount}: scene {scene.name} loaded ({mode})");
            SceneManager.sceneUnloaded += scene => Console.WriteLine($"[host] frame {Time.frameCount}: scene {scene.name} unloaded");
            SceneManager.LoadScene(SplashScene.Name);

            var pressed = new ConcurrentQueue<string>();
            var reader = new Thread(() =>
            {
                string line;
                while ((line = Console.In.ReadLine()) != null)
                    if (line.Trim().Length > 0) pressed.Enqueue(line.Trim());
            }) { IsBackground = true };
            reader.Start();

            // A person at a terminal sees the frames in real time; piped input runs them at once.
            bool realTime = !Console.IsInputRedirected;
            var clock = System.Diagnostics.Stopwatch.StartNew();
            for (int frame = 0; frame < frameLimit && !EngineLoop.QuitRequested; frame++)
            {
                if (pressed.TryDequeue(out var action)) ReInput.players.GetPlayer(0).Tap(action);
                EngineLoop.RunFrame(1f / 60f);
                if (realTime)
                {
                    int wait = (int)((frame + 1) * 1000L / 60 - clock.ElapsedMilliseconds);
                    if (wait > 0) Thread.Sleep(wait);
                }
            }
            return EngineLoop.ExitCode;
        }
    }
}
