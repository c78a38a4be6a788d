// Stand-in for Unity's Profiler (UnityEngine.Profiling): memory figures taken from the .NET
// garbage collector.
namespace UnityEngine.Profiling
{
    public static class Profiler
    {
        public static long usedHeapSizeLong { get { return System.GC.GetTotalMemory(false); } }
        public static long GetTotalAllocatedMemoryLong() { return System.GC.GetTotalMemory(false); }
        public static long GetMonoHeapSizeLong() { return System.GC.GetGCMemoryInfo().HeapSizeBytes; }
    }
}
