// Stand-in for Unity's AudioListener (UnityEngine): the global pause flag (which holds playing
// sources where they are).
namespace UnityEngine
{
    public sealed partial class AudioListener : Behaviour
    {
        public static bool pause { get; set; }
    }
}
