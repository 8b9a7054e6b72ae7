using UnityEngine;

public class AnimatedTextureUV : MonoBehaviour
{
    //시작되는 텍스쳐 시트의 로우와 세로 시작 인덱스
    public int rowNumber;
    public int colNumber;

    //시트의 가로와 세로 개수
    public int colCount = 4;
    public int rowCount = 4;

    //시트의 실체 사용할 개수
    public int totalCells = 4;

    //텍스쳐 교체할 프레임 레이트
    public int fps = 10;

    Vector2 offset;

    void Update()
    {
        SetSpriteAnimation( colCount, rowCount, rowNumber, colNumber, totalCells, fps );
    }

    //로우와 세로 개수와 셀의 개수 출력, 프레임 레이트를 매개변수로 갖음
    private void SetSpriteAnimation( int colCount, int rowCount, int rowNumber, 
                                     int colNumber, int totalCells, int fps )
    {
        // The frame follows global time and not enable time, so every instance with the same
        // settings stays in step.
        int index = (int)(Time.time * fps);

        index %= totalCells;

        // Example: a 4x4 sheet gives cells of 0.25 by 0.25. Frame 5 is column 1, row 1, so the
        // offset is (0.25, 0.5).
        float sizeX = 1.0f / colCount;
        float sizeY = 1.0f / rowCount;

        Vector2 size = new Vector2( sizeX, sizeY );

        var uIndex = index % colCount;
        var vIndex = index / colCount;

        float sOffset = ( uIndex + colNumber ) * size.x;

        // UV v runs bottom to top, so rows are counted down from the top of the sheet.
        float tOffset = 1.0f - size.y - (vIndex + rowNumber) * size.y;

        Vector2 offset = new Vector2( sOffset, tOffset );

        // Renderer.material makes a per-object material copy on first use.
        GetComponent<Renderer>().material.SetTextureOffset( "_MainTex", offset );//무늬의 이동
        GetComponent<Renderer>().material.SetTextureScale( "_MainTex", size );//무늬의 반복
    }
}
