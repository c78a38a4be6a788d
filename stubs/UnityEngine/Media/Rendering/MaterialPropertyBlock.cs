// Stand-in for Unity's MaterialPropertyBlock (UnityEngine): per-renderer property values, kept.
namespace UnityEngine
{
    public sealed partial class MaterialPropertyBlock
    {
        internal readonly ShaderProperties props = new ShaderProperties();

        public void SetFloat(string name, float value) { props.Set(Shader.PropertyToID(name), value); }
        public void SetInt(string name, int value) { props.Set(Shader.PropertyToID(name), (float)value); }
        public void SetColor(string name, Color value) { props.Set(Shader.PropertyToID(name), value); }
        public void SetVector(string name, Vector4 value) { props.Set(Shader.PropertyToID(name), value); }
        public void SetFloatArray(string name, float[] values) { props.Set(Shader.PropertyToID(name), (float[])values.Clone()); }
        public void SetVectorArray(string name, Vector4[] values) { props.Set(Shader.PropertyToID(name), (Vector4[])values.Clone()); }
    }
}
