using System;
using UnityEngine;

//변경할 색상 구조체
[Serializable]
public class ColorKey
{
    //쉐이더의 프로퍼티를 지정하기 위한 타입변수들
    public enum ColorKeyType
    {
        _EmissionColor,
        _TintColor,
        None
    }
//--------------------------------------------------
    //위에서 정의한 쉐이더 타입 중 하나
    public ColorKeyType colorKeyType;
    //쉐이더의 프로퍼리명
    public string colorkey;
    //프로퍼티에 넣을 수 있는 최대 4개의 매개변수(r, g, b, a)
    //a는 ColorCurve의 시간에 따른 변화 값으로 대체하므로 필요하지 않다.
    public Color Color = new Color(1, 1, 1, 0);
    //알파채널의 시간에 따른 변화 커브
    public AnimationCurve AniAlpha = new AnimationCurve(
                                                        new Keyframe( 0, 0 ),
                                                        new Keyframe( 1, 1 ) );
}


public class ChangeColor : MonoBehaviour
{
    //Shader 변경할 대상이 여러개인 경우 배열로 설정
    public ColorKey[] colorKeys;
    public bool sharedMat;

    private float time;

    private void Update()
    {
        // Time is never reset, so alpha curves outside their keys follow the curve's wrap mode.
        time += Time.deltaTime;

        //colorKeys에 설정된 모든 Color와 Color 프로퍼티를 변경한다.
        foreach (var colorKey in colorKeys)
        {
            //colorKeys 구조체 배열에 설정된 값을 이용해 쉐이더 프로퍼티 변경

            if( !sharedMat )
            {
                //프로퍼티에 들어갈 Color값(알파는 ColorCurve의 AniAlpha 커브 값 대체 적용)
                colorKey.Color.a = colorKey.AniAlpha.Evaluate( time );

                switch( colorKey.colorKeyType )
                {
                    case ColorKey.ColorKeyType._EmissionColor:
                        GetComponent<Renderer>().material.SetColor( "_EmissionColor", colorKey.Color );
                        break;
                    case ColorKey.ColorKeyType._TintColor:
                        GetComponent<Renderer>().material.SetColor( "_TintColor", colorKey.Color );
                        break;
                    case ColorKey.ColorKeyType.None:
                        GetComponent<Renderer>().material.SetColor( colorKey.colorkey, colorKey.Color );
                        break;
                }
            }
            else {
                colorKey.Color.a = colorKey.AniAlpha.Evaluate(time);

                switch (colorKey.colorKeyType)
                {
                    case ColorKey.ColorKeyType._EmissionColor:
                        GetComponent<Renderer>().sharedMaterial.SetColor("_EmissionColor", colorKey.Color);
                        break;
                    case ColorKey.ColorKeyType._TintColor:
                        GetComponent<Renderer>().sharedMaterial.SetColor("_TintColor", colorKey.Color);
                        break;
                    case ColorKey.ColorKeyType.None:
                        GetComponent<Renderer>().sharedMaterial.SetColor(colorKey.colorkey, colorKey.Color);
                        break;
                }
            }
        }
    }
}
