// Stand-in for Unity's Graphics (UnityEngine): draw calls that draw nothing here.
namespace UnityEngine
{
    public static class Graphics
    {
        public static void DrawMeshNow(Mesh mesh, Matrix4x4 matrix) { }
        public static void ExecuteCommandBuffer(Rendering.CommandBuffer buffer) { }
    }
}
