// Stand-in for Unity's SystemInfo (UnityEngine): the machine's processor count and memory (MB).
namespace UnityEngine
{
    public static class SystemInfo
    {
        public static int processorCount { get { return System.Environment.ProcessorCount; } }
        public static int systemMemorySize
        {
            get { return (int)(System.GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024)); }
        }
    }
}
