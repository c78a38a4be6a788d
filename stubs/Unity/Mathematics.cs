// Stand-in for Unity.Mathematics (the Unity package): the vector structs and math functions the
// game's Aurora effect uses, with plain C# arithmetic.
#pragma warning disable CS8981 // the package's own lower-case type names
namespace Unity.Mathematics
{
    public struct float3
    {
        public float x, y, z;

        public float3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

        public static float3 operator +(float3 a, float3 b) { return new float3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static float3 operator *(float3 a, float b) { return new float3(a.x * b, a.y * b, a.z * b); }

        public static implicit operator float3(UnityEngine.Vector3 v) { return new float3(v.x, v.y, v.z); }
        // Explicit here (implicit in the package) so that `float3 += (Vector3)v` is not ambiguous
        // between the two types' + operators.
        public static explicit operator UnityEngine.Vector3(float3 v) { return new UnityEngine.Vector3(v.x, v.y, v.z); }
    }

    // float4 and half2: the game only names them as field types of a vertex layout.
    public struct float4
    {
    }

    public struct half2
    {
    }

    public static class math
    {
        public static float lerp(float x, float y, float s) { return x + s * (y - x); }
        public static int max(int x, int y) { return x > y ? x : y; }
    }
}
