// Stand-in for Unity's Shader (UnityEngine): shaders found by name (one object per name),
// property names turned into stable ids.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed partial class Shader : Object
    {
        static readonly Dictionary<string, int> _ids = new Dictionary<string, int>();
        static readonly Dictionary<string, Shader> _found = new Dictionary<string, Shader>();

        /// <summary>
        /// Any name yields a shader here, while Unity returns null when no shader has that name.
        /// </summary>
        public static Shader Find(string name)
        {
            Shader s;
            if (!_found.TryGetValue(name, out s) || s == null)
            {
                s = new Shader();
                s.name = name;
                _found[name] = s;
            }
            return s;
        }

        public static int PropertyToID(string name)
        {
            lock (_ids)
            {
                int id;
                if (!_ids.TryGetValue(name, out id))
                {
                    id = _ids.Count + 1;
                    _ids[name] = id;
                }
                return id;
            }
        }
    }
}
