/*
 * Animates a mesh each frame by offsetting every vertex from its first-captured shape with three
 * cosine terms. The terms are weighted by the vertex colour's red, green and blue channels, so
 * colour acts as a per-vertex strength mask. Adding vertex x minus y to the phase makes the motion
 * travel across the mesh. VertexAniType picks the displaced axes: x only, y only, or both y and z.
 */
using UnityEngine;

public enum VertexAniType
{
    X,
    B,
    NORMAL
}

public class MeshVertexAni : MonoBehaviour {
    public VertexAniType vertexAniType;
    public float AniScale;
    public float AniWave;
    public float AniSpeed;

    public MeshFilter meshFilter;

    Vector3 [] baseVertex;
    Color [] baseColor;

    private Mesh _mesh;

    private Vector3 [] vertices;
    
    private void Awake()
    {
        // Without a mesh filter, _mesh stays null and Update does nothing.
        if(meshFilter != null)
        {
            _mesh = meshFilter.mesh;
        }
    }

    private void Update()
    {
        if (_mesh == null)
        {
            return;
        }

        // The base vertices and colours are captured once, and each frame starts from them, so
        // offsets never accumulate.
        if(baseVertex == null)
        {
            baseVertex = _mesh.vertices;
            baseColor = _mesh.colors;
            vertices = new Vector3[_mesh.vertices.Length];
        }
       

        for (int i = 0; i < vertices.Length; i++)
        {
            var vertex = baseVertex[i];
            var color = baseColor[i];

            float aniTime = Time.time * AniSpeed + vertex.x  - vertex.y;

            if(vertexAniType == VertexAniType.X)
            {
                    // Each channel's phase step is a multiple of AniWave. For example, AniWave 0.5
                    // shifts the red, green and blue terms by 0.5, 1 and 1.5 radians, and a
                    // channel value of 0 adds nothing.
                    vertex.x += Mathf.Cos(aniTime + AniWave * 1) * AniScale * color.r;
                    vertex.x += Mathf.Cos(aniTime + AniWave * 2) * AniScale * color.g;
                    vertex.x += Mathf.Cos(aniTime + AniWave * 3) * AniScale * color.b;
            }

            if (vertexAniType == VertexAniType.B)
            {
                vertex.y += Mathf.Cos(aniTime + AniWave * 1) * AniScale * color.r;
                vertex.y += Mathf.Cos(aniTime + AniWave * 2) * AniScale * color.g;
                vertex.y += Mathf.Cos(aniTime + AniWave * 3) * AniScale * color.b;
            }

            if (vertexAniType == VertexAniType.NORMAL)
            {
                vertex.y += Mathf.Cos(aniTime + AniWave * 1) * AniScale * color.r;
                vertex.y += Mathf.Cos(aniTime + AniWave * 2) * AniScale * color.g;
                vertex.y += Mathf.Cos(aniTime + AniWave * 3) * AniScale * color.b;

                vertex.z += Mathf.Cos(aniTime + AniWave * 1) * AniScale * color.r;
                vertex.z += Mathf.Cos(aniTime + AniWave * 2) * AniScale * color.g;
                vertex.z += Mathf.Cos(aniTime + AniWave * 3) * AniScale * color.b;
            }

            vertices [i] = vertex;
        }

        _mesh.vertices = vertices;
    }
}
