/*
 * Shows the first-obtain effect for three heroes. Initialize accepts exactly three units and loads
 * each unit's common material onto its card's hero icon renderer. SetClipping then writes clip
 * parameters into every child skinned mesh material. isPlayAnimation lets callers poll the
 * Animator's first layer for the end of the current state.
 */
using UnityEngine;

public class UI_HeroFirstObtain : UIBase
{
	/// <summary>
	/// Initialize indexes _arrayHeroCardRenderer from 0 to 2, so the serialized array needs at
	/// least this many entries.
	/// </summary>
	private const int HeroCount = 3;
	private const string _getTrigger = "First_obtain";

	[SerializeField] private Animator _animator = null;
	[SerializeField] HeroCardRenderer[] _arrayHeroCardRenderer = null;

	[System.Serializable]
	private class HeroCardRenderer
	{
		public SkinnedMeshRenderer _HeroIcon = null;
		public SkinnedMeshRenderer _Tribe = null;
	}

	public System.Action OnEndListener = null;

	private bool _isEffectEnd = false;
	//----------------------------------------------------------------------
	public bool Initialize(DefUnitData[] unitArray)
	{
		if(unitArray == null || unitArray.Length != HeroCount)
		{
			return false;
		}

		_isEffectEnd = false;
		for(int i = 0 ; i < HeroCount ; i++)
		{
			setMaterail(_arrayHeroCardRenderer[i], unitArray[i]);
		}
		// Runs after the materials are assigned because SetClipping reads each renderer's
		// sharedMaterial, so the new materials receive the parameters.
		SetClipping();

		return true;
	}

	private void setMaterail(HeroCardRenderer heroRenderer, DefUnitData unitData)
	{
		if(heroRenderer == null)
		{
			return;
		}
		
		Material material = CastleDefenseUtil.LoadCommonUnitMaterial(unitData, true);
		if(null == material)
		{
			return;
		}
		heroRenderer._HeroIcon.sharedMaterial = material;
	}
	void SetClipping()
	{
		Vector4	clip_range	= new Vector4(0.0f, 0.0f, 10000f, 10000f);
		Vector2	clip_size	= new Vector2(0.0f, 0.0f);
		Vector2	soft		= new Vector2(1000f, 1000f);
		
		if (clip_size.x > 0f) soft.x = clip_range.z / clip_size.x;
		if (clip_size.y > 0f) soft.y = clip_range.w / clip_size.y;
		
		// With the fixed range of 10000 this gives (0, 0, 15.625, 15.625). Because these are
		// shared materials, every renderer using them sees the values.
		Vector4 p = new Vector4(-clip_range.x / (640f), 
		                          -(clip_range.y / (640f)), 
		                          clip_range.z / (640f), 
		                          clip_range.w  / (640f));
		
		Vector2 origin_pos = new Vector2(transform.position.x, transform.position.y);			
		
		SkinnedMeshRenderer[] renderers = GetComponentsInChildren<SkinnedMeshRenderer>();
		Material[] materials = new Material[ renderers.Length ];
		
		for(int i = 0, max = renderers.Length ; i < max; ++i)
		{
			materials[i] = renderers[i].sharedMaterial;
			if( materials[ i ] == null )
				continue;
			
			materials[i].SetVector("_ClipParam", p);				
			materials[i].SetVector("_OriginPos", origin_pos);	
		}	
	}

	/// <summary>
	/// Is the play animation.
	/// </summary>
	/// <returns><c>true</c> if this instance is play animation; otherwise, <c>false</c>.</returns>
	public bool isPlayAnimation()
	{
		// normalizedTime reaches 1.0 when the current state finishes its first pass, so this turns
		// false then, for looping states too.
		return (_animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1.0f) ? true : false;
	}

}
