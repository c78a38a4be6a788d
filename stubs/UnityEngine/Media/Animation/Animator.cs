// Stand-in for Unity's Animator (UnityEngine): keeps its controller, speed and the parameters set
// on it (triggers stay set until reset); no animation is evaluated.
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class Animator : Behaviour
    {
        readonly HashSet<string> _triggers = new HashSet<string>();
        readonly Dictionary<string, bool> _bools = new Dictionary<string, bool>();

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public float speed { get; set; } = 1f;

        public void SetTrigger(string name) { _triggers.Add(name); }
        public void ResetTrigger(string name) { _triggers.Remove(name); }
        public void SetBool(string name, bool value) { _bools[name] = value; }
    }

    // Stand-in for Unity's RuntimeAnimatorController (UnityEngine): an asset reference only.
    public partial class RuntimeAnimatorController : Object
    {
    }

    // Stand-in for Unity's AnimationClip (UnityEngine): an asset with its frame rate.
    public partial class AnimationClip : Object
    {
        public float frameRate { get; set; } = 60f;
    }
}
