/*
 * Keeps a name-keyed table of configured shader entries. It applies shader effects by attaching or
 * reusing a PlayShaderBehviour component on the target object and handing the work to that
 * component. SetShaderParam is a static helper that writes one boxed value to a material according
 * to its VariationType.
 */
using UnityEngine;
using System.Collections.Generic;
using ProjectA;

public class ShaderManager : Singleton<ShaderManager>
{
    public ShaderManagerSettingVar settingVariable;

    public Dictionary<string, ShaderInfo> dicShader = new Dictionary<string, ShaderInfo>();

    /// <summary>
    /// Call this once settingVariable is assigned. When names repeat, the first array entry is kept
    /// and later ones are skipped, and calling it again adds only names not yet present.
    /// </summary>
    public void Init()
	{
		for(int i = 0; i < settingVariable.shaderArray.Length; i++)
		{
			if(dicShader.ContainsKey(settingVariable.shaderArray[i].name) == false)
			{
				dicShader.Add(settingVariable.shaderArray[i].name, settingVariable.shaderArray[i]);
			}
		}
	}
	
	void Update()
	{
		
	}

    public void PlayShader(Renderer renderer, ShaderInfo shaderInfo)
    {
        var script = ProjectA.Util.GetOrAddComponent<PlayShaderBehviour>(renderer.gameObject);
        script.PlayShader(renderer, shaderInfo);
    }

    public void PlayShader(ModelProperty modelProperty, List<ModelMaterial.OriginMaterialInfo> originMaterialInfos, string shaderName)
    {
        // The entry is built from the name alone, and GetID is called on it before it is passed to
        // the behaviour.
        ShaderInfo shaderInfo = new ShaderInfo(shaderName);
        shaderInfo.GetID();
        this.PlayShader(modelProperty, originMaterialInfos, shaderInfo);
    }

    public void PlayShader(ModelProperty modelProperty, List<ModelMaterial.OriginMaterialInfo> originMaterialInfos, ShaderInfo shaderInfo)
    {
        var script = ProjectA.Util.GetOrAddComponent<PlayShaderBehviour>(modelProperty.gameObject);
        script.PlayShader(originMaterialInfos, shaderInfo);
    }

	/// <summary>
	/// Each cast unboxes, so shaderValue must hold exactly the type named by type; for example, a
	/// boxed int passed under Float throws InvalidCastException. Types without a case leave the
	/// material unchanged.
	/// </summary>
	public static void SetShaderParam(Material material, string shaderParamName, VariationType type, object shaderValue)
	{
		switch(type)
		{
		case VariationType.Color:
			Color newColor = (Color)shaderValue;
			material.SetColor(shaderParamName, newColor);
			break;
		case VariationType.Float:
		{
			float newFloat = (float)shaderValue;
			material.SetFloat(shaderParamName, newFloat);
		}
			break;
		case VariationType.Int:
		{
			int newInt = (int)shaderValue;
			// The int is written through SetFloat, so 3 is stored as 3.0.
			material.SetFloat(shaderParamName, newInt);
		}
			break;
		case VariationType.Quaternion:
		{
			Quaternion newQ = (Quaternion)shaderValue;
			Vector4 newVector = new Vector4(newQ.x, newQ.y, newQ.z, newQ.w);
			material.SetVector(shaderParamName, newVector);
		}
			break;
		case VariationType.Vector2:
		{
			Vector2 newVec2 = (Vector2)shaderValue;
			// Unused components are padded with zero, so (0.5, 2) becomes (0.5, 2, 0, 0).
			Vector4 newVector = new Vector4(newVec2.x, newVec2.y, 0, 0);
			material.SetVector(shaderParamName, newVector);
		}
			break;
		case VariationType.Vector3:
		{
			Vector3 newVec3 = (Vector3)shaderValue;
			Vector4 newVector = new Vector4(newVec3.x, newVec3.y, newVec3.z, 0);
			material.SetVector(shaderParamName, newVector);
		}
			break;
		case VariationType.Vector4:
		{
			Vector4 newVector = (Vector4)shaderValue;
			material.SetVector(shaderParamName, newVector);
		}
			break;
		case VariationType.TextureScale:
		{
			Vector2 newScale = (Vector2)shaderValue;
			material.SetTextureScale(shaderParamName, newScale);
		}
			break;
		case VariationType.TextureOffset:
		{
			Vector2 newOffset = (Vector2)shaderValue;
			material.SetTextureOffset(shaderParamName, newOffset);
		}
			break;
		}
	}
}
