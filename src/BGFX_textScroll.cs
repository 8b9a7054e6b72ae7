/*
 * Scrolls and tiles textures of the attached renderer's material over time, one TexScroll entry
 * per texture property. Start can randomize each entry's starting offsets and set a tint color;
 * Update then recomputes offset and tiling from accumulated time for every entry and writes them
 * to the chosen property. The sharedMat flag chooses between the renderer's own material and its
 * shared material.
 */
using System;
using UnityEngine;

//텍스처 애니메이션에 사용될 구조체
[Serializable]
public class TexScroll
{
    //변경할 텍스처 타입 정의
    public enum TexType
    {
        /// <summary>
        /// None means the property named by texName is used instead of one of the fixed names.
        /// </summary>
        None,
        _MainTex,
        _AlphaTex,
        _MaskTex
    }
//-----------------------------------------------
    //변경할 텍스처 타입
    public TexType texType;
    //변경할 쉐이더 텍스처 변수명
    public string texName;

    //텍스처의 가로 스크롤 속도
    public float USpeed;
    //텍스처의 세로 스크롤 속도
    public float VSpeed;

    //텍스처의 가로 시작값
    public float uOffset;
    //텍스처의 세로 시작값
    public float vOffset;

    //텍스처의 X Tiling
    public float xTiling;
    //텍스처의 Y Tiling
    public float yTiling;

    /// <summary>
    /// When set, Start adds a random 0..1 to the matching starting offset so instances of the same
    /// effect begin at different points.
    /// </summary>
    public bool  randomStartOffsetU;
    public bool  randomStartOffsetV;
    
}

public class BGFX_textScroll : MonoBehaviour
{
    public bool ChangeColor;
    /// <summary>
    /// Written to the _TintColor property once in Start, and only when ChangeColor is true.
    /// </summary>
    public Color Tint = new Color( 0.5f, 0.5f, 0.5f, 0.5f );
    public bool sharedMat;
    public TexScroll[] texScrolls;

    private Vector2 offset;
    private Vector2 tiling;

    private float xtil;
    private float ytil;
    private float uOff;
    private float vOff;
    /// <summary>
    /// Seconds accumulated since Start from Time.deltaTime; offsets are computed from this total
    /// rather than added per frame.
    /// </summary>
    private float time;

    private void Start()
    {
        foreach (var texScroll in texScrolls)
        {
            // The random amount is added to the entry itself, so it stays in texScrolls for this
            // instance.
            if( texScroll.randomStartOffsetU )
                 texScroll.uOffset += UnityEngine.Random.Range( 0f, 1f );

            if( texScroll.randomStartOffsetV )
                texScroll.vOffset += UnityEngine.Random.Range( 0f, 1f );
        }

        time = 0;
        if( ChangeColor ) 
            GetComponent<Renderer>().material.SetColor( "_TintColor", Tint );
    }

    private void Update()
    {
        time += Time.deltaTime;

        //texScroll에 설정된 모든 값을 이용해 텍스처를 변경한다.
        foreach (var texScroll in texScrolls)
        {
            //오프셋값을 설정
            uOff = (texScroll.uOffset + texScroll.USpeed * time) % 1f;
            // The % keeps the offset in (-1, 1); for example uOffset 0.2 and USpeed 0.5 after 3 s
            // gives 1.7 % 1 = 0.7. Negative speeds give negative results, because C# % keeps the
            // sign of the dividend.
            vOff = (texScroll.vOffset + texScroll.VSpeed * time) % 1f;
            offset = new Vector2(uOff, vOff);

            xtil = texScroll.xTiling;
            // Tiling is reread from the entry every frame, so changing xTiling or yTiling at
            // runtime takes effect on the next Update.
            ytil = texScroll.yTiling;
            tiling = new Vector2(xtil, ytil);

            //텍스처 변경(타입에 따라 변경될 텍스처가 다르다)
            if( !sharedMat ) {
                // Reading Renderer.material gives this renderer its own material copy, so these
                // changes affect only this object.
                switch (texScroll.texType)
                {
                    case TexScroll.TexType._MainTex:
                        GetComponent<Renderer>().material.SetTextureOffset("_MainTex", offset);//무늬의 이동
                        GetComponent<Renderer>().material.SetTextureScale("_MainTex", tiling);//무늬의 반복
                        break;
                    case TexScroll.TexType._AlphaTex:
                        GetComponent<Renderer>().material.SetTextureOffset("_AlphaTex", offset);
                        GetComponent<Renderer>().material.SetTextureScale("_AlphaTex", tiling);
                        break;
                    case TexScroll.TexType._MaskTex:
                        GetComponent<Renderer>().material.SetTextureOffset("_MaskTex", offset);
                        GetComponent<Renderer>().material.SetTextureScale("_MaskTex", tiling);
                        break;
                    case TexScroll.TexType.None:
                        GetComponent<Renderer>().material.SetTextureOffset(texScroll.texName, offset);
                        GetComponent<Renderer>().material.SetTextureScale(texScroll.texName, tiling);
                        break;
                }
            }
            else {
                // Edits to sharedMaterial change the material used by every renderer that shares
                // it.
                switch (texScroll.texType)
                {
                    case TexScroll.TexType._MainTex:
                        GetComponent<Renderer>().sharedMaterial.SetTextureOffset("_MainTex", offset);//무늬의 이동
                        GetComponent<Renderer>().sharedMaterial.SetTextureScale("_MainTex", tiling);//무늬의 반복
                        break;
                    case TexScroll.TexType._AlphaTex:
                        GetComponent<Renderer>().sharedMaterial.SetTextureOffset("_AlphaTex", offset);
                        GetComponent<Renderer>().sharedMaterial.SetTextureScale("_AlphaTex", tiling);
                        break;
                    case TexScroll.TexType._MaskTex:
                        GetComponent<Renderer>().sharedMaterial.SetTextureOffset("_MaskTex", offset);
                        GetComponent<Renderer>().sharedMaterial.SetTextureScale("_MaskTex", tiling);
                        break;
                    case TexScroll.TexType.None:
                        GetComponent<Renderer>().sharedMaterial.SetTextureOffset(texScroll.texName, offset);
                        GetComponent<Renderer>().sharedMaterial.SetTextureScale(texScroll.texName, tiling);
                        break;
                }
            }
        }
    }
}
