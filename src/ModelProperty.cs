/*
 * Sets up and drives a unit's model. Init builds each ModelParts, indexes every recorded material
 * slot by its original name and each part by its name, and prepares the animators. Shader effects
 * resolve a part name to its index, gather the matching slot records and pass them to
 * ShaderManager, and ResetShader puts the recorded materials back. The other methods fan a value
 * out to all animators or renderers: triggers, speed, integers, material colors and floats, and a
 * curve-driven alpha fade that runs as a coroutine. Update keeps each sprite shadow showing the
 * same sprite as its main renderer.
 */
using System.Collections;
using System.Collections.Generic;
using ProjectA;
using UnityEngine;

[System.Serializable]
public class ModelProperty : ObjectProperty
{
	/// <summary>
	/// One entry per animator, filled by Init; haveMovingParameter is set when the controller
	/// defines a parameter named "Moving".
	/// </summary>
	public class AnimatorDetailInfo
	{
		public bool haveMovingParameter = false;
	}

	/// <summary>
	/// Returned by the name lookups on a miss; GetModelPartsByModelPartsIdx rejects it and any
	/// lower value.
	/// </summary>
	private const int InvalidIdx = -1;

	public bool sharedSprites = false;
	public bool isSpriteModel = false;

	public Renderer[] renderers;
	public Animator[] animators;
	public AnimatorDetailInfo[] animatorDetailInfos;
	public ModelParts[] modelParts;
	public RuntimeAnimatorController walkAnimatorController;
	private static int _hash_Moving = Animator.StringToHash("Moving");

	private Renderer _behind;
	/// <summary>
	/// The renderer that the material-setting methods and ReturnSharedMaterial skip when they are
	/// compared against it.
	/// </summary>
	private Renderer _shadow;

	private bool updateProbe = false;
	private bool planarShadow = false;

	/// <summary>
	/// ReturnSharedMaterial reads entry i for renderers[i], so it expects one entry per renderer.
	/// </summary>
	private List<Material[]> sharedMaterialsList = new List<Material[]>();
	/// <summary>
	/// Keyed by the material name recorded at Init across all parts. One name can map to slots in
	/// several parts, which is why PlayShader filters entries by part index.
	/// </summary>
	private Dictionary<string, List<ModelMaterial.OriginMaterialInfo>> _dicRendererMaterials = new Dictionary<string, List<ModelMaterial.OriginMaterialInfo>>();
	/// <summary>
	/// When parts share a name, only the first one is indexed.
	/// </summary>
	private Dictionary<string, ModelParts> _dicModelParts = new Dictionary<string, ModelParts>();
	private int mainRendererIdx = InvalidIdx;

	/// <summary>
	/// The previous trigger is reset before a new one is set, so a trigger that was not consumed
	/// cannot fire later.
	/// </summary>
	private string _preTrigger = null;
	private bool useWalkAnimator = false;

	private float _unitAnimSpeed = 1f;

	public int GetModelPartsIdxByModelPartsName(string modelPartsName)
	{
		ModelParts modelParts;
		if (_dicModelParts.TryGetValue(modelPartsName, out modelParts))
		{
			return modelParts.modelPartsIdx;
		}
		return InvalidIdx;
	}
	
	public ModelParts GetModelPartsByModelPartsName(string modelPartsName)
	{
		ModelParts modelParts;
		if (_dicModelParts.TryGetValue(modelPartsName, out modelParts))
		{
			return modelParts;
		}
		return null;
	}
	
	/// <summary>
	/// Returns null when the index is negative or past the end of the array.
	/// </summary>
	public ModelParts GetModelPartsByModelPartsIdx(int idx)
	{
		if (idx <= InvalidIdx)
		{
			return null;
		}
		
		if (idx < modelParts.Length) 
		{
			return modelParts[idx];		
		}
		
		return null;
	}

	/// <summary>
	/// The indexes are cleared so a repeated Init rebuilds them. A DynamicUnit component marks the
	/// unit as dynamic and supplies the planar-shadow and walk-animator flags; without one, those
	/// flags keep their current values.
	/// </summary>
	public override void Init(UnitBase unitBase)
	{
		base.Init(unitBase);		
		_dicRendererMaterials.Clear();
		_dicModelParts.Clear();
		sharedMaterialsList.Clear();

		bool dynamicUnit = false;

		DynamicUnit unit = unitBase.GetComponent<DynamicUnit>();
		if (unit != null)
		{
			dynamicUnit = true;

			planarShadow = unit.planarShadow;
			useWalkAnimator = unit.useWalkAnimator;
		}

		if (modelParts != null)
		{
			for (int i = 0; i < modelParts.Length; i++)
			{
				// Each part must be initialized before its material lists are read below.
				modelParts[i].Init(dynamicUnit, i, planarShadow);

				for (int j = 0; j < modelParts[i].modelMaterialLists.Length; j++)
				{
					var modelMaterialList = modelParts[i].modelMaterialLists[j];

					for (int k = 0; k < modelMaterialList.Count; k++)
					{
						List<ModelMaterial.OriginMaterialInfo> renderMaterialInfos;
						var originMaterialInfos = modelMaterialList[k].materialInfos;

						for (int l = 0; l < originMaterialInfos.Count; l++)
						{
							// Grouping example: if part 0 and part 1 each recorded a slot named
							// "Body", the key "Body" maps to both records.
							if (_dicRendererMaterials.TryGetValue(originMaterialInfos[l].originMaterialName, out renderMaterialInfos))
							{
								renderMaterialInfos.Add(originMaterialInfos[l]);
							}
							else
							{
								renderMaterialInfos = new List<ModelMaterial.OriginMaterialInfo>();
								renderMaterialInfos.Add(originMaterialInfos[l]);
								_dicRendererMaterials.Add(originMaterialInfos[l].originMaterialName, renderMaterialInfos);
							}
						}
					}
				}

				if (!_dicModelParts.ContainsKey(modelParts[i].modelPartsName))
				{
					_dicModelParts.Add(modelParts[i].modelPartsName, modelParts[i]);
				}
			}
		}

		if (animators != null)
		{
			if (useWalkAnimator)
			{
				foreach (var animator in animators)
				{
					if (animator == null)
					{
						continue;
					}

					if (walkAnimatorController != null)
					{
						animator.runtimeAnimatorController = walkAnimatorController;
					}
				}
			}

			float initNormalizedTime = 0f;

			// All of this unit's animators start at the same random point in their current state,
			// so units sharing a clip are out of step with each other.
			initNormalizedTime = UnityEngine.Random.RandomRange(0f, 1f);

			// An entry stays null when the matching animator is null.
			animatorDetailInfos = new AnimatorDetailInfo[animators.Length];
			for (int i = 0; i < animators.Length; i++)
			{
				if (animators[i] == null)
				{
					continue;
				}

				animatorDetailInfos[i] = new AnimatorDetailInfo();

				animators[i].logWarnings = false;
				animators[i].applyRootMotion = false;

				// Restarts layer 0's current state at the chosen normalized time.
				animators[i].Play(animators[i].GetCurrentAnimatorStateInfo(0).fullPathHash, 0, initNormalizedTime);
				
				var animatorControllerParameters = animators[i].parameters;
				for (int k = 0; k < animatorControllerParameters.Length; k++)
				{
					if (animatorControllerParameters[k].nameHash == _hash_Moving)
					{
						animatorDetailInfos[i].haveMovingParameter = true;
					}
				}
			}
		}
	}

	public void SetVisible(ModelPartsParamData modelPartsParamData)
	{
		if (modelPartsParamData == null) 
		{
			return;
		}
		
		ModelParts modelParts = GetModelPartsByModelPartsName(modelPartsParamData.modelPartsName);
		if (modelParts != null)
		{
			modelParts.SetVisible(modelPartsParamData.visible);
		}

	}
	
	public void SetVisible(int modelPartsIdx, bool visible)
	{
 		// Only the upper bound is checked; the index is expected to be non-negative.
 		if (modelParts.Length > modelPartsIdx) 
		{
            modelParts[modelPartsIdx].SetVisible(visible);			
		}
	}
	
	public void SetVisible(bool visible)
	{
		for (int i = 0; i < modelParts.Length; i++)
		{
            SetVisible(modelParts[i].modelPartsIdx, visible);
		}
	}
	
	public void PlayAnimation(string trigger)
	{
		bool havePreTrigger = false;

		if (!string.IsNullOrEmpty(_preTrigger))
		{
			havePreTrigger = true;
		}

		for (var i = 0; i < animators.Length; i++)
		{
			if (havePreTrigger)
			{
				animators[i].ResetTrigger(_preTrigger);
			}
        	animators[i].SetTrigger(trigger);
			// A zero-time update applies the trigger without advancing the animation.
			animators[i].Update(0f);
		}

		_preTrigger = trigger;
	}

	/// <summary>
	/// renderer.materials gives per-renderer material instances, so the change affects only this
	/// unit. Materials without "_AlphaFactor" are left alone.
	/// </summary>
	public void SetMaterialAlphaProperty(float alpha)
	{
		foreach(var renderer in renderers)
		{
			if (renderer == null)
			{
				continue;
			}

			foreach(var material in renderer.materials)
			{
				if (material.HasProperty("_AlphaFactor"))
				{
					material.SetFloat("_AlphaFactor", alpha);
				}
			}
		}
	}

	/// <summary>
	/// Unlike the alpha setter, this sets the property on every material without checking that it
	/// exists.
	/// </summary>
	public void SetMaterialColorProperty(string propertyName, Color color)
	{
		foreach(var renderer in renderers)
		{
			if (_shadow == renderer)
			{
				continue;
			}

			foreach(var material in renderer.materials)
			{
				material.SetColor(propertyName, color);
			}
		}
	}

	public void SetMaterialFloatProperty(string propertyName, float value)
	{
		foreach(var renderer in renderers)
		{
			if (_shadow == renderer)
			{
				continue;
			}

			foreach(var material in renderer.materials)
			{
				material.SetFloat(propertyName, value);
			}
		}
	}

	public void ReturnSharedMaterial()
	{
		for (int i = 0; i < renderers.Length; i++)
		{
			if (_shadow == renderers[i])
			{
				continue;
			}

			renderers[i].sharedMaterials = sharedMaterialsList[i];
		}		
	}

	/// <summary>
	/// Sprite shadows recorded in list 1 copy their main renderer's sprite so they follow its
	/// animation. Planar-shadow records have no connected sprite and are skipped.
	/// </summary>
	public void Update()
	{
		if (modelParts == null)
		{
			return;
		}

		for (int i = 0; i < modelParts.Length; i++)
		{
			var shadowModelMaterials = modelParts[i].modelMaterialLists[1];

			if (shadowModelMaterials != null)
			{
				for(int j = 0; j < shadowModelMaterials.Count; j++)
				{
					var connectedSpriteRenderer = shadowModelMaterials[j].connectedSpriteRenderer;
					if (connectedSpriteRenderer == null)
					{
						continue;
					}
					shadowModelMaterials[j].renderer.GetComponent<SpriteRenderer>().sprite = connectedSpriteRenderer.sprite;
				}
			}
		}
	}

	public void AlphaProcess(float duration, AnimationCurve alphaCurve)
	{
		StartCoroutine(_AlphaProcess(duration, alphaCurve));
	}

	/// <summary>
	/// The curve is sampled in elapsed seconds, so its time axis should run from 0 to duration. For
	/// example, with a duration of 0.5 it is sampled each frame and then once more at the first
	/// elapsed time of 0.5 or more, which applies the end value.
	/// </summary>
	IEnumerator _AlphaProcess(float duration, AnimationCurve alphaCurve)
	{
		float elapsedTime = 0f;
		float alpha = 0f;

		while(elapsedTime < duration)
		{
			alpha = alphaCurve.Evaluate(elapsedTime);

			elapsedTime += TimeManager.GetDeltaTime();

			SetMaterialAlphaProperty(alpha);

			yield return null;
		}

		alpha = alphaCurve.Evaluate(elapsedTime);

		SetMaterialAlphaProperty(alpha);

		yield break;
	}

	public void SetEnableRendererByIndex(bool enable, int idx)
	{
		if (renderers.Length <= idx)
		{
			return;
		}

		if (renderers[idx] != null)
		{
			renderers[idx].enabled = enable;
		}
	}

	/// <summary>
	/// The multiplier is used by the next SetAnimSpeed call. For example, a unit speed of 0.5
	/// followed by SetAnimSpeed(2) gives an animator speed of 1.
	/// </summary>
	public void SetUnitAnimSpeed(float unitAnimSpeed)
	{
		_unitAnimSpeed = unitAnimSpeed;
	}

	public void SetAnimSpeed(float speed)
	{
		if (animators == null)
		{
			return;
		}

		for (int i = 0 ; i < animators.Length ; i++)
		{
			if (animators[i] == null)
			{
				continue;
			}

			animators[i].speed = speed * _unitAnimSpeed;
		}
	}
	
	public void SetAnimInt(string name, int value)
	{
		if (animators == null)
		{
			return;
		}

		for (int i = 0 ; i < animators.Length ; i++)
		{
			if (animators[i] == null)
			{
				continue;
			}

			animators[i].SetInteger(name, value);
		}
	}

	public void SetAnimFloat(string name, float blend)
	{
	}

	public void PlayShader(ShaderParamData shaderParamData)
	{
		var shaderInfo = new ShaderInfo(shaderParamData.shaderEffectName);
		shaderInfo.GetID();
		// An unknown part name gives -1, and PlayShader(int, ShaderInfo) then returns without
		// effect.
		int modelPartsIdx = GetModelPartsIdxByModelPartsName(shaderParamData.modelPartsName);
		PlayShader(modelPartsIdx, shaderInfo);
	}

	/// <summary>
	/// A forced animation replaces the animation looked up by effect name; if it is null, the
	/// lookup by name is used instead.
	/// </summary>
	public void PlayShader(ShaderParamData shaderParamData, ShaderAnimation forceShaderAnimation)
	{
		if (forceShaderAnimation == null)
		{
			PlayShader(shaderParamData);
			return;
		}

		var shaderInfo = new ShaderInfo();
		shaderInfo.shaderAnimation = forceShaderAnimation;
		int modelPartsIdx = GetModelPartsIdxByModelPartsName(shaderParamData.modelPartsName);
		PlayShader(modelPartsIdx, shaderInfo);
	}

	/// <summary>
	/// For each animation parameter, an empty srcMaterialName gathers every recorded slot of the
	/// part, and a name gathers only the slots recorded under it. Two parameters that match the
	/// same slot add it twice. Nothing is played when no slot matches.
	/// </summary>
	public void PlayShader(int modelPartsIdx, ShaderInfo shaderInfo)
	{
		var modelParts = GetModelPartsByModelPartsIdx(modelPartsIdx);
		if (modelParts == null)
		{
			return;
		}
	
		if (shaderInfo.shaderAnimation == null)
		{
			return;
		}

		var shaderAnimationParamCount = shaderInfo.shaderAnimation.shaderAnimationParams.Length;
		var originMaterialInfoList = new List<ModelMaterial.OriginMaterialInfo>();

		for (int i = 0; i < shaderAnimationParamCount; i++)
		{
			var shaderAnimationParam = shaderInfo.shaderAnimation.shaderAnimationParams[i];

			List<ModelMaterial.OriginMaterialInfo> originMaterialInfos;
			if (string.IsNullOrEmpty(shaderAnimationParam.srcMaterialName))
			{	
				foreach (var originMaterialInfo in _dicRendererMaterials)
				{
					for (var k = 0; k < originMaterialInfo.Value.Count; ++k)
					{
						if (originMaterialInfo.Value[k].GetConnectedModelMaterial().connectedModelPartsIdx == modelPartsIdx)
						{
							originMaterialInfoList.Add(originMaterialInfo.Value[k]);
						}
					}
				}
			}
			else if (_dicRendererMaterials.TryGetValue(shaderAnimationParam.srcMaterialName, out originMaterialInfos))
			{
				for (int k = 0; k < originMaterialInfos.Count; ++k)
				{
					if (originMaterialInfos[k].GetConnectedModelMaterial().connectedModelPartsIdx == modelPartsIdx)
					{
						originMaterialInfoList.Add(originMaterialInfos[k]);
					}
				}
			}
		}

		if (originMaterialInfoList.Count > 0)
		{
			Singleton<ShaderManager>.Instance.PlayShader(this, originMaterialInfoList, shaderInfo);
		}
	}

	/// <summary>
	/// Each part restores the materials it recorded at Init.
	/// </summary>
	public void ResetShader()
	{
		for (int i = 0; i < modelParts.Length; i++)
		{
			modelParts[i].ResetShader();
		}
	}

	/// <summary>
	/// Frees the planar-shadow clones each part created.
	/// </summary>
	public void OnDestroy()
	{
		if (modelParts != null)
		{
			for (int i = 0; i < modelParts.Length; i++)
			{
				modelParts[i].DestroyMaterials();
			}
		}
	}
}
