/*
 * Deforms a mesh each frame by adding a sine wave and Perlin noise to every vertex of its saved
 * base shape. For each axis, the phase is time times speed plus the other two coordinates times
 * size, so the wave runs across the mesh. The wave and noise vectors set the amplitudes.
 */
using UnityEngine;

public class WaveVertex : MonoBehaviour
{
    public Vector3 wave;
    public Vector3 noise;
    public Vector3 waveSize = Vector3.one;
    public Vector3 waveSpeed = Vector3.one;
    public Vector3 noiseSize = Vector3.one;
    public Vector3 noiseSpeed = Vector3.one;

    public AnimationCurve animationCurve;
    private Vector3[] baseHeight;
    private Vector3[] vertices;

    private Vector3 vertex;
    private Mesh _mesh;

    void Awake()
    {
        _mesh = GetComponent<MeshFilter>().mesh;

        // The base shape is captured once, and every frame rebuilds from it, so offsets never
        // accumulate.
        if (baseHeight == null)
            baseHeight = _mesh.vertices;

        vertices = new Vector3[_mesh.vertices.Length];
    }

    void Update()
    {
        for (int i = 0; i < vertices.Length; i++)
        {
            vertex = baseHeight[i];

            vertex.x += Mathf.Sin(Time.time * waveSpeed.x + (baseHeight[i].y + baseHeight[i].z) * waveSize.x) * wave.x;
            vertex.y += Mathf.Sin(Time.time * waveSpeed.y + (baseHeight[i].z + baseHeight[i].x) * waveSize.y) * wave.y;
            vertex.z += Mathf.Sin(Time.time * waveSpeed.z + (baseHeight[i].x + baseHeight[i].y) * waveSize.z) * wave.z;

            // PerlinNoise returns values roughly between 0 and 1, so the noise pushes vertices
            // mostly in the positive direction. For example, noise.x 0.2 adds up to about 0.2.
            vertex.x += Mathf.PerlinNoise(Time.time * noiseSpeed.x + baseHeight[i].y * noiseSize.x , Time.time * noiseSpeed.x + baseHeight[i].z * noiseSize.x) * noise.x;
            vertex.y += Mathf.PerlinNoise(Time.time * noiseSpeed.y + baseHeight[i].z * noiseSize.y, Time.time * noiseSpeed.y + baseHeight[i].x * noiseSize.y) * noise.y;
            vertex.z += Mathf.PerlinNoise(Time.time * noiseSpeed.z + baseHeight[i].x * noiseSize.z, Time.time * noiseSpeed.z + baseHeight[i].y * noiseSize.z) * noise.z;

            vertices[i] = vertex;
        }

        _mesh.vertices = vertices;
        _mesh.RecalculateBounds();
    }
}
