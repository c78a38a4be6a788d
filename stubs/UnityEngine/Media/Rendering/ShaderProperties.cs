// Part of the rendering stand-ins (UnityEngine): a bag of shader property values keyed by
// Shader.PropertyToID, shared by Material, MaterialPropertyBlock and the shader globals.
using System.Collections.Generic;

namespace UnityEngine
{
    internal sealed class ShaderProperties
    {
        readonly Dictionary<int, object> _values = new Dictionary<int, object>();

        public void Set(int id, object value) { _values[id] = value; }

        public T Get<T>(int id)
        {
            object v;
            return _values.TryGetValue(id, out v) && v is T ? (T)v : default(T);
        }

        public bool Has(int id) { return _values.ContainsKey(id); }

        public void CopyFrom(ShaderProperties other)
        {
            foreach (var kv in other._values) _values[kv.Key] = kv.Value;
        }
    }
}
