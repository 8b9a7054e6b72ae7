/*
 * Tracks the combat state of one part of a unit and routes damage through it. Init must run first:
 * it binds the owning DynamicUnit and resolves the part's UnitData and its named model and physics
 * parts. InitInGameStatus then builds the origin status and copies it into inGameStatus. Each
 * frame, UpdateParts refreshes the frame-start snapshot and handles death, alive-time expiry,
 * timed revive and HP-driven shader saturation. An attack runs DamageToTarget, then
 * RandomDamageGenerator, then the target's TakeDamage, which reduces the hit through
 * GetHitResultInfo and shows numbers, hit states and a flash. Index 0 is the master part, and dead
 * non-master parts forward damage to it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class Parts
{
	/// <summary>
	/// Index 0 is the master (body) part. DeadParts does nothing for it, TakeDamage gives it its
	/// own damage gate, and it receives hits forwarded from dead parts.
	/// </summary>
	public const int MasterPartsIdx = 0;
	public enum Type { BODY = MasterPartsIdx }
    public const int InvalidIdx = -1;

	public bool noHitFlash;

	public string partsName;

    /// <summary>
    /// Serialized default for whether the part can die. InitInGameStatus copies it into
    /// _enableDead, and for the master part the UnitStatusParamProperty value overrides it.
    /// </summary>
    public bool isEnableDead = true;

	/// <summary>
	/// Names looked up in the unit's ModelProperty during Init; names with no match are skipped.
	/// </summary>
	public string[] connectedModelParts = new string[0];

    public string[] connectedPhysics2DParts = new string[0];

    public PartsReviveType partsReviveType;

	public float reviveTime;

	/// <summary>
	/// Percent of HP given back by Revive; 0 makes Revive return without doing anything.
	/// </summary>
	public int reviveHpRate;

    public EDeadRemainType deadRemainType;

	public Collider2D[] connectedColliders;

    public UnitStatus inGameStatus = new UnitStatus();

	public PartsShaderPropertyChange[] partsShaderPropertyChange = new PartsShaderPropertyChange[0];

	public PartsActions partsActions;

	/// <summary>
	/// Init overwrites this with the UnitStatusParamProperty entry for partsName when one exists. A
	/// value of 0 makes Init load unit data index 10 instead.
	/// </summary>
	public int unitIdx = 0;
	UnitData _unitData = null;

    /// <summary>
    /// Target of the inGameStatus.Copy call at the start of each UpdateParts. IsDead and the
    /// changeAttack cap read this rather than the live status.
    /// </summary>
    UnitStatus _inGameStatusByFrameStart = new UnitStatus();

    /// <summary>
    /// Built by InitInGameStatus from unit data plus part, stage, achievement and wave parameters.
    /// It is the base for every GetFinalStatus lookup and is copied into inGameStatus on init and
    /// revive.
    /// </summary>
    UnitStatus _originStatus = new UnitStatus();

	UnitStatusProperty _unitStatusProperty = null;

	ModelProperty _modelProperty = null;

    Physics2DProperty _physics2DProperty = null;

    float _elapsedReviveTime;

	List<ModelParts> _modelPartsList = new List<ModelParts>();
    List<Physics2DParts> _physics2DPartsList = new List<Physics2DParts>();

	DamageInfo _lastDamageInfo = new DamageInfo();

    /// <summary>
    /// Shared by every part: emission rises to 0.65 by 0.06 s, holds until 0.12 s and falls to 0 at
    /// 0.18 s.
    /// </summary>
    public static AnimationCurve HitFlashCurve = new AnimationCurve(new Keyframe(0.0F, 0.0F), new Keyframe(0.06F, 0.65F), new Keyframe(0.12F, 0.65F), new Keyframe(0.18F, 0.0F));

	DynamicUnit _dynamicUnit = null;

	EDeadStateType _deadStateType = EDeadStateType.Normal;

	bool _initPartsGeneralRenderers = false;

	/// <summary>
	/// Renderers from the first material list of each linked model part, filled once by
	/// InitPartsGeneralRenderers.
	/// </summary>
	List<Renderer> _partsGeneralRenderers = new List<Renderer>();

	Coroutine _hitFlashCoroutine = null;

	/// <summary>
	/// One block reused for every renderer; each setter first reads the renderer's current block
	/// into it.
	/// </summary>
	MaterialPropertyBlock _partsMpb = null;

    int _partsIdx;

	UnitStatusParamProperty _unitStatusParamProperty = null;

	bool _isForceDead = false;

	[System.NonSerialized]
	bool _enableAliveTime = false;

	[System.NonSerialized]
	bool _enableRefreshAttack = false;

	/// <summary>
	/// Set by DeadParts and cleared by InitInGameStatus and Revive. It keeps DeadParts from running
	/// again on every frame the part stays dead.
	/// </summary>
	bool _partsDeadState = false;

    /// <summary>
    /// Runtime death flag. While it is false, IsDead always reports alive and TakeDamage ignores
    /// all hits. ForceDead sets it to true.
    /// </summary>
    [System.NonSerialized]
    bool _enableDead = true;

	public int GetPartsIdx()
	{
		return _partsIdx;
	}

	public DynamicUnit GetUnitBase()
	{
		return _dynamicUnit;
	}

	public UnitData GetUnitData()
	{
		return _unitData;
	}

    public List<Physics2DParts> GetPhysics2DPartsList()
    {
        return _physics2DPartsList;
    }

	public UnitStatus GetInGamStatusByFrameStart()
	{
		return _inGameStatusByFrameStart;
	}

	public bool EnableRefreshAttack()
	{
		return _enableRefreshAttack;
	}

    public bool EnableDead()
    {
        return _enableDead;
    }

	public EDeadStateType GetDeadStateType()
	{
		return _deadStateType;
	}

	public UnitStatus GetIngameStatusByFrameStart()
	{
		return _inGameStatusByFrameStart;
	}

	/// <summary>
	/// UpdateParts counts revive time only while the part is dead. DeadParts clears this flag for
	/// SelfPartsDie parts, so arming before death has no lasting effect for that type.
	/// </summary>
	public void StartRevive()
	{
		_reviveStart = true;
	}

	public bool IsInitPartsGeneralRenderers()
	{
		return _initPartsGeneralRenderers;
	}

	public void Init(UnitBase unitBase, int partsIdx, UnitStatusParamProperty unitStatusParamProperty)
	{
		if(unitBase == null)
			return;

		_partsIdx = partsIdx;
		_unitStatusParamProperty = unitStatusParamProperty;

		// The cast throws if the unit is not a DynamicUnit; all later unit calls go through this
		// field.
		_dynamicUnit = (DynamicUnit)unitBase;

		_unitStatusProperty = _dynamicUnit.GetUnitStatusProperty();

		int DEFAULT_SOLDIER_IDX = 10;

		var unitDataHandler = Singleton<GameDataManager>.Instance.unitDataHandler;
		if(unitDataHandler != null)
		{
			if(_unitStatusParamProperty)
			{
				// A per-part entry keyed by partsName overrides the serialized unitIdx.
				var unitIdxParam = _unitStatusParamProperty.GetUnitIdxParam(partsName);
				if(unitIdxParam != null)
					unitIdx = unitIdxParam.unitIdx;
			}
			
			// unitIdx 0 falls back to DEFAULT_SOLDIER_IDX, which is 10.
			if(unitIdx != 0)
				_unitData = unitDataHandler.GetUnitData(unitIdx);
			else
				_unitData = unitDataHandler.GetUnitData(DEFAULT_SOLDIER_IDX);

			// An index with no data yields an empty UnitData instead of null, so the camp and
			// damage code still get an object.
			if(_unitData == null)
				_unitData = new UnitData();
		}
			
		_modelProperty = unitBase.GetModelProperty();

		if(_modelProperty)
		{
			// Matches are appended to the list, which is not cleared, so each Init call adds them
			// again.
			for(int i = 0; i < connectedModelParts.Length; i++)
			{
				var modelParts = _modelProperty.GetModelPartsByModelPartsName(connectedModelParts[i]);
				if(modelParts != null)
				{
					_modelPartsList.Add(modelParts);
				}
			}
		}

        _physics2DProperty = unitBase.GetPhysics2DProperty();

        if(_physics2DProperty)
        {
            for(int i = 0; i < connectedPhysics2DParts.Length; i++)
            {
                var physics2DParts = _physics2DProperty.GetPhysics2DPartsByPhysics2DPartsName(connectedPhysics2DParts[i]);
                if(physics2DParts != null)
                {
                    _physics2DPartsList.Add(physics2DParts);
                }
            }
        }
	}

	public void InitPartsGeneralRenderers()
	{
		if(_initPartsGeneralRenderers)
			return;
		_partsMpb = new MaterialPropertyBlock();
		for(int i = 0; i < _modelPartsList.Count; i++)
		{
			// Only modelMaterialLists[0] of each model part is collected, so renderers in other
			// lists are never tinted or flashed.
			List<ModelMaterial> modelMaterials = _modelPartsList[i].modelMaterialLists[0];
			for(int j = 0; j < modelMaterials.Count; j++)
			{
				_partsGeneralRenderers.Add(modelMaterials[j].renderer);
			}
		}
		_initPartsGeneralRenderers = true;
	}

	public UnitStatus GetOrignStatus()
	{
		return _originStatus;
	}

	public void InitInGameStatus(StageStatusParam stageStatusParam, AchievementStatusMult achievementStatusMult, DefWaveData defWaveData)
    {
        // Starts from the serialized flag on every call, so a previous ForceDead does not carry
        // over. For the master part, the property's isEnableDead wins.
        _enableDead = isEnableDead;

		UnitStatusParam unitStatusParam = null;
		if(_unitStatusParamProperty)
		{
			unitStatusParam = _unitStatusParamProperty.GetUnitStatusParam(this.partsName);
			if(_partsIdx == 0)
				_enableDead = _unitStatusParamProperty.isEnableDead;
		}

		// A part with no matching entry gets a default UnitStatusParam.
		if(unitStatusParam == null)
			unitStatusParam = new UnitStatusParam();

		// In CastleDefense and Boss modes, the master part takes a clone of the base unit data. It
		// then sets maxHp and power on that clone from the level data's hp and atk.
		if(Singleton<StageManager>.Instance.stageMode == StageMode.CastleDefense
			|| Singleton<StageManager>.Instance.stageMode == StageMode.Boss)
        {
            if(_partsIdx == 0)
            {
                var defUnitLevelData = _dynamicUnit.GetDefUnitLevelData();
				if (defUnitLevelData != null)
				{
					var baseUnitdata = Singleton<GameDataManager>.Instance.unitDataHandler.GetData(defUnitLevelData.unitId);
					if (baseUnitdata != null)
					{
						_unitData = baseUnitdata.Clone();
						_unitData.baseStatus.maxHp = defUnitLevelData.hp;
						_unitData.baseStatus.power = defUnitLevelData.atk;
					}
				}
            }
        }

		_originStatus = new UnitStatus(_unitData.baseStatus, unitStatusParam, stageStatusParam, achievementStatusMult, defWaveData);

		_originStatus.Copy(inGameStatus);

		// The alive-time countdown and attack refresh are enabled only when the starting value is
		// positive; 0 or less disables them.
		if(inGameStatus.aliveTime > 0f)
		{
			_enableAliveTime = true;
		}
		else
		{
			_enableAliveTime = false;
		}

		if(inGameStatus.refreshAttackTime > 0f)
		{
			_enableRefreshAttack = true;
		}
		else
		{
			_enableRefreshAttack = false;
		}

		// Clears the dead, broken, revive and force-dead state so the part starts each run alive.
		_partsDeadState = false;
		_unitStatusProperty.RemoveBrokenParts(this);
		_reviveStart = false;
		_isForceDead = false;
	}

	public void OnNotify_ChangeHp()
	{
		for(int i = 0; i < partsShaderPropertyChange.Length; i++)
		{
			switch(partsShaderPropertyChange[i].partsShaderPropertyChangeType)
			{
			case PartsShaderPropertyChangeType.Saturate:
				// GetCurrentHPRate is scaled by 0.01, so it is read as a percent: 75 gives about
				// 0.25, and 0 HP gives 1.0. Change types other than Saturate are ignored.
				float saturateHPRate = 1.0f - inGameStatus.GetCurrentHPRate() * 0.01f;
				for(int j = 0; j < partsShaderPropertyChange[i].shaderParams.Length; j++)
				{
					SetMaterialFloatProperty(partsShaderPropertyChange[i].shaderParams[j], saturateHPRate);
				}
				break;
			default:
				break;
			}
		}
	}

	public int GetCamp()
	{
		// Camp is 0 when no unit data has been set.
		if (_unitData != null)
			return _unitData.camp;
		return 0;
	}

	public bool IsDead()
	{
        if(!_enableDead)
            return false;

		// Death needs both the frame-start snapshot and the live HP at 0 or below. If a hit drops
		// HP to 0 mid-frame while the snapshot holds 10, IsDead stays false until the next
		// UpdateParts.
		if(_inGameStatusByFrameStart.hp > 0)
			return false;
		if(inGameStatus.hp <= 0)
			return true;

		return false;
	}

    public void DeadParts(int partsIdx)
    {
        // The master part never enters the broken state here. Only other parts are marked,
        // registered as broken and handled by deadRemainType.
        if(partsIdx == 0)
            return;

        _partsDeadState = true;
        _unitStatusProperty.AddBrokenParts(this);

        // SelfPartsDie parts cancel any armed revive when they die.
        if(partsReviveType == PartsReviveType.SelfPartsDie)
            _reviveStart = false;

        // Remove hides the part and disables its colliders. Remain leaves both.
        // RemainWithoutCollider only disables colliders.
        switch(deadRemainType)
        {
            case EDeadRemainType.Remove:
                SetEnableCollider2D(false);
                SetVisible(false);
                break;

            case EDeadRemainType.Remain:
                break;

            case EDeadRemainType.RemainWithoutCollider:
                SetEnableCollider2D(false);
                break;
        }
        
        if(_dynamicUnit != null)
        {
            // The action is named after the part: partsName Arm gives Arm_Die. The AI is then told
            // a part was broken.
            string ACTION_STRING = partsName + "_" + BattleStageActionType.Die.ToString();
            _dynamicUnit.PlayAction(ACTION_STRING);

			AIProperty aiProperty = _dynamicUnit.GetAIProperty();
			if(aiProperty)
			{
				aiProperty.ReactionAI(ReactionType.Parts, "Broken", null);
			}
        }
    }

    public void UpdateAliveTime(float deltaTime)
    {
		if(!_enableAliveTime)
			return;

        inGameStatus.aliveTime -= deltaTime;

        // On expiry the value is clamped to 0 and the part is killed with the Time death type,
        // which also suppresses damage numbers in TakeDamage.
        if(inGameStatus.aliveTime <= 0.0f)
        {
            inGameStatus.aliveTime = 0.0f;
            ForceDead(EDeadStateType.Time, 1.0f);
		}
    }

    public bool IsForceDead()
    {
        return _isForceDead;
    }

	public void ForceDead(EDeadStateType deadStateType = EDeadStateType.Normal, float scoreAmp = 1.0f)
	{
		// Deals the current HP as damage, with defence and block skipped and the hit transition
		// on. Setting _enableDead first lets parts marked as undying be killed.
		int HP = inGameStatus.hp;
		_enableDead = true;
        _isForceDead = true;
		DamageInfo damageInfo = new DamageInfo(HP, DamageType.Normal, deadStateType, null, Vector3.zero, 0, scoreAmp);
		TakeDamage(damageInfo, true, true);
	}

	public void UpdateParts(float deltaTime)
	{
		// The snapshot is refreshed first, so this frame's death check sees damage taken since the
		// previous update.
		inGameStatus.Copy(_inGameStatusByFrameStart);

		if(IsDead())
		{
			if(_partsDeadState == false)
				DeadParts(this._partsIdx);
		}

        // Alive time runs after the death check, so a part killed by expiry reaches DeadParts on
        // the next update.
        UpdateAliveTime(deltaTime);

        if(_reviveStart)
		{
			if(IsDead())
			{
				// The check runs before the increment. With reviveTime 1.0 and 0.25 s frames,
				// elapsed reads 0, 0.25, 0.5, 0.75 and 1.0 (not greater), so revival happens on
				// the sixth dead frame.
				if(_elapsedReviveTime > reviveTime)
				{
                    Revive(this._partsIdx);
				}
				_elapsedReviveTime += deltaTime;
			}
		}

		// Runs every frame, not only when HP changes.
		OnNotify_ChangeHp();
	}

	public void Revive(int partsIdx)
	{
		// A reviveHpRate of 0 disables revival.
		if(this.reviveHpRate == 0)
			return;

		_originStatus.Copy(inGameStatus);
		// Removes the HP that GetHPByRate gives for the remaining percentage: a reviveHpRate of 30
		// subtracts the amount for 70.
		inGameStatus.CalcHP(-inGameStatus.GetHPByRate(100.0f - this.reviveHpRate));
		_partsDeadState = false;
		_elapsedReviveTime = 0.0f;
		_reviveStart = false;
		// Re-enables colliders and visibility whatever the deadRemainType, then unregisters the
		// broken part.
		SetEnableCollider2D(true);
		SetVisible(true);
		_unitStatusProperty.RemoveBrokenParts(this);
	}

	public void BumpReaction(DynamicUnit collisionUnit, Collision2D collision2D, Parts targetParts)
	{
        StageMode stageMode = Singleton<StageManager>.Instance.stageMode;

        // Bounding is skipped in CastleDefense, and also for non-structures when 6 or more pooled
        // effects are busy. Otherwise it plays for collisions with no unit or with a unit of
        // another camp.
        if(stageMode != StageMode.CastleDefense)
        {
			if (Singleton<FxManager>.Instance._fxObjectPoolManager.GetBusyGameObjectCount() < 6
				|| _dynamicUnit.GetUnitType() == EUnitType.Structure)
            {
                if(collisionUnit == null)
                {
                    _dynamicUnit.PlayAction("Bounding");
                }
                else if (collisionUnit.GetCamp() != GetCamp())
                {
                    _dynamicUnit.PlayAction("Bounding");
                }
            }
        }

		float bumpReaction = 1.0f;
		
        if(!IsDead())
			bumpReaction = this.inGameStatus.bump;

		if(targetParts != null && !targetParts.IsDead())
		{
			if(targetParts.inGameStatus.bump > 1f)
				bumpReaction *= targetParts.inGameStatus.bump;
		}

        bumpReaction -= 1.0f;
    }

    private bool IgnoreChangeAttak(BuffOccurResult buffOccurResult)
    {
        // A BERSERKER buff exempts the attacker from the changeAttack HP cap.
        if(buffOccurResult.occurBuffs.Contains(BuffType.BERSERKER))
        {
            return true;
        }
        return false;
    }

	public DamageInfo RandomDamageGenerator(bool changeAtack, EDeadStateType deadStateType, UnitStatus originStatus, BuffOccurResult buffOccurResult)
	{
		// Non-critical damage above 1.05 times the attack without occurrence buffs counts as
		// Strong: attack 100 gives a threshold of about 105.
		float HP_STRONG_DAMAGE = 1.05f;

        int criticalRate = _dynamicUnit.GetFinalStatus(StatusType.CriticalRate, GetOrignStatus(), buffOccurResult);

		bool isCriticalDamage = false;
		// Random.Range(0, 100) on ints returns 0 to 99. A criticalRate of 25 therefore succeeds on
		// 25 of 100 rolls, and 100 or more always crits.
		if(criticalRate > 0 && criticalRate > Random.Range(0, 100))
			isCriticalDamage = true;

		DamageInfo damageInfo = new DamageInfo();

        int exceptBuffATK = _dynamicUnit.GetFinalStatusExceptBuffOccurResult(StatusType.Atk, GetOrignStatus());
        int ATK = _dynamicUnit.GetFinalStatus(StatusType.Atk, GetOrignStatus(), buffOccurResult);

		damageInfo.deadStateType = deadStateType;
		damageInfo.attackUnit = _dynamicUnit;

		if(isCriticalDamage)
        {
            int criticalDamageRate = _dynamicUnit.GetFinalStatus(StatusType.CriticalDamageRate, GetOrignStatus(), buffOccurResult);

            // The roll is scaled by criticalDamageRate times 0.0001: a roll of 150 with rate 100
            // gives about 1.5, so attack 200 deals about 300.
            float CRITPART_RAND = Random.Range(originStatus.minCriticalDamage, originStatus.maxCriticalDamage + 1) * criticalDamageRate * 0.0001f;
			int criticalDamage = (int)(ATK * CRITPART_RAND);

			damageInfo.damageType = DamageType.Critical;
			damageInfo.damage = criticalDamage;
		}
		else
		{
			int strongDamage = (int)(exceptBuffATK * HP_STRONG_DAMAGE);

			damageInfo.standardStrongDamage = strongDamage;

			// With changeAttack, attack is capped at this attacking part's own frame-start HP:
			// attack 200 against HP 50 becomes 50 before the roll.
			if(changeAtack && !IgnoreChangeAttak(buffOccurResult))
			{
				if(ATK > _inGameStatusByFrameStart.hp)
					ATK = _inGameStatusByFrameStart.hp;
			}

            int normalDamageRate = _dynamicUnit.GetFinalStatus(StatusType.NormalDamageRate, GetOrignStatus(), buffOccurResult);;
            // Uses the same scaling as the critical roll. Only this path sets
            // standardStrongDamage, which GetHitResultInfo compares against later.
            float NORMAL_DMG_RAND = Random.Range(originStatus.minNormalDamage, originStatus.maxNormalDamage + 1) * normalDamageRate * 0.0001f;
			int normalDamage = (int)(ATK * NORMAL_DMG_RAND);
			if(normalDamage > strongDamage)
				damageInfo.damageType = DamageType.Strong;
			else
				damageInfo.damageType = DamageType.Normal;

			damageInfo.damage = normalDamage;
		}

		return damageInfo;
	}

    public bool IsDamageBlock(UnitStatus originStatus, BuffOccurResult buffOccurResult)
    {
        int block = _dynamicUnit.GetFinalStatus(StatusType.Block, GetOrignStatus(), buffOccurResult);
        bool isDamageBlock = false;
        // Uses the same percent roll as critical hits: block 40 succeeds when the roll is 0 to 39.
        if(block > 0 && block > Random.Range(0, 100))
            isDamageBlock = true;

        return isDamageBlock;
    }

	public bool DamageToTarget(DynamicUnit target, Collision2D collision2D, Parts targetParts)
	{
		if(target == null)
			return false;

		if(targetParts == null)
			return false;

		// Hits on a dead master part or on a unit that is not an enemy deal nothing and return
		// false.
		if ((targetParts.GetPartsIdx() == 0) && targetParts.IsDead())
			return false;

        if(!target.IsEnemy(this.GetCamp(), targetParts.GetCamp()))
            return false;

        EDeadStateType deadStateType = EDeadStateType.Normal;

        var unitBuffList = _dynamicUnit.GetUnitBuffList();
        var buffOccurResult = unitBuffList.GetBuffOccurResult(BuffOccurType.Attack);

		bool changeAttack = false;
		// The attacker's unit data supplies changeAttack and the death type; without it, both keep
		// their defaults.
		if(_unitData != null)
		{
			changeAttack = _unitData.changeAttack;
			deadStateType = _unitData.deadStateType;
		}

        DamageInfo damageInfo = RandomDamageGenerator(changeAttack, deadStateType, GetOrignStatus(), buffOccurResult);

        // Needs at least one contact; the first contact is taken as the hit position.
        Vector3 parentsAttackPos = new Vector3(collision2D.contacts[0].point.x, collision2D.contacts[0].point.y, 0.0f);
        Vector3 targetPos = target.transform.position;

        Vector3 dir = targetPos - parentsAttackPos;
        Vector3 hitLocalPos = Vector3.zero;

        // Only non-Player targets convert the hit into local space. For a Player, hitLocalPos
        // stays zero, so the direction is always reversed. For other targets, a hit above the
        // local origin keeps the contact-to-target direction.
        if(target.GetUnitType() != EUnitType.Player)
            hitLocalPos = target.transform.InverseTransformPoint(parentsAttackPos);

        dir.z = 0.0f;

        // A contact exactly at the target's position leaves damageDirection unset.
        if(dir != Vector3.zero)
        {
            if(hitLocalPos.y > 0)
                damageInfo.damageDirection = dir;
            else
                damageInfo.damageDirection = -dir;
        }

        return targetParts.TakeDamage(damageInfo);
	}

    public HitResultInfo GetHitResultInfo(DamageInfo damageInfo, bool ignoreDefence = false)
    {
        HitResultInfo hitResultInfo = new HitResultInfo();

        // Negative damage is a heal and bypasses block and defence.
        if(damageInfo.damage < 0)
        {
            hitResultInfo.hitResultType = HitResultType.Heal;
            hitResultInfo.deadStateType = damageInfo.deadStateType;
            hitResultInfo.damage = damageInfo.damage;
        }
        else
        {
			var unitBuffList = _dynamicUnit.GetUnitBuffList();
			var buffOccurResult = unitBuffList.GetBuffOccurResult(BuffOccurType.Hit);

            hitResultInfo.deadStateType = damageInfo.deadStateType;

			// ignoreDefence skips both the block roll and defence. A block sets damage to 0.
			if (IsDamageBlock(GetOrignStatus(), buffOccurResult) && !ignoreDefence)
			{
				hitResultInfo.hitResultType = HitResultType.Block;
				hitResultInfo.damage = 0;
			}
			else
			{
                int def = _dynamicUnit.GetFinalStatus(StatusType.Def, GetOrignStatus(), buffOccurResult);
                // Defence is a percentage: def 25 turns 200 into 150, and def 100 or more gives 0
                // or less.
                if(def > 0 && !ignoreDefence)
                    hitResultInfo.damage = (int)(damageInfo.damage - (damageInfo.damage * ((float)def * 0.01f)));
                else
					hitResultInfo.damage = damageInfo.damage;

                // Critical is checked first. Special damage reduced to 0 becomes a Miss.
                if(damageInfo.IsCriticalDamageDamage())
                {
					hitResultInfo.hitResultType = HitResultType.Critical;
			    }
			    else if(damageInfo.damageType == DamageType.Special)
                {
					if(hitResultInfo.damage == 0)
						hitResultInfo.hitResultType = HitResultType.Miss;
					else
						hitResultInfo.hitResultType = HitResultType.Special;
			    }
			    else
			    {
				    // The threshold was set before defence, so a 110 hit against threshold 105
				    // with def 50 becomes 55 and is shown as Normal.
				    if(hitResultInfo.damage >= damageInfo.standardStrongDamage)
						hitResultInfo.hitResultType = HitResultType.Strong;
					else
						hitResultInfo.hitResultType = HitResultType.Normal;
			    }
			}
        }

        return hitResultInfo;
    }

	public DamageInfo GetLastDamageInfo()
	{
		return _lastDamageInfo;
	}

    public bool TakeDamage(DamageInfo damageInfo, bool transition = true, bool ignoreDefence = false)
    {
        // Guards run in order. Undying parts ignore hits, and non-master parts ignore hits once
        // the unit is dead. A dead non-master part forwards the hit to the master part through the
        // unit, while a dead master returns false.
        if(!this.EnableDead())
        {
            return false;
        }

		if(this._partsIdx != 0 && _dynamicUnit.IsDead())
		{
			return false;
		}
		
        if(this.IsDead())
        {
            if(this._partsIdx != Parts.MasterPartsIdx)
                return _dynamicUnit.TakeDamage(Parts.MasterPartsIdx, damageInfo, transition, ignoreDefence);

            return false;
        }

        // The unit status property can close the master part to direct damage.
        if(this._partsIdx == Parts.MasterPartsIdx && !_unitStatusProperty.EnableDamageMasterParts())
        {
            return false;
        }

        // Recorded before the result is computed, so GetLastDamageInfo also reflects blocked and
        // missed hits.
        _lastDamageInfo = damageInfo;
        _deadStateType = damageInfo.deadStateType;

        HitResultInfo hitResultInfo = GetHitResultInfo(damageInfo, ignoreDefence);

		// Heals carry negative damage, so this adds HP.
		inGameStatus.CalcHP(-hitResultInfo.damage);

		// A Miss skips all hit reactions. A Block rewrites the death type to Block on the result,
		// on the part and on the caller's DamageInfo.
		if(hitResultInfo.hitResultType == HitResultType.Miss)
        {
            transition = false;
        }
		else if (hitResultInfo.hitResultType == HitResultType.Block)
		{
			hitResultInfo.deadStateType = _deadStateType = damageInfo.deadStateType = EDeadStateType.Block;
		}

        // Damage numbers appear only for the master part. For other camps they show every result
        // except Block and Time deaths. For the player's camp they show only heals and blocks, and
        // in CastleDefense heals on the wave gate are hidden.
        if(this._partsIdx == Parts.MasterPartsIdx)
        {
			if(Singleton<PlayDataManager>.Instance.PlayerCamp != this.GetCamp() && _deadStateType != EDeadStateType.Time)
			{
				if(hitResultInfo.hitResultType != HitResultType.Block)
					Singleton<UIManager>.Instance.CreateDamage(_dynamicUnit.gameObject, hitResultInfo);
			}
			else
			{
				if(hitResultInfo.hitResultType == HitResultType.Heal || hitResultInfo.hitResultType == HitResultType.Block)
				{
					if (Singleton<PlayDataManager>.Instance.PlayerCamp == this.GetCamp() && _deadStateType != EDeadStateType.Time)
					{
						if (Singleton<StageManager>.Instance.stageMode == StageMode.CastleDefense)
						{
							if(!(_dynamicUnit == Singleton<StageManager>.Instance.GetWaveGate() && hitResultInfo.hitResultType == HitResultType.Heal))
								Singleton<UIManager>.Instance.CreateDamage(_dynamicUnit.gameObject, hitResultInfo);
						}
						else
						{
							Singleton<UIManager>.Instance.CreateDamage(_dynamicUnit.gameObject, hitResultInfo);
						}
					}
				}
			}
            if(transition)
            {
                var actionProperty = _dynamicUnit.GetActionProperty();
                if(actionProperty != null)
                {
                    actionProperty.SetExtraTrans(_dynamicUnit.transform.position, _dynamicUnit.transform.rotation);
                }

                // The Hit state is entered only while HP stays above 0.
                if(inGameStatus.hp > 0)
                    _dynamicUnit.TransitionState(EUnitState.Hit, false);

				if(hitResultInfo.hitResultType != HitResultType.Block && hitResultInfo.hitResultType != HitResultType.Heal)
					HitFlash();
            }
        }
        else
        {
            if(transition)
            {
                // Non-master parts play an action named partsName_Hit instead of changing the
                // unit's state.
                string ACTION_STRING = null;
                ACTION_STRING = this.partsName + "_" + BattleStageActionType.Hit.ToString();

                var actionProperty = _dynamicUnit.GetActionProperty();
                if(actionProperty != null)
                {
                    actionProperty.SetExtraTrans(_dynamicUnit.trans.position, _dynamicUnit.trans.rotation);
                }
                _dynamicUnit.PlayAction(ACTION_STRING);

				if(hitResultInfo.hitResultType != HitResultType.Block && hitResultInfo.hitResultType != HitResultType.Heal)
					HitFlash();
            }
        }

        // True means the hit was applied, including blocks, misses and heals.
        return true;
    }

    public void SetMaterialColorProperty(string propertyName, Color color)
    {
        if(_initPartsGeneralRenderers == false)
            InitPartsGeneralRenderers();

		for(int i = 0; i < _partsGeneralRenderers.Count; i++)
		{
			// Reading the current block before setting one value keeps the other values already
			// set on that renderer.
			_partsGeneralRenderers[i].GetPropertyBlock(_partsMpb);
			_partsMpb.SetColor(propertyName, color);
			_partsGeneralRenderers[i].SetPropertyBlock(_partsMpb);
		}
	}

	public void SetMaterialFloatProperty(string propertyName, float value)
	{
		if(_initPartsGeneralRenderers == false)
			InitPartsGeneralRenderers();
		// Uses the same read-then-set pattern as SetMaterialColorProperty.
		for(int i = 0; i < _partsGeneralRenderers.Count; i++)
		{
			_partsGeneralRenderers[i].GetPropertyBlock(_partsMpb);
			_partsMpb.SetFloat(propertyName, value);
			_partsGeneralRenderers[i].SetPropertyBlock(_partsMpb);
		}
	}

	public void SetVisible(bool visible)
	{
        // Model parts are toggled by index through the unit's ModelProperty; nothing happens
        // without one.
        if(_modelProperty)
        {
			for(int i = 0; i < _modelPartsList.Count; i++)
			{
                _modelProperty.SetVisible(_modelPartsList[i].modelPartsIdx, visible);
			}
        }
	}

    public void SetEnableCollider2D(bool enable)
    {
        // Colliders are toggled by physics part index; nothing happens without a
        // Physics2DProperty.
        if(_physics2DProperty)
        {
			for(int i = 0; i < _physics2DPartsList.Count; i++)
			{
                _physics2DProperty.SetEnablePhysics(_physics2DPartsList[i].physics2DPartsIdx, enable);
			}
        }
    }

	public void RefreshAttackTime()
	{
		// Restores the attack refresh timer to its starting value.
		inGameStatus.refreshAttackTime = _originStatus.refreshAttackTime;
	}

	public void SetAliveTime(bool enable, float aliveTime)
	{
		// Overrides the flag set by InitInGameStatus, so even an aliveTime of 0 can be enabled; it
		// then expires on the next update.
		_enableAliveTime = enable;
		inGameStatus.aliveTime = aliveTime;
	}

	public void SetInGameStatusFromUnitStatusVariation()
	{
		var beforeMaxHP = inGameStatus.maxHp;

		inGameStatus.maxHp = _dynamicUnit.GetFinalStatusExceptBuffOccurResult(StatusType.MaxHP, GetOrignStatus());
        inGameStatus.power = _dynamicUnit.GetFinalStatusExceptBuffOccurResult(StatusType.Atk, GetOrignStatus());
        inGameStatus.defence = _dynamicUnit.GetFinalStatusExceptBuffOccurResult(StatusType.Def, GetOrignStatus());
        inGameStatus.block = _dynamicUnit.GetFinalStatusExceptBuffOccurResult(StatusType.Block, GetOrignStatus());
        inGameStatus.criticalRate = _dynamicUnit.GetFinalStatusExceptBuffOccurResult(StatusType.CriticalRate, GetOrignStatus());
        inGameStatus.criticalDamageRate = _dynamicUnit.GetFinalStatusExceptBuffOccurResult(StatusType.CriticalDamageRate, GetOrignStatus());
        inGameStatus.normalDamageRate = _dynamicUnit.GetFinalStatusExceptBuffOccurResult(StatusType.NormalDamageRate, GetOrignStatus());

		// Stats are recomputed without occurrence buffs. A raised max HP raises current HP by the
		// same amount: max 100 to 150 takes HP 40 to 90. A lowered max HP passes no change here.
		var incHP = inGameStatus.maxHp - beforeMaxHP;

		if(incHP > 0)
			inGameStatus.CalcHP(incHP);

		inGameStatus.CalcHP(0);
	}

	public void ReturnHitFlash()
	{
		if(_initPartsGeneralRenderers == false)
			InitPartsGeneralRenderers();
		for(int i = 0; i < _partsGeneralRenderers.Count; i++)
		{
			_partsGeneralRenderers[i].GetPropertyBlock(_partsMpb);
			// Black emission ends any flash colour on every renderer.
			_partsMpb.SetColor("_EmissionColor", Color.black);
			_partsGeneralRenderers[i].SetPropertyBlock(_partsMpb);
		}
	}

	public void HitFlash()
	{
		if(_dynamicUnit == null)
			return;
		if(_modelProperty == null)
			return;

		// A running flash is stopped and cleared before a new one starts, so rapid hits restart
		// the curve from zero.
		if(_hitFlashCoroutine != null) {
			_dynamicUnit.StopCoroutine(_hitFlashCoroutine);
			_hitFlashCoroutine = null;
			ReturnHitFlash();
		}

		// The coroutine runs on the owning unit's MonoBehaviour.
		_hitFlashCoroutine = _dynamicUnit.StartCoroutine(_HitFlash());
	}

	public IEnumerator _HitFlash()
	{
		// For noHitFlash parts, HitFlash has already cleared any earlier flash, but no new one is
		// shown.
		if(noHitFlash)
			yield break;

		float hitFlashTime = 0.3f;
		float elapsedTime = 0f;
		Color color = new Color();

		while(elapsedTime < hitFlashTime)
		{
			float val = HitFlashCurve.Evaluate(elapsedTime);
			color.r = val;
			color.g = val;
			color.b = val;
			SetMaterialColorProperty("_EmissionColor", color);
			// Time advances by TimeManager.GetDeltaTime, and emission is reset once 0.3 s has
			// passed.
			elapsedTime += TimeManager.GetDeltaTime();
			yield return null;
		}
		ReturnHitFlash();
	}

	/// <summary>
	/// Set by StartRevive and cleared by InitInGameStatus, by Revive, and by DeadParts for
	/// SelfPartsDie parts.
	/// </summary>
	bool _reviveStart = false;

	[System.Serializable]
	public class PartsShaderPropertyChange
	{
		public PartsShaderPropertyChangeType partsShaderPropertyChangeType;

		/// <summary>
		/// Shader property names that each receive the saturation value computed in
		/// OnNotify_ChangeHp.
		/// </summary>
		public string[] shaderParams;
	}

	[System.Serializable]
	public class PartsActions
	{
		public string hit;
		public string die;
		public string revive;
	}
}
