/*
 * Shows a single vertical line from (0,0) to (0,1) in local space, stretched by its transform to
 * the needed height. When added with AddComponent, Awake runs before Shader is set, so the
 * renderer and material are only created by the first SetColor call.
 */
using UnityEngine;

public class SingleLine : MonoBehaviour
{
    public MeshRenderer MeshRenderer;
    public Shader Shader;

    public void Awake()
    {
        if (Shader != null)
        {
            AddMeshRendererIfNotExists(Shader);
        }

        // The mesh is built whether or not a renderer exists yet.
        var line = this.gameObject.AddComponent<MeshFilter>();

        var mesh = new Mesh();
        var vertices = new Vector3[]
        {
            new Vector3(0, 0, 0), new Vector3(0, 1, 0),
        };
        mesh.vertices = vertices;
        mesh.SetIndices(new int[] {0, 1}, MeshTopology.Lines, 0);
        line.mesh = mesh;
    }

    void AddMeshRendererIfNotExists(Shader shader)
    {
        if (MeshRenderer == null)
        {
            MeshRenderer = this.gameObject.AddComponent<MeshRenderer>();
            MeshRenderer.material = new Material(Shader);
        }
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
