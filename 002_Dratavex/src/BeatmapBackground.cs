/*
 * Builds a unit quad from (0,0) to (1,1) as two triangles and adds a fresh renderer in Awake, so
 * callers size it through the transform and assign its material straight after AddComponent.
 */
using UnityEngine;

public class BeatmapBackground : MonoBehaviour
{
    public MeshFilter MeshFilter;
    public MeshRenderer MeshRenderer;

    public void Awake()
    {
        MeshRenderer = this.gameObject.AddComponent<MeshRenderer>();
        MeshFilter = this.gameObject.AddComponent<MeshFilter>();

        Mesh mesh = new Mesh();
        var vertices = new Vector3[]
        {
            new Vector3(0, 0, 0),
            new Vector3(1, 0, 0),
            new Vector3(0, 1, 0),
            new Vector3(1, 1, 0),
        };

        mesh.vertices = vertices;
        
        var tri = new int[] {0, 2, 1, 2, 3, 1};
        mesh.triangles = tri;

        MeshFilter.mesh = mesh;
    }
}
