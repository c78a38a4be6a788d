// Stand-in for Unity's GarbageCollector (UnityEngine.Scripting): keeps the requested mode; the
// .NET collector is not switched off.
namespace UnityEngine.Scripting
{
    public static class GarbageCollector
    {
        public enum Mode { Disabled = 0, Enabled = 1 }

        public static Mode GCMode { get; set; } = Mode.Enabled;
    }
}
