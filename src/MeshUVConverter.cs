/*
 * Remaps the mesh's UVs once in Awake so it shows one cell of a texture sheet split into Tiling.x
 * by Tiling.y cells, chosen by index counted left to right from the top row.
 */
using UnityEngine;

public class MeshUVConverter : MonoBehaviour
{
    public Vector2 Tiling;
    public int index; // 0.0F~Tiling.x*Tiling.y-1
    private Vector2 TilingNum;

    Mesh mesh;

    void Awake()
    {
        index = index % (int)(Tiling.x * Tiling.y);

        float sizeX = 1.0f / Tiling.x;
        float sizeY = 1.0f / Tiling.y;

        Vector2 size = new Vector2( sizeX, sizeY );

        int uIndex = (int)( index % Tiling.x );
        int vIndex = (int)( index / Tiling.x );

        float sOffset = uIndex * size.x;

        // For example, Tiling (4, 2) and index 5 give uIndex 1 and vIndex 1, so the offset is
        // (0.25, 0), a cell in the bottom row.
        float tOffset = 1.0f - size.y - ( vIndex * size.y );

        Vector2 offset = new Vector2( sOffset, tOffset );
        
        mesh = GetComponent<MeshFilter>().mesh;

        Vector2[] newUV = new Vector2[mesh.uv.Length];
        for ( int i = 0 ; i < mesh.uv.Length ; ++i )
        {
            newUV[i] = new Vector2( mesh.uv[i].x * size.x + offset.x, mesh.uv[i].y * size.y + offset.y ); // index 번째에 적용될 UV 값 계산
        }
        mesh.uv = newUV;
    }
}
