/*
 * Represents one buff applied by a unit. It copies values and timing from BuffData and tracks
 * elapsed time, the next interval tick and a stack count. OnBuffFx starts the visuals: an icon fx
 * event, an on-action, a kept fx (attached to the unit or shown as a UI buff icon), an in-game fx,
 * and a shader on all or only strong players. It also subscribes to the stage buff event so
 * players reported later get the same shader. OffBuffFx undoes these. ProcessBuff advances time
 * and calls GenerateBuff once per elapsed interval, while IsEnd and IsLoop decide lifetime, with a
 * time of -1 meaning indefinite. BuffMix merges a stacked buff into this one.
 */
using UnityEngine;

public class Buff 
{
	private FxBehaviour _buffFx;
	private ShaderParamData _shaderParamData;
	private DynamicUnit _dynamicUnit;
	/// <summary>
	/// The elapsed time at which the next interval tick fires.
	/// </summary>
	public float lastInterval;
	/// <summary>
	/// Duration in seconds: 0 marks an instant buff, and -1 in the source data marks a buff that
	/// never ends.
	/// </summary>
	public float time;
	/// <summary>
	/// Forwarded to StageManager.ChangeHp.
	/// </summary>
	private int _buffUserVal;
	private int _targetGroupVal;

	public int stackCount = 1;
	/// <summary>
	/// Working copies of buffVal1 to buffVal3, so AddForce stacking can grow them without changing
	/// BuffData.
	/// </summary>
	public int[] buffVals = new int[3];

	public BuffData originBuffData { get; private set; }
	public float elapsedTime { get; private set; }

	public Buff(BuffData buffData, DynamicUnit dynamicUnit, int buffUserVal)
	{
		stackCount = 1;
		originBuffData = buffData;
		elapsedTime = 0;
		time = originBuffData.time;
		buffVals[0] = buffData.buffVal1;
		buffVals[1] = buffData.buffVal2;
		buffVals[2] = buffData.buffVal3;
		_dynamicUnit = dynamicUnit;
		_buffUserVal = buffUserVal;
	}

	public void OnBuffFx()
	{
		// The fx-starting block runs only while no kept fx exists, but the shader block below runs
		// on every call.
		if(_buffFx == null)
		{
			FxInfo buffOnFx = originBuffData.onFxInfo;
			// An ID of -1 means no fx is configured.
			if(buffOnFx != null && buffOnFx.GetID() != -1)
			{
				var uiSoldierLauncher	= UIManager.Instance.GetUI<UI_SoldierLauncher>("SoldierLauncher");
				if(uiSoldierLauncher != null && uiSoldierLauncher.BuffIconManager != null)
					uiSoldierLauncher.BuffIconManager.OnFxPlay(this, _dynamicUnit);
			}

			if(_dynamicUnit != null)
			{
				if(!string.IsNullOrEmpty(originBuffData.onAction))
				{
					_dynamicUnit.PlayAction(originBuffData.onAction);
				}
			}

			FxInfo keepingFx = originBuffData.keepFxIfno;
			if(keepingFx != null && keepingFx.GetID() != -1)
			{
				// EACH_UNIT attaches the kept fx to the unit; any other target takes its fx from
				// the UI buff icon manager.
				if(originBuffData.target == BuffTargetType.EACH_UNIT)
				{
					FxParamData keepingFxParamData = new FxParamData();
					keepingFxParamData.isAttach = true;
					_buffFx = FxManager.Instance.PlayFx(keepingFx.originFxBehavoiur, _dynamicUnit, keepingFxParamData);						
				}
				else
				{
					var uiSoldierLauncher	= UIManager.Instance.GetUI<UI_SoldierLauncher>("SoldierLauncher");
					if(uiSoldierLauncher != null && uiSoldierLauncher.BuffIconManager != null)
						_buffFx = uiSoldierLauncher.BuffIconManager.AddBuff(this);
				}
			}

			FxInfo inGameFxInfo = originBuffData.InGameFxInfo;
			if(inGameFxInfo != null && inGameFxInfo.GetID() != -1)
			{
				FxParamData InGameFxParamData = new FxParamData();
				FxManager.Instance.PlayFx(inGameFxInfo.originFxBehavoiur, _dynamicUnit, InGameFxParamData);

			}
		}

		//buff shader
		ShaderInfo shaderInfo = originBuffData.shaderInfo;
		// _shaderParamData is set for any target that has a shader, and OffBuffFx keys its shader
		// reset off it.
		if(shaderInfo != null && shaderInfo.GetID() != -1)
		{
			_shaderParamData = new ShaderParamData();
			_shaderParamData.modelPartsName = "Main";
			_shaderParamData.shaderEffectName = originBuffData.shaderInfo.name;

			if(originBuffData.target == BuffTargetType.ALL_PLAYER || originBuffData.target == BuffTargetType.ALL_STRONGPLAYER)
			{
				var unitList = (UnitList)StageManager.Instance.GetObjListOfType(EObjType.Unit);
				var playerHS = unitList.GetUnitHashSet(EUnitType.Player);

				foreach(ObjBase player in playerHS)
				{
					if(null == player)
						continue;

					var dynamicUnit = (DynamicUnit)player;
					if(originBuffData.target == BuffTargetType.ALL_STRONGPLAYER)
					{
						if(((Player)dynamicUnit).IsStrongSoldier() == false)
							continue;
					}

					var modelProperty = dynamicUnit.GetModelProperty();
					if(modelProperty)
						modelProperty.PlayShader(_shaderParamData);
				}


				var stageBuffSystem = StageManager.Instance.GetStageBuffSystem();
				if (stageBuffSystem) {
					// Removing before adding keeps a single subscription when OnBuffFx is called
					// repeatedly.
					stageBuffSystem.OnBuffFxEvent -= OnBuffFxEvent;
					stageBuffSystem.OnBuffFxEvent += OnBuffFxEvent;
				}
			}
		}

        // Reactivates a kept fx that was hidden.
        if (_buffFx != null && !_buffFx.gameObject.activeSelf) {
            _buffFx.gameObject.SetActive(true);
        }
    }
    /// <summary>
    /// Applies the stored shader to a unit reported by the stage buff system, limited to players,
    /// and to strong players for ALL_STRONGPLAYER.
    /// </summary>
    public void OnBuffFxEvent(DynamicUnit unit) {
        if (_shaderParamData != null) {
            if (unit != null) {
                if (unit.GetUnitType() != EUnitType.Player) {
                    return;
                }

                if (originBuffData.target == BuffTargetType.ALL_STRONGPLAYER) {
                    if (((Player)unit).IsStrongSoldier() == false) {
                        return;
                    }
                }

                var modelProperty = unit.GetModelProperty();
                if (modelProperty)
                    modelProperty.PlayShader(_shaderParamData);
            }
        }
    }

    /// <summary>
    /// Stops the kept fx, plays the off-action, resets the shader on matching players, unsubscribes
    /// from the stage event and removes the UI buff icon.
    /// </summary>
    public void OffBuffFx()
	{
		if(_buffFx != null)
		{
			_buffFx.FxComplete();
		}

		if(_dynamicUnit != null)
		{
			if(originBuffData != null)
			{
				if(!string.IsNullOrEmpty(originBuffData.offAction))
				{
					_dynamicUnit.PlayAction(originBuffData.offAction);				
				}
			}
		}

		if(_shaderParamData != null)
		{
			var unitList = (UnitList)StageManager.Instance.GetObjListOfType(EObjType.Unit);
			if(unitList != null)
			{
				var playerHS = unitList.GetUnitHashSet(EUnitType.Player);

				foreach(ObjBase player in playerHS)
				{
					if(null == player)
						continue;

					var dynamicUnit = (DynamicUnit)player;
					if(originBuffData != null)
					{
						if(originBuffData.target == BuffTargetType.ALL_STRONGPLAYER)
						{
							if(((Player)dynamicUnit).IsStrongSoldier() == false)
								continue;
						}
					}

					var modelProperty = dynamicUnit.GetModelProperty();
					if(modelProperty)
						modelProperty.ResetShader();
				}
			}

			var stageBuffSystem = StageManager.Instance.GetStageBuffSystem();
			if (stageBuffSystem)
				stageBuffSystem.OnBuffFxEvent -= OnBuffFxEvent;			
		}

		var uiSoldierLauncher	= UIManager.Instance.GetUI<UI_SoldierLauncher>("SoldierLauncher");
		if(null != uiSoldierLauncher)
		{
			if(uiSoldierLauncher.BuffIconManager != null)
				uiSoldierLauncher.BuffIconManager.OffBuff(this);
		}
	}

	public void RemoveFx()
	{
		OffBuffFx();
	}

	/// <summary>
	/// Both instant and indefinite buffs report 0. The result goes negative once elapsedTime passes
	/// time.
	/// </summary>
	public float GetRemainTime()
	{
		if(time <= 0)
		{
			return 0;
		}
		else
		{
			return time - elapsedTime;
		}
	}

	public BuffData GetOriginBuffData()
	{
		if(originBuffData == null)
			return null;
		else
			return originBuffData;
	}

	/// <summary>
	/// Stacking restarts the timer and the interval ticks. With AddForce, values {10,0,0} plus
	/// {5,0,0} become {15,0,0}. With AddTime, 5 s plus 5 s gives 10 s from the reset. Other mix
	/// types only raise stackCount.
	/// </summary>
	public void BuffMix(Buff mixBuff)
	{
		stackCount++;
		elapsedTime = 0;
		lastInterval = 0;

		if(originBuffData.mix == BuffMixType.AddForce)
		{
			for(int i = 0; i < 3; i++)
			{
                buffVals[i] += mixBuff.buffVals[i];

            }
		}
		else if(originBuffData.mix == BuffMixType.AddTime)
		{
			time += mixBuff.time;
		}
	}

	public void ProcessElapsedTime(float deltaTime)
	{
		elapsedTime += deltaTime;
	}
	
	public void ProcessBuff (float deltaTime, bool interval, BuffTypeResult[] finalBuffTypeResult)
	{
		ProcessElapsedTime(deltaTime);

		if(originBuffData.interval > 0f)
		{
			// Large deltas fire several ticks in one call. On the first call lastInterval is 0, so
			// a tick fires at once. When interval is false, ticks are consumed without effect.
			while(lastInterval <= elapsedTime)
			{
				lastInterval += originBuffData.interval;
				
				if(interval == true)
					IntervalBuff(finalBuffTypeResult);
			}
		}
	}

	public void IntervalBuff(BuffTypeResult[] finalBuffTypeResult)
	{
		GenerateBuff(false, finalBuffTypeResult);
	}

	public bool IsInstantBuff()
	{
		// Only an exact time of 0 counts as instant.
		if(time == 0f)
			return true;

		return false;
	}

	public bool IsEnd()
	{
		// The -1 check reads the source data, while the end check below uses time as extended by
		// AddTime.
		if(Mathf.Approximately(originBuffData.time, -1f))
			return false;

		if(elapsedTime >= time)
		{
			return true;
		}
        return false;
    }

    public bool IsLoop()
    {
		if(Mathf.Approximately(originBuffData.time, -1f))
			return true;

        return false;
    }

    public void GenerateBuff(bool instant, BuffTypeResult[] finalBuffTypeResult)
	{
		BuffType buffType = originBuffData.buffType;
		switch(buffType)
		{
		case	BuffType.RANDOMDAMAGEALL	:	
                int rand			= Random.RandomRange(0, 100);
                // rand is 0 to 99, so a buffVal3 of 30 fires on 31 to 99, which is a 69% chance.
                if (rand > originBuffData.buffVal3) {
                    int trainingrate 	= finalBuffTypeResult[(int)BuffType.ALLOUT_DMG].buffVal[(int)BuffTypeIdx.VAL1];
                    int dmg				= originBuffData.buffVal2;
                    // A base of 200 with a rate of 25 gives 200 + 50 = 250.
                    int final_dmg		= dmg + (int)((float)dmg * (float)trainingrate/100f);
                    // A fixed 50 is passed where DAMAGEALL passes buffVal3, since buffVal3 here
                    // holds the chance threshold.
                    StageManager.Instance.StartCoroutine(StageManager.Instance.DamageAll(1f, originBuffData.buffVal1, final_dmg, 50f, originBuffData.deadStateType));
                }
                break;
		case	BuffType.DAMAGEALL		:	
			{
				int trainingrate 	= finalBuffTypeResult[(int)BuffType.ALLOUT_DMG].buffVal[(int)BuffTypeIdx.VAL1];
				int dmg				= originBuffData.buffVal2;
				int final_dmg		= dmg + (int)((float)dmg * (float)trainingrate/100f);
				StageManager.Instance.StartCoroutine(StageManager.Instance.DamageAll(1f, originBuffData.buffVal1, final_dmg, originBuffData.buffVal3, originBuffData.deadStateType));
			}
			break;
		case	BuffType.CHANGE_HP		:	StageManager.Instance.ChangeHp(originBuffData.target, _dynamicUnit, _buffUserVal, originBuffData.buffVal1, originBuffData.buffVal2, originBuffData.buffVal3, originBuffData.deadStateType);		
			break;
		case	BuffType.MP_UP:
			{
				UI_SoldierLauncher ui_sl = UIManager.Instance.GetUI<UI_SoldierLauncher>("SoldierLauncher");
				if(ui_sl != null)
					ui_sl.RefillMp((float)(originBuffData.buffVal1 / 100.0f));
			};
			break;
		case	BuffType.ADDSOLDIER:
			{
				// The rate is buffVal1 divided by 100 with the fraction dropped, so 250 gives 2.
				float soldierCountRate = (int)(originBuffData.buffVal1/100f);
				StageManager.Instance.AddSoldierCountByRate(soldierCountRate);
                }
			break;
		case	BuffType.LIGHTNING:

            StageManager.Instance.StartCoroutine(StageManager.Instance.Lightning(originBuffData, EDeadStateType.Normal));

            break;

        case BuffType.BOMB:

            StageManager.Instance.StartCoroutine(StageManager.Instance.Bomb(originBuffData, EDeadStateType.Normal));
            break;
        }

		// Only the instant path starts visuals here; interval ticks leave them alone.
		if(instant == true)
			OnBuffFx();
	}

	public void UseInstantBuff(BuffTypeResult[] finalBuffTypeResult)
	{
		GenerateBuff(true, finalBuffTypeResult);
	}
}
