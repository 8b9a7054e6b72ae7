/*
 * Swaps shaders on a unit's materials and drives their properties over time from serialized
 * parameter sets. One of the two SwitchShader overloads runs first. For each parameter set it
 * picks the matching materials, optionally replaces their shader, assigns textures and starting
 * values, and appends a ShaderUsingMaterial record holding the prior and current material.
 * AdvancedShaderAnimation later takes that list and a time value and writes each curve's value
 * into every recorded current material. The caller owns the list, passes it by reference to fill
 * it, and chooses the time values.
 */
using System.Collections.Generic;
using UnityEngine;


[System.Serializable]
public class ShaderAnimation : MonoBehaviourExtend
{
	public float duration;
	public ShaderAnimationParam[] shaderAnimationParams;
	
	
	/// <summary>
	/// Works from material info gathered earlier rather than from a renderer, and a null info list
	/// does nothing. A material that matches several parameter sets gets one record per match, so
	/// the list can hold more than one record for the same slot.
	/// </summary>
	public void SwitchShader(List<ModelMaterial.OriginMaterialInfo> originMaterialInfos, ref List<ShaderUsingMaterial> shaderUsingMaterialList)
	{
		if(null == originMaterialInfos)
			return;
		
		// Records are appended grouped by parameter set first, then in material order within each
		// set.
		for(int shaderAnimIndex = 0; shaderAnimIndex < shaderAnimationParams.Length; shaderAnimIndex++)
		{
			for(int materialIndex = 0; materialIndex < originMaterialInfos.Count; materialIndex++)
			{
				// Check material name
				if(false == string.IsNullOrEmpty(shaderAnimationParams[shaderAnimIndex].srcMaterialName) 
					&& 0 != string.Compare(shaderAnimationParams[shaderAnimIndex].srcMaterialName, originMaterialInfos[materialIndex].originMaterialName))
				{
					// An empty srcMaterialName matches every material; otherwise the names must
					// compare equal through string.Compare.
					continue;
				}
				
				ShaderUsingMaterial shaderUsingMaterial = new ShaderUsingMaterial();
				
				// Save original material
				shaderUsingMaterial.previousMaterial = originMaterialInfos[materialIndex].material;
				// materialOrder stores the position in originMaterialInfos, while the renderer
				// slot used below is the info's idx.
				shaderUsingMaterial.materialOrder = materialIndex;
				ModelMaterial modelMaterial = originMaterialInfos[materialIndex].GetConnectedModelMaterial();
				// Renderer.materials returns this renderer's own material instances, so the edits
				// below touch the copy in slot idx and not the shared asset; previousMaterial
				// keeps the reference taken from the info list.
				Material material = modelMaterial.renderer.materials[originMaterialInfos[materialIndex].idx];

				// Change Shader
				if(null != shaderAnimationParams[shaderAnimIndex].changeShader)
				{
					// Without a changeShader the textures and values below go onto the material's
					// existing shader.
					material.shader = shaderAnimationParams[shaderAnimIndex].changeShader;
				}
				
				// Change Shader Property
				shaderUsingMaterial.currentMaterial = material;
				
				for(int shaderPropertyTexIndex = 0; shaderPropertyTexIndex < shaderAnimationParams[shaderAnimIndex].shaderPropertyTextures.Length; shaderPropertyTexIndex++)
				{
					ShaderPropertyTextureParam shaderPropertyTextureParam = shaderAnimationParams[shaderAnimIndex].shaderPropertyTextures[shaderPropertyTexIndex];
					material.SetTexture(shaderPropertyTextureParam.shaderParam, shaderPropertyTextureParam.shaderTexture);
				}
				
				for(int shaderPropertyInitIndex = 0; shaderPropertyInitIndex < shaderAnimationParams[shaderAnimIndex].shaderPropertyInitializeParams.Length; shaderPropertyInitIndex++)
				{
					ShaderPropertyInitializeParam shaderPropertyInitializeParam = shaderAnimationParams[shaderAnimIndex].shaderPropertyInitializeParams[shaderPropertyInitIndex];
					object value = shaderPropertyInitializeParam.shaderInitializeValue.GetValue();
					
					// Each starting value is read once through GetValue and handed to
					// ShaderManager together with its declared type.
					ShaderManager.SetShaderParam(material, shaderPropertyInitializeParam.shaderParam, shaderPropertyInitializeParam.shaderInitializeValue.type, value);
				}
				
				shaderUsingMaterialList.Add(shaderUsingMaterial);
			}
		}
	}
	
	/// <summary>
	/// Same steps as the other overload but reads materials straight from a renderer; a null or
	/// destroyed renderer is skipped through Unity's object-to-bool conversion.
	/// </summary>
	public void SwitchShader(Renderer renderer, ref List<ShaderUsingMaterial> shaderUsingMaterialList)
	{
		if(true == renderer)
		{
			// One Renderer.materials read is kept so every edit and record below refers to the
			// same instances.
			Material[] materialList = renderer.materials;
			
			for(int shaderAnimIndex = 0; shaderAnimIndex < shaderAnimationParams.Length; shaderAnimIndex++)
			{
				for(int materialIndex = 0; materialIndex < materialList.Length; materialIndex++)
				{
					// Check material name
					if(false == string.IsNullOrEmpty(shaderAnimationParams[shaderAnimIndex].srcMaterialName) 
						&& 0 != string.Compare(shaderAnimationParams[shaderAnimIndex].srcMaterialName, materialList[materialIndex].name.Replace(" (Instance)", "")))
					{
						// Unity appends " (Instance)" to instanced material names, so the
						// comparison above strips it before matching srcMaterialName.
						continue;
					}
					
					// previousMaterial is built with new Material as a copy taken before the
					// shader swap, so it keeps the old shader and values while the instance itself
					// is edited.
					ShaderUsingMaterial shaderUsingMaterial = new ShaderUsingMaterial();
					
					// Save original material
					shaderUsingMaterial.previousMaterial = new Material(materialList[materialIndex]);
					shaderUsingMaterial.materialOrder = materialIndex;

					// Change Shader
					if(null != shaderAnimationParams[shaderAnimIndex].changeShader)
					{
						materialList[materialIndex].shader = shaderAnimationParams[shaderAnimIndex].changeShader;
					}
					
					// Change Shader Property
					shaderUsingMaterial.currentMaterial = materialList[materialIndex];
					
					for(int shaderPropertyTexIndex = 0; shaderPropertyTexIndex < shaderAnimationParams[shaderAnimIndex].shaderPropertyTextures.Length; shaderPropertyTexIndex++)
					{
						ShaderPropertyTextureParam shaderPropertyTextureParam = shaderAnimationParams[shaderAnimIndex].shaderPropertyTextures[shaderPropertyTexIndex];
						materialList[materialIndex].SetTexture(shaderPropertyTextureParam.shaderParam, shaderPropertyTextureParam.shaderTexture);
					}
					
					for(int shaderPropertyInitIndex = 0; shaderPropertyInitIndex < shaderAnimationParams[shaderAnimIndex].shaderPropertyInitializeParams.Length; shaderPropertyInitIndex++)
					{
						ShaderPropertyInitializeParam shaderPropertyInitializeParam = shaderAnimationParams[shaderAnimIndex].shaderPropertyInitializeParams[shaderPropertyInitIndex];
						object value = shaderPropertyInitializeParam.shaderInitializeValue.GetValue();
						
						ShaderManager.SetShaderParam(materialList[materialIndex], shaderPropertyInitializeParam.shaderParam, shaderPropertyInitializeParam.shaderInitializeValue.type, value);
					}
					
					shaderUsingMaterialList.Add(shaderUsingMaterial);
				}
			}
		}
	}
	
	/// <summary>
	/// Writes every animated property of every parameter set into each recorded material, without
	/// the srcMaterialName filter used when switching; for example 2 records and 3 animated
	/// properties give 6 SetShaderParam calls per call. A null list does nothing.
	/// </summary>
	public void AdvancedShaderAnimation(List<ShaderUsingMaterial> shaderUsingMaterialList, float time)
	{
		if(null == shaderUsingMaterialList)
			return;
		
		for(int materialIndex = 0; materialIndex < shaderUsingMaterialList.Count; materialIndex++)
		{
			for(int shaderAnimIndex = 0; shaderAnimIndex < shaderAnimationParams.Length; shaderAnimIndex++)
			{
				for(int shaderAnimPropIndex = 0; shaderAnimPropIndex < shaderAnimationParams[shaderAnimIndex].shaderPropertyAnimationParams.Length; shaderAnimPropIndex++)
				{
					ShaderPropertyAnimationParam animParam = shaderAnimationParams[shaderAnimIndex].shaderPropertyAnimationParams[shaderAnimPropIndex];
					
					// The curve turns time into a value of its own declared type, which is passed
					// on with that type.
					object value = animParam.shaderAnimationCurve.Evaluate(time);
					
					ShaderManager.SetShaderParam(shaderUsingMaterialList[materialIndex].currentMaterial, animParam.shaderParam, animParam.shaderAnimationCurve.type, value);
				}
			}
		}
	}
}
