// Stand-in for Unity's LayerMask (UnityEngine): layer names to numbers. The built-in layers have
// Unity's numbers; a project layer (set in Unity's tag manager, absent here) gets the next free
// user layer (8..31) the first time its name is asked for.
using System.Collections.Generic;

namespace UnityEngine
{
    public partial struct LayerMask
    {
        static readonly Dictionary<string, int> _layers = new Dictionary<string, int>
        {
            { "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 }, { "UI", 5 }
        };
        static int _nextUserLayer = 8;

        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName)) return -1;
            int layer;
            if (_layers.TryGetValue(layerName, out layer)) return layer;
            if (_nextUserLayer > 31) return -1;
            _layers[layerName] = _nextUserLayer;
            return _nextUserLayer++;
        }
    }
}
