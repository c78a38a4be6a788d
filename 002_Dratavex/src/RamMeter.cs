/*
 * Each frame feeds two RamMeterRow bars from Unity's Profiler and SystemInfo, converting byte
 * counts to MB by dividing by 1024 twice.
 */
using UnityEngine;
using UnityEngine.UI;

public class RamMeter : MonoBehaviour
{
    public RamMeterRow ramMeter;
    public RamMeterRow vramMeter;
    
    public void Update()
    {
        // The third argument divides heap bytes by systemMemorySize (in MB) × 1,000,000; e.g. a
        // 512 MB heap (536,870,912 bytes) on a 16,000 MB system gives about 0.034.
        ramMeter.Display(
            UnityEngine.Profiling.Profiler.GetTotalAllocatedMemoryLong() / 1024f / 1024f,
            UnityEngine.Profiling.Profiler.GetMonoHeapSizeLong() / 1024f / 1024f,
            UnityEngine.Profiling.Profiler.GetMonoHeapSizeLong() / ((float)SystemInfo.systemMemorySize * (1000 * 1000))
        );
        
        vramMeter.Display(
            UnityEngine.Profiling.Profiler.usedHeapSizeLong / 1024f / 1024f,
            UnityEngine.Profiling.Profiler.GetTotalAllocatedMemoryLong() / 1024f / 1024f,
            UnityEngine.Profiling.Profiler.usedHeapSizeLong / ((float)SystemInfo.systemMemorySize * (1000 * 1000))
        );
    }
}
