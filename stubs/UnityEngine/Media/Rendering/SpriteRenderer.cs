// Stand-in for Unity's SpriteRenderer (UnityEngine): keeps its sprite and colour; its bounds are
// the sprite's bounds placed at the transform.
namespace UnityEngine
{
    public partial class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;

        internal override string DefaultShaderName { get { return "Sprites/Default"; } }

        internal override Bounds WorldBounds()
        {
            if (sprite == null) return base.WorldBounds();
            Bounds b = sprite.bounds;
            Vector3 s = transform.lossyScale;
            return new Bounds(transform.position + Vector3.Scale(b.center, s),
                              Vector3.Scale(b.size, new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z))));
        }
    }
}
