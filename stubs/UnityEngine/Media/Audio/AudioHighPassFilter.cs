// Stand-in for Unity's AudioHighPassFilter (UnityEngine): keeps its cutoff; no sound is filtered.
namespace UnityEngine
{
    public sealed partial class AudioHighPassFilter : Behaviour
    {
        public float cutoffFrequency { get; set; } = 5000f;
    }
}
