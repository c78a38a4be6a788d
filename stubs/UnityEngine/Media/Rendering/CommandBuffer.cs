// Stand-in for Unity's CommandBuffer and its argument types (UnityEngine.Rendering): a named list
// of recorded commands. Nothing is drawn; the recorded calls are kept as plain text.
using System.Collections.Generic;

namespace UnityEngine.Rendering
{
    public enum CameraEvent { AfterEverything = 20 }

    public enum BuiltinRenderTextureType { CameraTarget = 2 }

    public enum TextureDimension { Tex2D = 2 }

    // A render target: a temporary texture's property id, a built-in target or a RenderTexture.
    public struct RenderTargetIdentifier
    {
        readonly int _nameID;
        readonly BuiltinRenderTextureType _builtin;
        readonly Texture _texture;

        /// <summary>
        /// These constructors are private, unlike Unity's public ones, so a target is made here
        /// only by the implicit conversions below.
        /// </summary>
        RenderTargetIdentifier(int nameID) { _nameID = nameID; _builtin = 0; _texture = null; }
        RenderTargetIdentifier(BuiltinRenderTextureType type) { _nameID = 0; _builtin = type; _texture = null; }
        RenderTargetIdentifier(Texture tex) { _nameID = 0; _builtin = 0; _texture = tex; }

        public static implicit operator RenderTargetIdentifier(int nameID) { return new RenderTargetIdentifier(nameID); }
        public static implicit operator RenderTargetIdentifier(BuiltinRenderTextureType type) { return new RenderTargetIdentifier(type); }
        public static implicit operator RenderTargetIdentifier(Texture tex) { return new RenderTargetIdentifier(tex); }

        public override string ToString()
        {
            return _texture != null ? "Texture " + _texture.name : _builtin != 0 ? _builtin.ToString() : "Temp " + _nameID;
        }
    }

    public partial class CommandBuffer
    {
        readonly List<string> _commands = new List<string>();

        public string name { get; set; } = "";

        void Add(string command) { _commands.Add(command); }

        /// <summary>
        /// Only the two targets are recorded; the material Unity's Blit draws with is dropped from
        /// the text.
        /// </summary>
        public void Blit(RenderTargetIdentifier source, RenderTargetIdentifier dest, Material mat) { Add("Blit " + source + " -> " + dest); }
        /// <summary>
        /// Neither clear flag is recorded, only the color, though Unity's command clears depth and
        /// color by those flags.
        /// </summary>
        public void ClearRenderTarget(bool clearDepth, bool clearColor, Color backgroundColor) { Add("ClearRenderTarget " + backgroundColor); }
        public void DrawRenderer(Renderer renderer, Material material, int submeshIndex) { Add("DrawRenderer " + (renderer != null ? renderer.name : "null")); }
        public void EnableShaderKeyword(string keyword) { Add("EnableShaderKeyword " + keyword); }
        public void DisableShaderKeyword(string keyword) { Add("DisableShaderKeyword " + keyword); }
        public void GenerateMips(RenderTargetIdentifier rt) { Add("GenerateMips " + rt); }
        public void GetTemporaryRT(int nameID, RenderTextureDescriptor desc, FilterMode filter) { Add("GetTemporaryRT " + nameID + " " + desc.width + "x" + desc.height); }
        public void ReleaseTemporaryRT(int nameID) { Add("ReleaseTemporaryRT " + nameID); }
        /// <summary>
        /// This and the other SetGlobal calls record only the property name, not its value, which
        /// Unity would set globally when the buffer runs.
        /// </summary>
        public void SetGlobalColor(string name, Color value) { Add("SetGlobalColor " + name); }
        public void SetGlobalFloat(string name, float value) { Add("SetGlobalFloat " + name); }
        public void SetGlobalInt(string name, int value) { Add("SetGlobalInt " + name); }
        public void SetGlobalTexture(string name, RenderTargetIdentifier value) { Add("SetGlobalTexture " + name); }
        public void SetGlobalVector(string name, Vector4 value) { Add("SetGlobalVector " + name); }
        public void SetProjectionMatrix(Matrix4x4 proj) { Add("SetProjectionMatrix"); }
        public void SetViewMatrix(Matrix4x4 view) { Add("SetViewMatrix"); }
        public void SetRenderTarget(RenderTargetIdentifier rt) { Add("SetRenderTarget " + rt); }
    }
}
