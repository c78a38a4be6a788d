/*
 * At Start, adds a renderer with a Sprites/Default material tinted by color, and a mesh for one
 * unit square from (0,0) to (1,1) shifted by offset.
 */
using UnityEngine;

public class QuadMesh : MonoBehaviour
{
    public Vector3 offset = new Vector3(0,0,0);
    public int n = 10;
    public Color color = Color.white;

    // Start is called before the first frame update
    public void Start()
    {
        var mr = gameObject.AddComponent<MeshRenderer>();

        mr.material = new Material(Shader.Find("Sprites/Default"));
        mr.material.color = color;

        var filter = gameObject.AddComponent<MeshFilter>();

        var mesh = new Mesh();


        var xy = new Vector3[]
        {
                new Vector3(0, 0, 0) + offset,
                new Vector3(1, 0, 0) + offset,
                new Vector3(0, 1, 0) + offset,
                new Vector3(1, 1, 0) + offset,
        };

        mesh.vertices = xy;
        // The two triangles share vertices 2 and 1, the diagonal from (0,1) to (1,0). Both wind
        // the same way, so they face the same side.
        var tri = new int[] {
            0, 2, 1,
            2, 3, 1,
        };
        mesh.triangles = tri;

        filter.mesh = mesh;
    }
}
