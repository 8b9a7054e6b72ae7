/*
 * Sets up a player unit and its reward and strong-soldier states. Init, which Start also calls,
 * runs once per instance: it sets the player layer, links stage-wide buff lists, loads shared gold
 * effect and shader info, raises the layer for noFlowingBackward units, and keeps the trail that
 * matches the stage mode. SetShotSoldier links extra buff lists for strong soldiers, and
 * SetRewardSoldier marks a reward unit with effects and a raised score.
 */
using UnityEngine;
using System;
using ProjectA;

/// <summary>
/// 플레이어
/// </summary>
[System.Serializable]
public class Player : DynamicUnit
{
	RewardFontType	_rewardSoldierFontType;
	int				_rewardSoldierNum;
    public bool noFlowingBackward;

    bool _shotSoldier;
    bool _strongSoldier;

	/// <summary>
	/// Static, so all players share one instance, created by the first Init.
	/// </summary>
	static FxInfo _goldFxInfo = null;
	static ShaderInfo _goldShaderInfo = null;

	TrailRendererTime _trailRendererTime;
	TrailRendererColor _trailRendererColor;

	public override EUnitType GetUnitType() { return (EUnitType.Player); }
    
    public override void UpdateObj( float deltaTime )
    {
        base.UpdateObj( deltaTime );
    }

	/// <summary>
	/// 일반 게임에서는 Init()를 자동으로 실행하지만
	/// HeroGroup에 보여지는 Player는 Init()를 실행시켜줘야 한다.
	/// Start()는 Init()를 자동으로 실행해준다.
	/// </summary>
	public void Start()
	{
		Init();
	}
	
	public override void Init()
	{
		// The guard lets Start and explicit Init calls coexist; later calls do nothing.
		if( _init )
			return;

		_rewardSoldierFontType	= RewardFontType.None;
		
		base.Init();

		// Layer 설정
		SetLayer(EUnitLayer.Unit_P_H);
        
		_unitBuffList.AddLinkedBuffList(	Singleton<StageManager>.Instance.GetAllUnitBuffList() );
		_unitBuffList.AddLinkedBuffList(	Singleton<StageManager>.Instance.GetAllPlayerBuffList() );
		
		_init = true;

		// Gold Fx Info
		if( _goldFxInfo == null )
			_goldFxInfo = new FxInfo("FX_Prefab_Unit_GlodBuff");

		// Gold Shader Info
		if( _goldShaderInfo == null )
			_goldShaderInfo = new ShaderInfo("GoldBuff");

		// 유닛이 일정 구간만 이동(도넛 형태) 값이 있다면 Layer를 상위로 한단계 높임 (사람이 습지, 곰팡이 구간 상공을 이동하는 경우)
		if( noFlowingBackward )
		{
			// Picks the layer variant matching the dynamic-unit layer flags.
			if( useLayer_DynamicUnit3 )
				SetLayer(EUnitLayer.Unit_P_H_3_CD);
			else if( useLayer_DynamicUnit2 )
				SetLayer(EUnitLayer.Unit_P_H_2_CD);
			else
				SetLayer(EUnitLayer.Unit_P_H_1_CD);
		}

		Transform trailRenderer = ProjectA.Util.SearchHierarchyNode(transform, "Trail Renderer");
		Transform trailRendererWave = ProjectA.Util.SearchHierarchyNode(transform, "Trail Renderer Wave");

		// Castle defense keeps the wave trail and destroys the plain one, other modes do the
		// reverse; the kept trail's components are cached for ResetTrailRenderer.
		if( Singleton<StageManager>.Instance.stageMode == StageMode.CastleDefense )
		{
			if( trailRenderer != null )
				GameObject.Destroy( trailRenderer.gameObject );

			if( trailRendererWave != null )
			{
				trailRendererWave.gameObject.SetActive( true );
				_trailRendererTime = trailRendererWave.GetComponent<TrailRendererTime>();
				_trailRendererColor = trailRendererWave.GetComponent<TrailRendererColor>();
			}
		}else
		{
			if( trailRendererWave != null )
				GameObject.Destroy( trailRendererWave.gameObject );

			if( trailRenderer != null )
			{
				trailRenderer.gameObject.SetActive( true );
				_trailRendererTime = trailRenderer.GetComponent<TrailRendererTime>();
				_trailRendererColor = trailRenderer.GetComponent<TrailRendererColor>();
			}
		}
	}

	public void ResetTrailRenderer()
	{
		// Either component may be missing, and then that reset is skipped.
		if( _trailRendererTime != null )
			_trailRendererTime.ResetTime();

		if( _trailRendererColor != null )
			_trailRendererColor.ResetColor();
	}

    public bool IsShotSoldier()
    {
        return _shotSoldier;
    }

    public bool IsStrongSoldier()
    {
        return _strongSoldier;
    }

    public void SetShotSoldier(bool shotSoldier, bool strongSoldier)
    {
		_shotSoldier = shotSoldier;
		_strongSoldier = strongSoldier;
		// Strong soldiers link the stage's strong-player buffs on each such call.
		if (_strongSoldier)
		{
			_unitBuffList.AddLinkedBuffList(Singleton<StageManager>.Instance.GetAllStrongPlayerBuffList());

			// 성, 보스에서만 HeroGroup에 있는 힘셀 버프값이 붙는다.
			if (Singleton<StageManager>.Instance.stageMode == StageMode.CastleDefense ||
				Singleton<StageManager>.Instance.stageMode == StageMode.Boss)
			{
				if (_defUnitLevelData != null)
				{
					// MY_UNIT_TABLE.CSV의 버프값은 FormationType이 Normal일 때만 적용한다.
					if (_defUnitLevelData.stateType == DefStateType.Normal)
					{
						// Normal-state level data is swapped for the entry whose id is 100 higher
						// before its defUnitId is used for the hero-group lookup.
						_defUnitLevelData = Singleton<GameDataManager>.Instance.DefUnitLevelDataHandler.GetData(_defUnitLevelData.id + 100);
					}

					_unitBuffList.AddLinkedBuffList(Singleton<StageManager>.Instance.GetHeroGroupStrongPlayerBuffList(_defUnitLevelData.defUnitId));
				}
			}
		}
    }
	
	public bool IsRewardSoldier()
	{
		if( _rewardSoldierFontType != RewardFontType.None )
			return true;
		
		return false;
	}

	public void SetRewardSoldier(RewardFontType rewardFontType, int rewardSoldierNum, bool effect = true)
	{
		_rewardSoldierFontType	= rewardFontType;
		
		// Checks the value just stored: passing None clears the reward state and skips effects,
		// leaving the old count in place.
		if( IsRewardSoldier() )
		{
            _rewardSoldierNum       = rewardSoldierNum;
			if( effect == true )
			{
				// 반짝이 효과 붙인다.
				FxParamData fxParamData = new FxParamData();

				fxParamData.isAttach = true;	// 바인딩 시켜서 나온다.(이동되면 따라간다면 나온다)

				// Attached sparkle effect from the shared gold info loaded in Init.
				Singleton<FxManager>.Instance.PlayFx(
					_goldFxInfo.originFxBehavoiur, this,
					fxParamData);
			}
            if(this.modelProperty)
            {
                if(_goldShaderInfo != null)
                {
                    ShaderParamData shaderParamData = new ShaderParamData();
                    shaderParamData.shaderEffectName = _goldShaderInfo.name;
                    shaderParamData.modelPartsName = "Main";
                    modelProperty.PlayShader(shaderParamData);
                }
            }
			// 확률 증가의 Coin 만큼 증가
			if( rewardProperty != null )
			{
				StageData stageData = Singleton<StageManager>.Instance.currentStageData;
				if( stageData != null )
					rewardProperty.score = rewardProperty.GetOriginScore() + stageData.survivorPoint;
			}
		}
	}

	/// <summary>
	/// 보상 유닛이는 경우의 소멸 시간 표시
	/// </summary>
    public void SetRewardSoldierAliveTime()
    {
		if( IsRewardSoldier() )
		{
            // Alive time falls by 0.02 per count: count 1 gives 1.1, count 6 gives 1.0.
            float alive = 1.1f - (_rewardSoldierNum - 1) * 0.02f;
			if(unitStatusProperty)
				unitStatusProperty.GetParts( (int)StatusPartsType.UI ).SetAliveTime( true, alive );
		}
    }
}
