/*
 * Gives every test a fresh engine world: the constructor points the engine's static persistent,
 * data and resources paths into a folder unique to that test and resets the loop, and Dispose
 * resets it again and deletes the folder. Because this engine state is static, tests in the
 * assembly run one at a time.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>Each test starts from a fresh engine world with its own data folder.</summary>
    public abstract class EngineTest : IDisposable
    {
        /// <summary>
        /// A new GUID per instance, so no two tests share files.
        /// </summary>
        protected readonly string DataDir = Path.Combine(Path.GetTempPath(), "dratavex-tests", Guid.NewGuid().ToString("N"));

        protected EngineTest()
        {
            Debug.WriteToConsole = false;
            EngineLoop.PersistentDataPath = Path.Combine(DataDir, "persistent");
            EngineLoop.DataPath = Path.Combine(DataDir, "data");
            EngineLoop.ResourcesPath = Path.Combine(DataDir, "resources");
            EngineLoop.Reset();
        }

        public virtual void Dispose()
        {
            EngineLoop.Reset();
            try { Directory.Delete(DataDir, true); } catch (IOException) { }
        }
    }
}
