/*
 * Each Update samples the fadeOff curve at the owning unit's elapsed object time and writes the
 * value to the model's "_Fadeoff" material float; it does nothing when there is no unit or model,
 * or when useFadeOff is off.
 */
using System;
using UnityEngine;

[Serializable]
public class MaterialAnimatorProperty : ObjectProperty
{
    /// <summary>フェードアウトを使用するかどうかのフラグ</summary>
    public bool useFadeOff;

    /// <summary>フェードアウト値の設定用のAnimationCurve</summary>
    public AnimationCurve fadeOff;

    public void Update()
    {
        if (_unitBase == null)
        {
            return;
        }

        //MaterialAnimation用のアニメーション時間
        float et = _unitBase.GetObjectElaspedTime();

        //マテリアルアニメーターからマテリアルを取得
        var model = _unitBase.GetModelProperty();

        if (model != null)
        {
            if (useFadeOff)
            {
                float value = fadeOff.Evaluate(et);
                model.SetMaterialFloatProperty("_Fadeoff", value);
            }
        }
    }
}
