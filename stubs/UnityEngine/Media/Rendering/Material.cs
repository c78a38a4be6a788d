// Stand-in for Unity's Material (UnityEngine): keeps its shader, property values, keywords,
// tags and render queue; copying a material copies all of them.
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class Material : Object
    {
        internal readonly ShaderProperties props = new ShaderProperties();
        readonly HashSet<string> _keywords = new HashSet<string>();
        readonly Dictionary<string, string> _tags = new Dictionary<string, string>();
        int _renderQueue = -1;

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        public Material(Material source)
        {
            if (source == null) return;
            name = source.name;
            shader = source.shader;
            CopyPropertiesFromMaterial(source);
        }

        public Shader shader { get; set; }

        /// <summary>
        /// The value reads -1 until set, whereas Unity then reports the queue of the material's
        /// shader.
        /// </summary>
        public int renderQueue
        {
            get { return _renderQueue; }
            set { _renderQueue = value; }
        }

        public Color color
        {
            get { return props.Has(Shader.PropertyToID("_Color")) ? props.Get<Color>(Shader.PropertyToID("_Color")) : Color.white; }
            set { props.Set(Shader.PropertyToID("_Color"), value); }
        }

        public Texture mainTexture
        {
            get { return GetTexture("_MainTex"); }
            set { props.Set(Shader.PropertyToID("_MainTex"), value); }
        }

        public void SetFloat(string name, float value) { props.Set(Shader.PropertyToID(name), value); }
        public void SetFloat(int nameID, float value) { props.Set(nameID, value); }
        public float GetFloat(string name) { return props.Get<float>(Shader.PropertyToID(name)); }
        public float GetFloat(int nameID) { return props.Get<float>(nameID); }
        public void SetInt(string name, int value) { props.Set(Shader.PropertyToID(name), (float)value); }
        public void SetColor(string name, Color value) { props.Set(Shader.PropertyToID(name), value); }
        public void SetVector(string name, Vector4 value) { props.Set(Shader.PropertyToID(name), value); }
        public void SetFloatArray(string name, float[] values) { props.Set(Shader.PropertyToID(name), (float[])values.Clone()); }
        public void SetVectorArray(string name, Vector4[] values) { props.Set(Shader.PropertyToID(name), (Vector4[])values.Clone()); }
        public Texture GetTexture(string name) { return props.Get<Texture>(Shader.PropertyToID(name)); }
        public void SetTexture(string name, Texture value) { props.Set(Shader.PropertyToID(name), value); }
        public void SetTextureOffset(string name, Vector2 value) { props.Set(Shader.PropertyToID(name + "_ST.offset"), value); }

        public void EnableKeyword(string keyword) { _keywords.Add(keyword); }
        public void DisableKeyword(string keyword) { _keywords.Remove(keyword); }

        // Nothing is drawn; the pass counts as set.
        public bool SetPass(int pass) { return true; }

        public void SetOverrideTag(string tag, string val) { _tags[tag] = val; }

        public void CopyPropertiesFromMaterial(Material mat)
        {
            if (mat == null) return;
            props.CopyFrom(mat.props);
            _keywords.Clear();
            _keywords.UnionWith(mat._keywords);
            foreach (var kv in mat._tags) _tags[kv.Key] = kv.Value;
            _renderQueue = mat._renderQueue;
        }
    }
}
