// Stand-in for Unity's 2D colliders (UnityEngine): BoxCollider2D keeps its size; there is no
// physics simulation.
namespace UnityEngine
{
    public partial class Collider2D : Behaviour
    {
    }

    public sealed partial class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;
    }
}
