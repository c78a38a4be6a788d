// Stand-in for Unity's SpriteMask (UnityEngine): a renderer that masks sprites; kept as a type.
namespace UnityEngine
{
    public sealed partial class SpriteMask : Renderer
    {
    }
}
