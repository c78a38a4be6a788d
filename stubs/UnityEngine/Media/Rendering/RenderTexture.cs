// Stand-in for Unity's RenderTexture and RenderTextureDescriptor (UnityEngine): a texture that
// keeps its description; RenderTexture.active is kept.
namespace UnityEngine
{
    public enum RenderTextureFormat { Default = 7 }

    public struct RenderTextureDescriptor
    {
        public int width { get; set; }
        public int height { get; set; }
        public int depthBufferBits { get; set; }
        public int msaaSamples { get; set; }
        public int volumeDepth { get; set; }
        public bool autoGenerateMips { get; set; }
        public bool useMipMap { get; set; }
        public RenderTextureFormat colorFormat { get; set; }
        public Rendering.TextureDimension dimension { get; set; }
    }

    public partial class RenderTexture : Texture
    {
        RenderTextureDescriptor _descriptor;

        public static RenderTexture active { get; set; }

        public RenderTexture(RenderTextureDescriptor desc)
        {
            _descriptor = desc;
        }

        public override int width { get { return _descriptor.width; } set { _descriptor.width = value; } }
        public override int height { get { return _descriptor.height; } set { _descriptor.height = value; } }

        /// <summary>
        /// Empty in this stub, whereas Unity's Release frees the texture's hardware resources.
        /// </summary>
        public void Release() { }
    }
}
