// Stand-in for Unity's MeshRenderer and MeshFilter (UnityEngine): the renderer's bounds are the
// filter's mesh bounds placed at the transform.
namespace UnityEngine
{
    public partial class MeshRenderer : Renderer
    {
        internal override Bounds WorldBounds()
        {
            var filter = GetComponent<MeshFilter>();
            if (filter == null || filter.sharedMesh == null) return base.WorldBounds();
            Bounds b = filter.sharedMesh.bounds;
            Vector3 s = transform.lossyScale;
            return new Bounds(transform.position + Vector3.Scale(b.center, s),
                              Vector3.Scale(b.size, new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z))));
        }
    }

    // Stand-in for Unity's MeshFilter (UnityEngine): holds the mesh; reading `mesh` makes this
    // filter's own copy of a shared mesh, as Unity does.
    public sealed partial class MeshFilter : Component
    {
        Mesh _mesh;
        bool _instanced;

        public Mesh sharedMesh
        {
            get { return _mesh; }
            set { _mesh = value; _instanced = false; }
        }

        public Mesh mesh
        {
            get
            {
                if (!_instanced)
                {
                    _mesh = _mesh != null ? _mesh.Copy() : new Mesh();
                    _instanced = true;
                }
                return _mesh;
            }
            set { _mesh = value; _instanced = value != null; }
        }
    }
}
