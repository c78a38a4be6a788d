/*
 * At Start, adds a renderer with a Sprites/Default material and a line mesh of n vertical
 * unit-height segments. The segments are evenly spaced from x 0 to 1 and shifted by offset.
 */
using System.Collections.Generic;
using UnityEngine;


public class LinesMesh : MonoBehaviour
{
    public Vector3 offset = new Vector3(0, 0, 0);
    public MeshRenderer meshRenderer;
    public int n = 10;

    // Start is called before the first frame update
    void Start()
    {
        meshRenderer = gameObject.AddComponent<MeshRenderer>();
        meshRenderer.material = new Material(Shader.Find("Sprites/Default"));

        var filter = gameObject.AddComponent<MeshFilter>();

        var mesh = new Mesh();


        // The spacing puts the first line at x 0 and the last at x 1, for example 1/9 when n is
        // 10. n must be at least 2 for the spacing to be finite.
        float segment = 1f / (n - 1);

        var verts = new List<Vector3>();
        var indices = new List<int>();
        for (int i = 0; i < n; i++)
        {
            verts.Add(new Vector3(i * segment, 0, 0) + offset);
            verts.Add(new Vector3(i * segment, 1, 0) + offset);

            // Each index pair joins the bottom and top vertex of one line under the Lines
            // topology.
            indices.Add(i * 2);
            indices.Add(i * 2 + 1);
        }
        mesh.vertices = verts.ToArray();
        mesh.SetIndices(indices.ToArray(), MeshTopology.Lines, 0);

        filter.mesh = mesh;
    }
}
