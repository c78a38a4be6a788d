using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds one quad per particle and lets the shader place them; numParticles goes to the shader as
/// _ParticleCount.
/// </summary>
abstract public class ShaderParticles : AutoMPB {
    [ShaderProperty(CustomShaderProp = "ParticleCount", CustomChangedEvent = "refreshNumParticles")]
    public int numParticles = 10;

    /// <summary>
    /// A new mesh is made on every change; the old one is replaced on the MeshFilter, not reused.
    /// </summary>
    protected void refreshNumParticles() {
        Mesh mesh = new Mesh();
        mesh.Clear();
        Vector3[] verts = new Vector3[numParticles * 4]; // 4 verts per quad
        Vector2[] uvs = new Vector2[numParticles * 4]; // 4 verts per quad
        int[] indices = new int[numParticles * 6];  // 6 indexed vertices per quad (2 tris)
        for (int curIndex = 0; curIndex < numParticles; curIndex++) {
            for (int y = 0; y < 2; y++) {
                for (int x = 0; x < 2; x++) {
                    // Example: particle 2 uses vertices 8 to 11, in order (0,0), (1,0), (0,1),
                    // (1,1).
                    int index = curIndex * 4 + x + (y * 2);
                    // The z value holds the particle index so the shader can tell quads apart.
                    verts[index] = new Vector3(x - .5f, y - .5f, curIndex); // shift over by half a unit so that gl_Position isn't zero (i.e. in the center of the screen)
                    uvs[index] = new Vector2(x, y);
                }
            }

            // Two triangles per quad: 0-2-1 and 1-2-3.
            indices[(curIndex * 6) + 0] = (curIndex * 4) + 0;
            indices[(curIndex * 6) + 1] = (curIndex * 4) + 2;
            indices[(curIndex * 6) + 2] = (curIndex * 4) + 1;
            indices[(curIndex * 6) + 3] = (curIndex * 4) + 1;
            indices[(curIndex * 6) + 4] = (curIndex * 4) + 2;
            indices[(curIndex * 6) + 5] = (curIndex * 4) + 3;
        }
        mesh.vertices = verts;
        mesh.uv = uvs;
        mesh.triangles = indices;

        GetComponent<MeshFilter>().sharedMesh = mesh;

        reassignAllProps(); // num particles affects the use of some other properties
    }

    protected void Start() {
        refreshNumParticles();
    }
}
