// Stand-in for Unity's Mesh (UnityEngine) and the vertex layout types of UnityEngine.Rendering:
// keeps vertices, uvs, indices and their topology; bounds are recalculated from the vertices.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum MeshTopology { Triangles = 0, Lines = 3 }

    public sealed partial class Mesh : Object
    {
        Vector3[] _vertices = new Vector3[0];
        Vector2[] _uv = new Vector2[0];
        int[] _indices = new int[0];
        MeshTopology _topology = MeshTopology.Triangles;
        Bounds _bounds;
        int _vertexBufferCount;
        int _indexBufferCount;
        Rendering.VertexAttributeDescriptor[] _layout;
        Rendering.IndexFormat _indexFormat;

        public Vector3[] vertices
        {
            get { return (Vector3[])_vertices.Clone(); }
            set { _vertices = value == null ? new Vector3[0] : (Vector3[])value.Clone(); RecalculateBounds(); }
        }

        public Vector2[] uv
        {
            get { return (Vector2[])_uv.Clone(); }
            set { _uv = value == null ? new Vector2[0] : (Vector2[])value.Clone(); }
        }

        public int[] triangles
        {
            get { return _topology == MeshTopology.Triangles ? (int[])_indices.Clone() : new int[0]; }
            set { _indices = value == null ? new int[0] : (int[])value.Clone(); _topology = MeshTopology.Triangles; }
        }

        public Bounds bounds { get { return _bounds; } }

        /// <summary>
        /// submesh is ignored: the mesh holds a single index list and topology, whereas Unity keeps
        /// them per submesh.
        /// </summary>
        public void SetIndices(int[] indices, MeshTopology topology, int submesh)
        {
            _indices = indices == null ? new int[0] : (int[])indices.Clone();
            _topology = topology;
        }

        public void Clear()
        {
            _vertices = new Vector3[0];
            _uv = new Vector2[0];
            _indices = new int[0];
            _bounds = default(Bounds);
        }

        public void MarkDynamic() { }

        public void RecalculateBounds()
        {
            if (_vertices.Length == 0) { _bounds = default(Bounds); return; }
            Vector3 min = _vertices[0], max = _vertices[0];
            foreach (var v in _vertices) { min = Vector3.Min(min, v); max = Vector3.Max(max, v); }
            _bounds = new Bounds((min + max) * 0.5f, max - min);
        }

        /// <summary>
        /// The count and layout are only kept: vertices is not resized, whereas Unity sizes the
        /// vertex buffer to vertexCount.
        /// </summary>
        public void SetVertexBufferParams(int vertexCount, params Rendering.VertexAttributeDescriptor[] attributes)
        {
            _vertexBufferCount = vertexCount;
            _layout = attributes;
        }

        /// <summary>
        /// The count and format are only kept and the index list is not resized, whereas Unity
        /// sizes the index buffer.
        /// </summary>
        public void SetIndexBufferParams(int indexCount, Rendering.IndexFormat format)
        {
            _indexBufferCount = indexCount;
            _indexFormat = format;
        }

        internal Mesh Copy()
        {
            var m = new Mesh();
            m.name = name + " Instance";
            m._vertices = _vertices; m._uv = _uv; m._indices = _indices; m._topology = _topology;
            m._bounds = _bounds; m._vertexBufferCount = _vertexBufferCount; m._indexBufferCount = _indexBufferCount;
            m._layout = _layout; m._indexFormat = _indexFormat;
            return m;
        }
    }
}

namespace UnityEngine.Rendering
{
    public enum IndexFormat { UInt32 = 1 }
    public enum VertexAttribute { Position = 0, Color = 3, TexCoord0 = 4 }
    public enum VertexAttributeFormat { Float32 = 0, Float16 = 1 }

    public struct VertexAttributeDescriptor
    {
        readonly VertexAttribute attribute;
        readonly VertexAttributeFormat format;
        readonly int dimension;
        readonly int stream;

        public VertexAttributeDescriptor(VertexAttribute attribute = VertexAttribute.Position, VertexAttributeFormat format = VertexAttributeFormat.Float32, int dimension = 3, int stream = 0)
        {
            this.attribute = attribute;
            this.format = format;
            this.dimension = dimension;
            this.stream = stream;
        }
    }
}
