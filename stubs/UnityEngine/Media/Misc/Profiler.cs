// Stand-in for Unity's Profiler (UnityEngine.Profiling): memory figures taken from the .NET
// garbage collector. The used figures are the bytes the managed heap holds now; the heap size is
// the space the collector has committed for it, which lags until its next collection, so it is
// never less than what is in use.
namespace UnityEngine.Profiling
{
    public static class Profiler
    {
        public static long usedHeapSizeLong { get { return System.GC.GetTotalMemory(false); } }
        public static long GetTotalAllocatedMemoryLong() { return System.GC.GetTotalMemory(false); }
        public static long GetMonoHeapSizeLong() { return System.Math.Max(System.GC.GetGCMemoryInfo().TotalCommittedBytes, System.GC.GetTotalMemory(false)); }
    }
}
