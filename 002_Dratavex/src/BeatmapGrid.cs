/*
 * Draws a set of evenly spaced vertical lines across the unit square as a dynamic line mesh,
 * rebuilt every time LineCount is assigned. The renderer is only created once Shader is set,
 * either in Awake or on the first SetColor call, so a grid added before its Shader is assigned
 * still gets a material later.
 */
using System.Collections.Generic;
using UnityEngine;

public class BeatmapGrid : MonoBehaviour
{
    public MeshFilter MeshFilter;
    public MeshRenderer MeshRenderer;
    public Shader Shader;
    private Mesh _mesh;

    private int _lineCount;
    public int LineCount
    {
        get => _lineCount;
        set
        {
            _lineCount = value;
            BuildLineMesh(_lineCount);
        }
    }

    public void Awake()
    {
        if (Shader != null)
        {
            AddMeshRendererIfNotExists(Shader);
        }

        MeshFilter = this.gameObject.AddComponent<MeshFilter>();

        // The mesh is read back from the filter and marked dynamic because BuildLineMesh replaces
        // its data on every LineCount change.
        _mesh = this.gameObject.GetComponent<MeshFilter>().mesh;
        _mesh.MarkDynamic();
    }

    void AddMeshRendererIfNotExists(Shader shader)
    {
        if (MeshRenderer == null)
        {
            MeshRenderer = this.gameObject.AddComponent<MeshRenderer>();
            
            MeshRenderer.material = new Material(Shader);
        }
    }

    private void BuildLineMesh(int lineCount)
    {
        int numLines = lineCount;
        // Lines span both edges, so spacing is 1/(n-1); for n = 5 the delta is 0.25 and the lines
        // sit at x = 0, 0.25, 0.5, 0.75 and 1.
        float delta = 1f / (numLines - 1);
        var points = new List<Vector3>();
        var indices = new List<int>();
        for (int i = 0; i < numLines; i++)
        {
            points.Add(new Vector3(i*delta, 0f, 0f));
            points.Add(new Vector3(i*delta, 1f, 0f));

            indices.Add(2 * i);
            indices.Add(2 * i + 1);
        }

        // Clearing first drops the old index list, so a shorter vertex array is never checked
        // against indices from a larger previous grid.
        _mesh.Clear();
        _mesh.vertices = points.ToArray();
        _mesh.SetIndices(indices.ToArray(), MeshTopology.Lines, 0);
    }

    public void SetColor(Color color)
    {
        if (Shader != null)
        {
            AddMeshRendererIfNotExists(Shader);
            MeshRenderer.material.color = color;
        }
    }
}
