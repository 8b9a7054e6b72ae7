/*
 * Holds parameter sets for effects, shakes, model-part visibility, sound, shader effects and 2D
 * physics parts. Each set is read from and written to the attributes of one XML element. ParamData
 * is the base, with empty Load and Save, and each subclass overrides both with its own fixed
 * attribute names. Attributes that Load reads without a null check are required; the guarded ones
 * are optional and keep the field's current value when absent. Save writes every attribute,
 * including the optional ones, so a saved element always carries all of them.
 */
using UnityEngine;
using System;
using System.Xml;
using System.Globalization;


[System.Serializable]
public class ParamData
{

 

    //--------------------------------------------------------------------------------------------------

    public ParamData()
    {

    }
    
    /// <summary>
    /// データを読み取る.
    /// </summary>
    /// <param name="paramNode"></param>
    /// <param name="version"></param>
    public virtual void Load(XmlNode paramNode, int version)
    {
    
    }

    /// <summary>
    /// データを書き出す.
    /// </summary>
    /// <param name="xmlDoc"></param>
    /// <param name="element"></param>
    public virtual void Save(XmlDocument xmlDoc, XmlElement element)
    {

    }

}

//========================================================================================
// エフェクトのパラメータのデータ.
//========================================================================================
[System.Serializable]
public class FxParamData : ParamData
{

    // エフェクトをつける元のノード名.
    public string refNode = "Owner";

    /// <summary>
    /// Read from the required Duration attribute; it is 0 until loaded.
    /// </summary>
    public float duration = 0;

    /// <summary>
    /// Read from the required IsAttach attribute.
    /// </summary>
    public bool isAttach = false;

    /// <summary>
    /// Read from the required PosX, PosY and PosZ attributes.
    /// </summary>
    public Vector3 pos = new Vector3();

    /// <summary>
    /// Read from the required RotX, RotY and RotZ attributes.
    /// </summary>
    public Vector3 rot = new Vector3();

    /// <summary>
    /// Starts at (1,1,1). Each of SizeX, SizeY and SizeZ is optional and only overrides its own
    /// axis.
    /// </summary>
    public Vector3 size = new Vector3(1, 1, 1);

    /// <summary>
    /// Read from the required IsFixedRot attribute.
    /// </summary>
    public bool isFixedRot = false;

    /// <summary>
    /// Read from the optional IsFollowScale attribute; it stays false when the attribute is absent.
    /// </summary>
    public bool isFollowScale = false;

    /// <summary>
    /// Read from the optional IsRemoveLoopFx attribute; it stays false when the attribute is
    /// absent.
    /// </summary>
    public bool isRemoveLoopFx = false;

    /// <summary>
    /// Read from the optional IsExtraTrans attribute; it stays false when the attribute is absent.
    /// </summary>
    public bool isExtraTrans = false;

    /// <summary>
    /// Read from the optional ShapeRendererName attribute. It starts as an empty string, so Save
    /// can call ToString on it even when the attribute was never loaded.
    /// </summary>
    public string shapeRendererName = string.Empty;


    public FxParamData()
    {

    }

    /// <summary>
    /// 内容をロードする
    /// </summary>
    /// <param name="paramNode"></param>
    public override void Load(XmlNode paramNode, int version)
    {
        // If a required attribute is missing, the attribute indexer returns null and the .Value
        // access throws. The load then stops partway, with the earlier fields already overwritten.
        duration = float.Parse(paramNode.Attributes["Duration"].Value, CultureInfo.InvariantCulture);

        refNode = paramNode.Attributes["RefNode"].Value;
        // bool.Parse accepts only true or false, ignoring letter case and surrounding whitespace,
        // and throws FormatException for anything else.
        isAttach = bool.Parse(paramNode.Attributes["IsAttach"].Value);

        // float.Parse here and ToString in Save both use the invariant culture, so a file reads
        // back the same under any decimal separator.
        pos.x = float.Parse(paramNode.Attributes["PosX"].Value, CultureInfo.InvariantCulture);
        pos.y = float.Parse(paramNode.Attributes["PosY"].Value, CultureInfo.InvariantCulture);
        pos.z = float.Parse(paramNode.Attributes["PosZ"].Value, CultureInfo.InvariantCulture);

        rot.x = float.Parse(paramNode.Attributes["RotX"].Value, CultureInfo.InvariantCulture);
        rot.y = float.Parse(paramNode.Attributes["RotY"].Value, CultureInfo.InvariantCulture);
        rot.z = float.Parse(paramNode.Attributes["RotZ"].Value, CultureInfo.InvariantCulture);

        // An element without size attributes leaves the size this object already had, which is
        // (1,1,1) on a fresh instance.
        if (paramNode.Attributes["SizeX"] != null) size.x = float.Parse(paramNode.Attributes["SizeX"].Value, CultureInfo.InvariantCulture);
        if (paramNode.Attributes["SizeY"] != null) size.y = float.Parse(paramNode.Attributes["SizeY"].Value, CultureInfo.InvariantCulture);
        if (paramNode.Attributes["SizeZ"] != null) size.z = float.Parse(paramNode.Attributes["SizeZ"].Value, CultureInfo.InvariantCulture);

        isFixedRot = bool.Parse(paramNode.Attributes["IsFixedRot"].Value);
        if (paramNode.Attributes["IsFollowScale"] != null) isFollowScale = bool.Parse(paramNode.Attributes["IsFollowScale"].Value);
        if (paramNode.Attributes["IsRemoveLoopFx"] != null) isRemoveLoopFx = bool.Parse(paramNode.Attributes["IsRemoveLoopFx"].Value);
        if (paramNode.Attributes["IsExtraTrans"] != null) isExtraTrans = bool.Parse(paramNode.Attributes["IsExtraTrans"].Value);

        if (paramNode.Attributes["ShapeRendererName"] != null) shapeRendererName = paramNode.Attributes["ShapeRendererName"].Value;
    }

    /// <summary>
    /// ノードから必要な内容を書き出す.
    /// </summary>
    /// <param name="xmlDoc"></param>
    /// <param name="element"></param>
    public override void Save(XmlDocument xmlDoc, XmlElement element)
    {

        // Every field is written here, so the optional attributes that Load checks for are always
        // present in saved output.
        element.SetAttribute("Duration", duration.ToString(CultureInfo.InvariantCulture));

        element.SetAttribute("RefNode", refNode);
        // bool.ToString writes True or False, which bool.Parse in Load reads back.
        element.SetAttribute("IsAttach", isAttach.ToString());

        element.SetAttribute("PosX", pos.x.ToString(CultureInfo.InvariantCulture));
        element.SetAttribute("PosY", pos.y.ToString(CultureInfo.InvariantCulture));
        element.SetAttribute("PosZ", pos.z.ToString(CultureInfo.InvariantCulture));

        element.SetAttribute("RotX", rot.x.ToString(CultureInfo.InvariantCulture));
        element.SetAttribute("RotY", rot.y.ToString(CultureInfo.InvariantCulture));
        element.SetAttribute("RotZ", rot.z.ToString(CultureInfo.InvariantCulture));

        element.SetAttribute("SizeX", size.x.ToString(CultureInfo.InvariantCulture));
        element.SetAttribute("SizeY", size.y.ToString(CultureInfo.InvariantCulture));
        element.SetAttribute("SizeZ", size.z.ToString(CultureInfo.InvariantCulture));

        element.SetAttribute("IsFixedRot", isFixedRot.ToString());
        element.SetAttribute("IsFollowScale", isFollowScale.ToString());
        element.SetAttribute("IsRemoveLoopFx", isRemoveLoopFx.ToString());
        element.SetAttribute("IsExtraTrans", isExtraTrans.ToString());

        element.SetAttribute("ShapeRendererName", shapeRendererName.ToString());
    }

}

//========================================================================================
// 揺れのパラメータのデータ.
//========================================================================================
[System.Serializable]
public class ShakeParamData : ParamData
{

    /// <summary>
    /// Read from the required Duration attribute, parsed with the invariant culture.
    /// </summary>
    public float duration = 0;

    /// <summary>
    /// Read from the required ShakeCurveIdx attribute as an integer.
    /// </summary>
    public int shakeCurveIdx = 0;

    /// <summary>
    /// Read from the required MoveIntensityX, MoveIntensityY and MoveIntensityZ attributes.
    /// </summary>
    public Vector3 moveIntensity = new Vector3();



    public ShakeParamData()
    {

    }

    /// <summary>
    /// データを読み取る.
    /// </summary>
    /// <param name="paramNode"></param>
    public override void Load(XmlNode paramNode, int version)
    {
        // All five attributes are required, and a missing one throws at its .Value access.
        duration = float.Parse(paramNode.Attributes["Duration"].Value, CultureInfo.InvariantCulture);
        shakeCurveIdx = int.Parse(paramNode.Attributes["ShakeCurveIdx"].Value);

        moveIntensity.x = float.Parse(paramNode.Attributes["MoveIntensityX"].Value, CultureInfo.InvariantCulture);
        moveIntensity.y = float.Parse(paramNode.Attributes["MoveIntensityY"].Value, CultureInfo.InvariantCulture);
        moveIntensity.z = float.Parse(paramNode.Attributes["MoveIntensityZ"].Value, CultureInfo.InvariantCulture);

    }


    /// <summary>
    /// データを書き出す.
    /// </summary>
    /// <param name="xmlDoc"></param>
    /// <param name="element"></param>
    public override void Save(XmlDocument xmlDoc, XmlElement element)
    {
        // Writes back every attribute that Load reads, under the same names.
        element.SetAttribute("Duration", duration.ToString(CultureInfo.InvariantCulture));
        element.SetAttribute("ShakeCurveIdx", shakeCurveIdx.ToString());


        element.SetAttribute("MoveIntensityX", moveIntensity.x.ToString(CultureInfo.InvariantCulture));
        element.SetAttribute("MoveIntensityY", moveIntensity.y.ToString(CultureInfo.InvariantCulture));
        element.SetAttribute("MoveIntensityZ", moveIntensity.z.ToString(CultureInfo.InvariantCulture));
    }

}


//========================================================================================
// モデルパーツのパラメータのデータ.
//========================================================================================
[System.Serializable]
public class ModelPartsParamData : ParamData
{


    /// <summary>
    /// Read from the required ModelPartsName attribute; it has no default value.
    /// </summary>
    public string modelPartsName;

    /// <summary>
    /// Read from the required Visible attribute.
    /// </summary>
    public bool visible = false;

    public ModelPartsParamData()
    {

    }

    /// <summary>
    /// データを読み取る.
    /// </summary>
    /// <param name="paramNode"></param>
    public override void Load(XmlNode paramNode, int version)
    {
        // Both attributes are required, and a missing one throws at its .Value access.
        modelPartsName = paramNode.Attributes["ModelPartsName"].Value;

        visible = bool.Parse(paramNode.Attributes["Visible"].Value);

    }


    /// <summary>
    /// データを書き出す.
    /// </summary>
    /// <param name="xmlDoc"></param>
    /// <param name="element"></param>
    public override void Save(XmlDocument xmlDoc, XmlElement element)
    {

        // Needs modelPartsName to be set before Save, because ToString on a null string reference
        // throws.
        element.SetAttribute("ModelPartsName", modelPartsName.ToString());

        element.SetAttribute("Visible", visible.ToString());


    }

}

//========================================================================================
// サウンドパラメータのデータ.
//========================================================================================
[System.Serializable]
public class SoundParamData : ParamData
{

    /// <summary>
    /// Read from the optional IsBgm attribute; it stays false when the attribute is absent.
    /// </summary>
    public bool isBgm = false;

    /// <summary>
    /// Read from the required Volume attribute; it is 1 until loaded.
    /// </summary>
    public float volume = 1.0f;

    /// <summary>
    /// Read from the optional Loop attribute; it stays false when the attribute is absent.
    /// </summary>
    public bool loop = false;


    public SoundParamData()
    {

    }
    /// <summary>
    /// データを読み取る.
    /// </summary>
    /// <param name="paramNode"></param>
    public override void Load(XmlNode paramNode, int version)
    {
        // Volume is required, while IsBgm and Loop keep their current values when missing.
        volume = float.Parse(paramNode.Attributes["Volume"].Value, CultureInfo.InvariantCulture);
        if (paramNode.Attributes["IsBgm"] != null) isBgm = bool.Parse(paramNode.Attributes["IsBgm"].Value);
        if (paramNode.Attributes["Loop"] != null) loop = bool.Parse(paramNode.Attributes["Loop"].Value);
    }


    /// <summary>
    /// データを書き出す.
    /// </summary>
    /// <param name="xmlDoc"></param>
    /// <param name="element"></param>
    public override void Save(XmlDocument xmlDoc, XmlElement element)
    {
        // All three attributes are always written, so a saved element carries IsBgm and Loop even
        // though Load treats them as optional.
        element.SetAttribute("Volume", volume.ToString(CultureInfo.InvariantCulture));
        element.SetAttribute("IsBgm", isBgm.ToString());
        element.SetAttribute("Loop", loop.ToString());
    }

}

//========================================================================================
// マテリアルのパラメータのデータ.
//========================================================================================
[System.Serializable]
public class ShaderParamData : ParamData
{

    /// <summary>
    /// Read from the required ModelPartsName attribute; it has no default value.
    /// </summary>
    public string modelPartsName;

    /// <summary>
    /// Read from the required ShaderEffectName attribute; it has no default value.
    /// </summary>
    public string shaderEffectName;



    public ShaderParamData()
    {

    }

    /// <summary>
    /// データを読み取る.
    /// </summary>
    /// <param name="paramNode"></param>
    public override void Load(XmlNode paramNode, int version)
    {
        // Both attributes are required, and a missing one throws at its .Value access.
        modelPartsName = paramNode.Attributes["ModelPartsName"].Value;

        shaderEffectName = paramNode.Attributes["ShaderEffectName"].Value;

    }


    /// <summary>
    /// データを書き出す.
    /// </summary>
    /// <param name="xmlDoc"></param>
    /// <param name="element"></param>
    public override void Save(XmlDocument xmlDoc, XmlElement element)
    {

        // Needs both strings to be set before Save, because ToString on a null string reference
        // throws.
        element.SetAttribute("ModelPartsName", modelPartsName.ToString());

        element.SetAttribute("ShaderEffectName", shaderEffectName.ToString());
    }

}

//========================================================================================
// 物理パーツのパラメータのデータ.
//========================================================================================
[System.Serializable]
public class Physics2DPartsParamData : ParamData
{

    /// <summary>
    /// Read from the required Physics2DPartsName attribute; it has no default value.
    /// </summary>
    public string physics2DPartsName;

    /// <summary>
    /// Read from the required Enable attribute; it is false until loaded.
    /// </summary>
    public bool enable = false;


    public Physics2DPartsParamData()
    {

    }

    /// <summary>
    /// データを読み取る.
    /// </summary>
    /// <param name="paramNode"></param>
    public override void Load(XmlNode paramNode, int version)
    {
        // Both attributes are required, and a missing one throws at its .Value access.
        physics2DPartsName = paramNode.Attributes["Physics2DPartsName"].Value;

        enable = bool.Parse(paramNode.Attributes["Enable"].Value);

    }


    /// <summary>
    /// データを書き出す.
    /// </summary>
    /// <param name="xmlDoc"></param>
    /// <param name="element"></param>
    public override void Save(XmlDocument xmlDoc, XmlElement element)
    {

        // Needs physics2DPartsName to be set before Save, because ToString on a null string
        // reference throws.
        element.SetAttribute("Physics2DPartsName", physics2DPartsName.ToString());

        element.SetAttribute("Enable", enable.ToString());


    }

}
