// Stand-in for Unity's LineRenderer (UnityEngine): keeps its points. (The point count is set in
// the inspector in Unity; here the list grows to take the points the game sets.)
namespace UnityEngine
{
    public partial class LineRenderer : Renderer
    {
        Vector3[] _positions = new Vector3[0];

        public void SetPosition(int index, Vector3 position)
        {
            if (index >= _positions.Length) System.Array.Resize(ref _positions, index + 1);
            _positions[index] = position;
        }

        public void SetPositions(Vector3[] positions)
        {
            if (positions.Length > _positions.Length) System.Array.Resize(ref _positions, positions.Length);
            for (int i = 0; i < positions.Length; i++) _positions[i] = positions[i];
        }
    }
}
