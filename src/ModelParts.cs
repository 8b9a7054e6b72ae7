/*
 * Groups a set of renderers into one named part, swaps their shared materials for stage-specific
 * variants, and records which material sat in each slot so that shader effects can be undone
 * later. Init handles each non-null renderer in turn. It calls GetChangeMaterials, assigns the
 * result back, and files a ModelMaterial into one of three lists: index 0 for main renderers, 1
 * for sprite "_Shadow" siblings and planar-shadow slots, and 2 for sprite "_Behind" siblings.
 * ResetShader writes the recorded materials back into their slots, SetVisible toggles every
 * renderer the part holds, and DestroyMaterials frees the planar-shadow copies that Init made.
 * Init must run before the others.
 */
using System.Collections.Generic;
using UnityEngine;
using ProjectA;

[System.Serializable]
public class ModelParts
{
	/// <summary>
	/// Per-material override: when a slot's original name equals originMaterialName,
	/// GetChangeMaterials swaps in a further variant cached under the stage path plus
	/// suffixMaterialName, with the listed shader properties applied once when it is created.
	/// </summary>
	[System.Serializable]
	public class MaterialShaderParam
	{
		public string suffixMaterialName;
		public string originMaterialName;
		public ShaderPropertyInitializeParam[] shaderPropertyInitializeParams;
	}

	/// <summary>
	/// Index of this part in the owner's array, set by Init and copied into every ModelMaterial as
	/// connectedModelPartsIdx, which ModelProperty.PlayShader uses to filter slots.
	/// </summary>
	[HideInInspector]
	public int modelPartsIdx;
	public string modelPartsName;
	public Renderer[] renderers;
	[HideInInspector]
	public List<Material[]> sharedMaterialLists;
	public MaterialShaderParam[] materialShaderParams;

	/// <summary>
	/// Sprite siblings that Init found; SetVisible uses this list and behindRenderers to toggle
	/// them with the main renderers.
	/// </summary>
	private List<Renderer> shadowRenderers = new List<Renderer>();
	private List<Renderer> behindRenderers = new List<Renderer>();

	/// <summary>
	/// Created with three null slots; Init replaces all three, so readers such as ResetShader and
	/// ModelProperty.Update find empty lists rather than null once Init has run.
	/// </summary>
	[HideInInspector]
	public List<ModelMaterial>[] modelMaterialLists = new List<ModelMaterial>[3];

	/// <summary>
	/// Planar-shadow clones that Init instantiated for this part; DestroyMaterials releases them.
	/// </summary>
	public List<Material> destroyMaterials = new List<Material>();

	/// <summary>
	/// Reads the renderer's shared materials and the name each slot had, then replaces each slot
	/// with a stage variant where one exists. A null renderer yields two empty arrays, and a null
	/// or empty suffix leaves the materials as they were. The caller must assign newSharedMaterials
	/// back to the renderer for the swap to take effect.
	/// </summary>
	public void GetChangeMaterials(bool dynamicUnit, string suffix, Renderer renderer, out string[] originMaterialNames, out Material[] newSharedMaterials)
	{
		if (renderer == null)
		{
			newSharedMaterials = new Material[0];
			originMaterialNames = new string[0];
			return;
		}

		newSharedMaterials = renderer.sharedMaterials;
		originMaterialNames = new string[newSharedMaterials.Length];
		for (int i = 0; i < newSharedMaterials.Length; i++)
		{
			// A null slot ends the method here: no material is swapped, and names after this slot
			// stay null.
			if (newSharedMaterials[i] == null)
			{
				return;
			}
			else
			{
				originMaterialNames[i] = newSharedMaterials[i].name;
			}
		}

		bool useMaterialSuffix = string.IsNullOrEmpty(suffix) == false;

		if (useMaterialSuffix)
		{
			for (int i = 0; i < newSharedMaterials.Length; i++)
			{
				originMaterialNames[i] = newSharedMaterials[i].name;

				if (newSharedMaterials[i] != null)
				{
					string stageMaterialPath;
					// Example: with suffix "X" and material "Body", a dynamic unit looks up
					// "2.Materials/1.StageMaterials/X/Body_X", while a non-dynamic one looks up
					// ".../X/Body_X_S".
					if (dynamicUnit)
					{
						stageMaterialPath = "2.Materials/1.StageMaterials/" + suffix + "/" + newSharedMaterials[i].name + "_" + suffix;
					}
					else
					{
						stageMaterialPath = "2.Materials/1.StageMaterials/" + suffix + "/" + newSharedMaterials[i].name + "_" + suffix + "_S";
					}

					// If there is no variant at this path, the slot keeps its original material.
					var suffixMaterial = Singleton<StageManager>.Instance.FindStageMaterial(stageMaterialPath, true);

					if (suffixMaterial != null)
					{
						// Only the first override whose originMaterialName matches is applied,
						// because of the break below. Its material is cached in StageManager under
						// the stage path plus "_" plus suffixMaterialName, for example
						// ".../Body_X_Red", so it is built once and then shared.
						for (int k = 0; k < materialShaderParams.Length; k++)
						{
							if (originMaterialNames[i] == materialShaderParams[k].originMaterialName)
							{
								var materialName = stageMaterialPath + "_" + materialShaderParams[k].suffixMaterialName;
								var material = Singleton<StageManager>.Instance.FindStageMaterial(materialName, false);

								if (material == null)
								{
									// On a cache miss, the stage variant is cloned and given the
									// cache key as its name, each initial shader property is set,
									// and the clone is registered so later renderers reuse it.
									material = GameObject.Instantiate(suffixMaterial) as Material;
									material.name = materialName;

									for (int j = 0; j < materialShaderParams[k].shaderPropertyInitializeParams.Length; j++)
									{
										var shaderPropertyInitializeParam = materialShaderParams[k].shaderPropertyInitializeParams[j];
										object value = shaderPropertyInitializeParam.shaderInitializeValue.GetValue();
										
										ShaderManager.SetShaderParam(material, shaderPropertyInitializeParam.shaderParam, shaderPropertyInitializeParam.shaderInitializeValue.type, value);	
									}
									
									Singleton<StageManager>.Instance.AddStageMaterial(materialName, material);
								}

								suffixMaterial = material;
								break;
							}
						}

						newSharedMaterials[i] = suffixMaterial;
					}
				}
			}
		}
	}

	/// <summary>
	/// modelPartsIdx is this part's position in the owner's array. isPlanarShadow matters only when
	/// dynamicUnit is true and the renderer is not a SpriteRenderer. The three lists are recreated,
	/// so calling Init again discards earlier records.
	/// </summary>
	public void Init(bool dynamicUnit, int modelPartsIdx, bool isPlanarShadow)
	{
		this.modelPartsIdx = modelPartsIdx;
		string materialSuffix = Singleton<StageManager>.Instance.stageSettingVariable.stageMaterialSuffix;
		modelMaterialLists[0] = new List<ModelMaterial>();
		modelMaterialLists[1] = new List<ModelMaterial>();
		modelMaterialLists[2] = new List<ModelMaterial>();

		// Template that is cloned once for each material slot of a planar-shadow renderer.
		var planarShadowMaterial = Singleton<StageManager>.Instance.settingVariable.planarShadow;

		for (int i = 0; i < renderers.Length; i++)
		{
			if (renderers[i] == null)
			{
				continue;
			}

			// SpriteRenderer
			if (renderers[i] is SpriteRenderer)
			{
				// A sprite renderer gets exactly one record, for slot 0.
				ModelMaterial modelMaterial = new ModelMaterial();
				modelMaterial.renderer = renderers[i];
				modelMaterial.connectedModelPartsIdx = modelPartsIdx;

				string[] originMaterialNames;
				Material[] newSharedMaterials;

				GetChangeMaterials(dynamicUnit, materialSuffix, renderers[i], out originMaterialNames, out newSharedMaterials);

				modelMaterial.renderer.sharedMaterials = newSharedMaterials;

				Singleton<StageManager>.Instance.AddSpriteAtlas((renderers[i] as SpriteRenderer).sprite.texture);

				// The recorded name is the pre-swap name, so ModelProperty's name index and shader
				// lookups match the original material name, not the stage variant's.
				modelMaterial.materialInfos.Add(new ModelMaterial.OriginMaterialInfo(0, originMaterialNames[0], modelMaterial.renderer.sharedMaterials[0], modelMaterial));
				modelMaterialLists[0].Add(modelMaterial);

				// for dynamic unit
				if (dynamicUnit)
				{
					// Dynamic units may have sibling objects named "<renderer>_Shadow" and
					// "<renderer>_Behind" under the same parent. Each becomes its own record,
					// linked to the main sprite through connectedSpriteRenderer, and
					// ModelProperty.Update copies the main sprite onto the shadow every frame.
					var shadowPartsName = renderers[i].name + "_Shadow";
					var parent = renderers[i].transform.parent;
					var shadowTransform = Util.SearchHierarchyNode(parent, shadowPartsName);

					if (shadowTransform != null)
					{
						var shadowRenderer = shadowTransform.GetComponent<SpriteRenderer>();
						if (shadowRenderer != null)
						{
							ModelMaterial shadowModelMaterial = new ModelMaterial();
							shadowModelMaterial.renderer = shadowRenderer;
							shadowModelMaterial.connectedModelPartsIdx = modelPartsIdx;
							shadowModelMaterial.connectedSpriteRenderer = renderers[i] as SpriteRenderer;

							GetChangeMaterials(dynamicUnit, materialSuffix, shadowRenderer, out originMaterialNames, out newSharedMaterials);

							shadowModelMaterial.renderer.sharedMaterials = newSharedMaterials;

							// Unlike the main sprite's record, this one stores the post-swap
							// material's name.
							shadowModelMaterial.materialInfos.Add(new ModelMaterial.OriginMaterialInfo(0, shadowModelMaterial.renderer.sharedMaterials[0].name, shadowModelMaterial.renderer.sharedMaterials[0], shadowModelMaterial));
							modelMaterialLists[1].Add(shadowModelMaterial);
							shadowRenderers.Add(shadowRenderer);
						}
					}

					var behindPartsName = renderers[i].name + "_Behind";
					var behindTransform = Util.SearchHierarchyNode(parent, behindPartsName);

					if (behindTransform != null)
					{
						var behindRenderer = behindTransform.GetComponent<SpriteRenderer>();
						if (behindRenderer != null)
						{
							ModelMaterial behindModelMaterial = new ModelMaterial();
							behindModelMaterial.renderer = behindRenderer;
							behindModelMaterial.connectedModelPartsIdx = modelPartsIdx;
							behindModelMaterial.connectedSpriteRenderer = renderers[i] as SpriteRenderer;

							GetChangeMaterials(dynamicUnit, materialSuffix, behindRenderer, out originMaterialNames, out newSharedMaterials);

							behindModelMaterial.renderer.sharedMaterials = newSharedMaterials;

							behindModelMaterial.materialInfos.Add(new ModelMaterial.OriginMaterialInfo(0, behindModelMaterial.renderer.sharedMaterials[0].name, behindModelMaterial.renderer.sharedMaterials[0], behindModelMaterial));
							modelMaterialLists[2].Add(behindModelMaterial);
							behindRenderers.Add(behindRenderer);
						}
					}
				}
			}
			// etc. (SkinnedMeshRenderer, MeshRenderer)
			else
			{
				// initialize material
				ModelMaterial modelMaterial = new ModelMaterial();
				// Non-sprite renderers record every slot, but only if the renderer ends up with at
				// least one material.
				modelMaterial.renderer = renderers[i];
				modelMaterial.connectedModelPartsIdx = modelPartsIdx;

				string[] originMaterialNames;
				Material[] newSharedMaterials;

				GetChangeMaterials(dynamicUnit, materialSuffix, renderers[i], out originMaterialNames, out newSharedMaterials);

				modelMaterial.renderer.sharedMaterials = newSharedMaterials;

				if (newSharedMaterials != null && newSharedMaterials.Length > 0)
				{
					for (int j = 0; j < newSharedMaterials.Length; j++)
					{
						modelMaterial.materialInfos.Add(new ModelMaterial.OriginMaterialInfo(j, originMaterialNames[j], newSharedMaterials[j], modelMaterial));
					}
					modelMaterialLists[0].Add(modelMaterial);
				}

				// for planar shadow
				if (dynamicUnit && isPlanarShadow)
				{
					// Planar shadow doubles the slot count. With two materials the new array has
					// four slots: slots 0 and 1 keep the materials, and slots 2 and 3 get shadow
					// materials that take the mainTexture of slots 0 and 1.
					ModelMaterial planarModelMaterial = new ModelMaterial();
					planarModelMaterial.renderer = renderers[i];
					planarModelMaterial.connectedModelPartsIdx = modelPartsIdx;

					Material[] shadowMaterials = new Material[newSharedMaterials.Length * 2];

					if (newSharedMaterials != null && newSharedMaterials.Length > 0)
					{
						for (int j = 0; j < newSharedMaterials.Length; j++)
						{
							int idx = newSharedMaterials.Length + j;
							shadowMaterials[j] = newSharedMaterials[j];
							// The clone is added to destroyMaterials even if a stage variant
							// replaces it in the slot below, so DestroyMaterials still frees it.
							shadowMaterials[idx] = GameObject.Instantiate(planarShadowMaterial) as Material;
							destroyMaterials.Add(shadowMaterials[idx]);

							// Instantiate gives the clone a "(Clone)" suffix, so the template's
							// name is restored before it is used in the stage path.
							shadowMaterials[idx].name = planarShadowMaterial.name;
							string materialName = shadowMaterials[idx].name;

							if (string.IsNullOrEmpty(materialSuffix) == false)
							{
								string stageMaterialPath = "2.Materials/1.StageMaterials/" + materialSuffix + "/" + materialName + "_" + materialSuffix;

								var suffixMaterial = Singleton<StageManager>.Instance.FindStageMaterial(stageMaterialPath, true);

								if (suffixMaterial != null)
								{
									shadowMaterials[idx] = suffixMaterial;
								}
							}

							shadowMaterials[idx].mainTexture = shadowMaterials[j].mainTexture;

							// Only the upper-half slot index is recorded, so ResetShader restores
							// just the shadow slots through this record.
							planarModelMaterial.materialInfos.Add(new ModelMaterial.OriginMaterialInfo(idx, materialName, shadowMaterials[idx], planarModelMaterial));
						}

						// This record goes into list 1 with no connectedSpriteRenderer, so
						// ModelProperty.Update skips it.
						renderers[i].sharedMaterials = shadowMaterials;
						modelMaterialLists[1].Add(planarModelMaterial);
					}
				}
			}
		}
	}

	/// <summary>
	/// Call this when the owner is destroyed; it frees the planar-shadow clones made by Init.
	/// </summary>
	public void DestroyMaterials()
	{
		for (int i = 0; i < destroyMaterials.Count; i++)
		{
			GameObject.Destroy(destroyMaterials[i]);
		}
	}

	public void SetVisible(bool visible)
	{
		for (int i = 0; i < renderers.Length; i++)
		{
			renderers[i].enabled = visible;
		}

		for (int i = 0; i < shadowRenderers.Count; i++)
		{
			shadowRenderers[i].enabled = visible;
		}

		for (int i = 0; i < behindRenderers.Count; i++)
		{
			behindRenderers[i].enabled = visible;
		}
	}

	/// <summary>
	/// Restores slots by reading each renderer's current array, overwriting only the recorded
	/// indices and assigning the array back. Slots that have no record keep whatever they hold. For
	/// example, a planar record with indices 2 and 3 leaves slots 0 and 1 untouched.
	/// </summary>
	public void ResetShader()
	{
		for (int i = 0; i < modelMaterialLists.Length; i++)
		{
			List<ModelMaterial> modelMaterials = modelMaterialLists[i];

			if (modelMaterials != null)
			{
				for (int j = 0; j < modelMaterials.Count; j++)
				{
					ModelMaterial modelMaterial = modelMaterials[j];

					if (modelMaterial != null)
					{
						Material[] sharedMaterials = modelMaterial.renderer.sharedMaterials;

						for (int k = 0; k < modelMaterial.materialInfos.Count; k++)
						{
							ModelMaterial.OriginMaterialInfo materialInfo = modelMaterial.materialInfos[k];

							sharedMaterials[materialInfo.idx] = materialInfo.material;
						}

						modelMaterial.renderer.sharedMaterials = sharedMaterials;
					}
				}
			}
		}
	}
}
