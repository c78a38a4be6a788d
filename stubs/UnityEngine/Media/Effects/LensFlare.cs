// Stand-in for Unity's LensFlare (UnityEngine): keeps its brightness.
namespace UnityEngine
{
    public sealed partial class LensFlare : Behaviour
    {
        public float brightness { get; set; } = 1f;
    }
}
