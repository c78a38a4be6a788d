// Stand-in for Unity's Renderer (UnityEngine): keeps enabled, sorting, materials and the property
// block. Reading `material` makes this renderer's own copy of the shared material, as Unity does.
namespace UnityEngine
{
    public partial class Renderer : Component
    {
        Material[] _materials = new Material[0];
        bool _instanced;
        MaterialPropertyBlock _block;

        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }
        public Transform probeAnchor { get; set; }

        public Material sharedMaterial
        {
            get { return _materials.Length > 0 ? _materials[0] : null; }
            set
            {
                if (_materials.Length == 0) _materials = new Material[1];
                _materials[0] = value;
                _instanced = false;
            }
        }

        public Material[] sharedMaterials
        {
            get { return (Material[])_materials.Clone(); }
            set { _materials = value == null ? new Material[0] : (Material[])value.Clone(); _instanced = false; }
        }

        public Material material
        {
            get
            {
                if (!_instanced)
                {
                    if (_materials.Length == 0) _materials = new Material[1];
                    var shared = _materials[0];
                    _materials[0] = shared != null ? new Material(shared) : new Material(Shader.Find(DefaultShaderName));
                    _materials[0].name = (shared != null ? shared.name : "Default-Material") + " (Instance)";
                    _instanced = true;
                }
                return _materials[0];
            }
            set { sharedMaterial = value; }
        }

        internal virtual string DefaultShaderName { get { return "Standard"; } }

        public Bounds bounds { get { return WorldBounds(); } }

        internal virtual Bounds WorldBounds()
        {
            // Gives a zero-size box at the position in this stub, whereas Unity's bounds enclose
            // what the renderer draws.
            return new Bounds(transform.position, Vector3.zero);
        }

        public void SetPropertyBlock(MaterialPropertyBlock properties)
        {
            // Only keeps the block in this stub, whereas Unity applies its values when the
            // renderer draws.
            _block = properties;
        }
    }
}
