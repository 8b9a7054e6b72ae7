// 스킬클래스

using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// One use of a skill, run as a timed sequence. PlaySkill resets the per-use state, and
/// UpdateSkill, called each frame, fires the targeting effect, projectiles, damage hits and unit
/// spawns whose delays have passed, then advances the clock. Init must run first so that the effect
/// and sound infos exist. [Serializable] lets Unity store it as a component field.
/// </summary>
[Serializable]
public class Skill
{
    public SkillData skillData;
    public GameObject skillMotion;          // 스킬 모션
    public GameObject projectileMotion;     // 투사체 모션
    public Collider2D damageRange;          // 데미지를 줄 범위

    /// <summary>
    /// Advanced only at the end of UpdateSkill, so entries with delay 0 fire on the first update.
    /// </summary>
    private float _elapsedTime;                 // 경과시간
    private bool _isPlay;

    private DynamicUnit _useUnit;               // 사용자
    private Parts _useUnitParts;                // 사용자

    private DynamicUnit _targetUnit;            // 타겟유닛
    private Vector3 _targetPos;                 // 타겟위치

    /// <summary>
    /// Counts damage entries already applied.
    /// </summary>
    private int _hitNum;                        // 타격번호
    /// <summary>
    /// One flag per skillDamage entry, allocated by PlaySkill, so each entry applies once per use.
    /// </summary>
    private bool[] _hitDamages;                 // 타격 여부

    private FxBehaviour _targetingFx;           // 타겟팅 이펙트
    private bool _isTargetingFx;                // 타겟팅 이펙트 등록되엇는지 여부

    /// <summary>
    /// One flag per projectile entry; a flag is set even when the random roll then skips the shot.
    /// </summary>
    private bool[] _projectileFires;            // 발사체 발사 여부
    private int _projectileNum;                 // 발사체 번호

    /// <summary>
    /// One flag per spawn entry, set before the spawn's random roll.
    /// </summary>
    private bool[] _spawnUnits;                 // 스폰 유닛
    private int _spawnNum;                      // 스폰 유낫번호

    /// <summary>
    /// 스킬 사용
    /// </summary>
    public void PlaySkill(DynamicUnit useUnit, Vector3 targetPos)
    {
        // Resets every per-use field so the same Skill object can be played again. projectileDatas
        // and spawnDatas must be non-null here, while a null skillDamage just yields an empty flag
        // array.
        _isPlay = true;
        _elapsedTime = 0.0f;

        _projectileFires = new bool[skillData.projectileDatas.Length];
        _spawnUnits = new bool[skillData.spawnDatas.Length];
        _hitDamages = new bool[skillData.skillDamage != null ? skillData.skillDamage.Length : 0];

        _projectileNum = 0;
        _spawnNum = 0;
        _hitNum = 0;

        _useUnit = useUnit;
        _useUnitParts = null;
        // Without a status property _useUnitParts stays null, and GenerateSkillDamageInfo then
        // produces 0 damage.
        UnitStatusProperty unitStatusProperty = useUnit.GetUnitStatusProperty();
        if (unitStatusProperty)
        {
            _useUnitParts = unitStatusProperty.GetParts(0);
        }

        _targetUnit = null;
        _targetPos = targetPos;

        // Starts the user's action named in the skill data.
        _useUnit.PlayAction(skillData.actionName);

        _targetingFx = null;
        _isTargetingFx = false;
    }

    public void PlaySkill(DynamicUnit useUnit, DynamicUnit targetUnit)
    {
        _targetUnit = targetUnit;
        // The target's position is read once here; later movement of the target is not followed.
        PlaySkill(useUnit, _targetUnit.transform.position);
    }

    public void ProcessElapsedTime(float deltaTime)
    {
        _elapsedTime += deltaTime;
    }

    /// <summary>
    /// 스킬 사용 체크
    /// </summary>
    /// <returns><c>true</c>, if was skilled, <c>false</c> otherwise.</returns>
    public bool IsPlay()
    {
        return _isPlay;
    }

    public bool IsEnd()
    {
        // A duration of 0 or less ends the skill on its first update.
        if (_elapsedTime >= skillData.duration)
            return true;

        return false;
    }

    /// <summary>
    /// 스킬 사용 업데이트
    /// </summary>
    /// <param name="deltaTime">Delta time.</param>
    public void UpdateSkill(float deltaTime)
    {
        if (!IsPlay())
            return;

        // Clearing _isPlay stops later calls, but the remaining steps of this call still run.
        if (IsEnd())
        {
            _isPlay = false;

            //데미지타입 즉시발동형일 경우 타겟팅 FX 바로 종료 시킴.
            if (_isTargetingFx && !skillData.isProjectile && _targetingFx != null)
                _targetingFx.FxComplete(0);
        }

        // Fires at most once per use, and the comparison is strict: a targetingDelay of 0 fires on
        // the second update, once elapsed time is above 0.
        if (!_isTargetingFx && skillData.targetingDelay < _elapsedTime)
        {
            // 타겟팅 FX 발동
            if (skillData.targetingFx.GetID() > -1)
            {
                FxParamData fxParamData = new FxParamData();
                fxParamData.duration = -1;
                fxParamData.pos = _targetPos;
                _targetingFx = Singleton<FxManager>.Instance.PlayFx(skillData.targetingFx, null, fxParamData);
                // The effect is scaled by the circle radius or the box width (size.x); a radius of
                // 2 gives a scale of (2,2,2).
                if (_targetingFx != null && damageRange != null)
                {
                    _targetingFx.trans.localScale = Vector3.one;
                    if (damageRange.GetType() == typeof(CircleCollider2D))
                        _targetingFx.trans.localScale *= ((CircleCollider2D)damageRange).radius;
                    if (damageRange.GetType() == typeof(BoxCollider2D))
                        _targetingFx.trans.localScale *= ((BoxCollider2D)damageRange).size.x;
                }
                else if (_targetingFx != null)
                {
                    _targetingFx.trans.localScale = Vector3.one;
                }
            }

            _isTargetingFx = true;
        }

        // 투사체 동작
        if (skillData.isProjectile && skillData.projectileDatas != null)
        {
            // Every entry is checked; the fired flags guard entries whose delays come out of
            // order.
            for (int i = 0; i < _projectileFires.Length; i++)
            {
                if (_projectileFires[i])
                    continue;

                if (skillData.projectileDatas[i].projectileDelay > _elapsedTime)
                    continue;

                // The flag and count are set before the random roll, so a failed roll is used up
                // and never retried.
                _projectileFires[i] = true;
                _projectileNum += 1;

                // 발사체 확률적 발동시 확률에 실패시 패스
                if (skillData.projectileDatas[i].isProjectileRandom && skillData.projectileDatas[i].projectileRandomRate < UnityEngine.Random.Range(0, 100))
                    continue;
                    

                // Each projectile is a new root object that carries its own copy of the damage
                // range as a collider.
                GameObject projectileObj = new GameObject();
                projectileObj.name = "Projectile";
                projectileObj.transform.parent = null;

                ProjectileBehaviour projectileBehaviour = projectileObj.AddComponent<ProjectileBehaviour>();
                if (damageRange != null)
                {
                    if (damageRange.GetType() == typeof(CircleCollider2D))
                    {
                        CircleCollider2D circle = ProjectA.Util.CopyComponent((CircleCollider2D)damageRange, projectileObj);
                        circle.radius = ((CircleCollider2D)damageRange).radius;
                        circle.isTrigger = ((CircleCollider2D)damageRange).isTrigger;
                    }

                    if (damageRange.GetType() == typeof(BoxCollider2D))
                    {
                        BoxCollider2D box = ProjectA.Util.CopyComponent((BoxCollider2D)damageRange, projectileObj);
                        box.size = ((BoxCollider2D)damageRange).size;
                        box.offset = ((BoxCollider2D)damageRange).offset;
                        box.isTrigger = ((BoxCollider2D)damageRange).isTrigger;
                    }
                }

                TargetingInfo subtargetInfo = GetSubTarget(skillData.skillTargetType, skillData.projectileDatas[i].targetingInfo, _targetPos);

                // The targeting effect goes to this projectile and the skill drops its reference,
                // so only the first projectile to fire receives it and ClearTargetingFx no longer
                // completes it.
                projectileBehaviour.StartProjectile(skillData.projectileDatas[i], _useUnit, subtargetInfo.pos, projectileMotion, _targetingFx);
                _targetingFx = null;

            }
        }

        // 스킬 데미지 동작
        if (skillData.skillDamage != null)
        {
            // Each damage entry hits once; the hit flags guard entries whose delays come out of
            // order.
            for (int i = 0; i < skillData.skillDamage.Length; i++)
            {
                if (_hitDamages[i])
                    continue;

                if (skillData.skillDamage[i].delay > _elapsedTime)
                    continue;

                // Marked before SkillHit, so an entry is never applied twice, even if the hit
                // finds no targets.
                _hitDamages[i] = true;
                SkillHit(
                    skillData.skillDamage[i].skillDamageType,
                    skillData.skillDamage[i].damageRate,
                    skillData.skillDamage[i].damage,
                    skillData.skillDamage[i].deadStateType,
                    skillData.skillDamage[i].buffIds
                    );

                _hitNum += 1;
            }
        }

        // 스킬 스폰 동작
        if (skillData.spawnDatas != null)
        {
            for (int iData = 0; iData < skillData.spawnDatas.Length; iData++)
            {
                SpawnData spawnData = skillData.spawnDatas[iData];
                if (_spawnUnits[iData])
                    continue;

                if (spawnData.spawnDelay > _elapsedTime)
                    continue;

                // As with projectiles, the entry is used up before its random roll.
                _spawnUnits[iData] = true;
                _spawnNum += 1;

                //유닛 스폰 확률 옵션
                if (spawnData.isSpawnRandom && spawnData.randomRate < UnityEngine.Random.Range(0, 100))
                    continue;

                GameObject spawnUnit = null;
                if (spawnData.spawnUnit != null)
                {
                    spawnUnit = UnityEngine.Object.Instantiate(spawnData.spawnUnit) as GameObject;
                }

                if (spawnUnit)
                {
                    float spwanSoundVolume = spawnData.spwanSoundVolume;
                    // A volume of 0 counts as unset and plays at full volume, 1.0.
                    if (spwanSoundVolume == 0)
                        spwanSoundVolume = 1.0f;
                    Singleton<SoundManager>.Instance.PlaySE(spawnData.spwanSound.GetID(), spwanSoundVolume);
                    DynamicUnit unit = spawnUnit.GetComponent<DynamicUnit>();
                    // The spawn sound has already played; a prefab without a DynamicUnit is
                    // destroyed and skipped.
                    if (unit == null)
                    {
                        ProjectA.Util.Destroy(spawnUnit);
                        continue;
                    }

                    TargetingInfo subtargetInfo = GetSubTarget(skillData.skillTargetType, spawnData.targetingInfo, _targetPos);

                    // The unit is parented under the stage's dynamic-unit root, posed at the
                    // sub-target, then initialised before any status copy or registration.
                    spawnUnit.transform.parent = Singleton<StageManager>.Instance.stage_UnitRoot_DynamicUnits.transform;
                    spawnUnit.transform.position = subtargetInfo.pos;
                    spawnUnit.transform.eulerAngles = subtargetInfo.rot;
                    unit.Init();

                    if (spawnData.isStatusCopy)
                    {
                        UnitStatusProperty unitStatusProperty = unit.GetUnitStatusProperty();
                        if (unitStatusProperty != null)
                        {
                            Parts myParts = unitStatusProperty.GetParts(0);
                            if (myParts != null && _useUnitParts != null)
                            {
                                // Passes the user's in-game status and the spawned part's origin
                                // status to SpawnData.SpecificStatusCopy, only when both parts
                                // exist.
                                SpawnData.SpecificStatusCopy(_useUnitParts.inGameStatus, myParts.GetOrignStatus());
                            }
                        }
                    }


                    Singleton<StageManager>.Instance.AddObj(unit);

                    // With a node name set, the unit either snaps once to that node's pose
                    // (keeping the sub-target pose if the node isn't found) or gets a
                    // TransformCopier that follows the node.
                    if (!string.IsNullOrEmpty(spawnData.refTrans))
                    {
                        if (spawnData.notUseTransformCopier)
                        {
                            Transform trans = Singleton<FxManager>.Instance.SearchFxNode(_useUnit.transform, spawnData.refTrans);
                            if (trans != null)
                            {
                                spawnUnit.transform.position = trans.position;
                                spawnUnit.transform.eulerAngles = trans.eulerAngles;
                            }
                        }

                        else
                        {
                            TransformCopier transformCopier = spawnUnit.AddComponent<TransformCopier>();
                            transformCopier.targetTrans = Singleton<FxManager>.Instance.SearchFxNode(_useUnit.transform, spawnData.refTrans);
                            transformCopier.SetConnectedListener();
                        }
                    }

                    // Activated last, after its pose and registration are set.
                    if (!spawnUnit.activeInHierarchy)
                        spawnUnit.SetActive(true);
                }
            }
        }

        // Delay checks in this call used the time before this frame's delta: with delay 0.1 and
        // steps of 0.05, an entry fires on the third update, when elapsed time reaches 0.1.
        ProcessElapsedTime(deltaTime);
    }

    // 스킬 대미지 정보 만들기
    private DamageInfo GenerateSkillDamageInfo(float damageRate, int damage, EDeadStateType deadStateType)
    {
        // A user without a status property has no parts to roll from: 0 damage, as a projectile
        // without a source roll gets.
        if (_useUnitParts == null)
            return new DamageInfo { damage = 0, deadStateType = deadStateType, damageType = DamageType.Normal };

        // Rolls from the user's origin status and then scales it: a roll of 100 with damageRate 50
        // and flat damage 10 gives (int)(100 × 1.5) + 10 = 160. The damage type is forced to
        // Normal whatever the roll produced.
        bool isChangeAttack = false;
        UnitData unitData = _useUnitParts.GetUnitData();
        if (unitData != null)
            isChangeAttack = unitData.changeAttack;

        DamageInfo damageInfo = _useUnitParts.RandomDamageGenerator(isChangeAttack, deadStateType, _useUnitParts.GetOrignStatus(), BuffOccurResult.empty);
        damageInfo.damage = (int)(damageInfo.damage * (1.0f + ((float)damageRate * 0.01f))) + damage;
        damageInfo.deadStateType = deadStateType;
        damageInfo.damageType = DamageType.Normal;
        return damageInfo;
    }

    /// <summary>
    /// 스킬 타격
    /// </summary>
    private void SkillHit(SkillDamageType skillDamageType, float damageRate, int damage, EDeadStateType deadStateType, int[] buffIds)
    {
        if (!_isPlay)
            return;

        int deadEnemyNum = 0;
        // Moves the shared damage range to the target position, or to the user for non-targeting
        // skills (the target position if there is no user), before collecting overlapping parts.
        if (damageRange != null)
        {
            // DamageRange를 flat하게 다루기 위한 Position
            if(skillData.skillTargetType == SkillTargetType.Targeting)
                damageRange.transform.position = _targetPos;
            else if (skillData.skillTargetType == SkillTargetType.NonTargeting)
            {
                if (_useUnit != null)
                    damageRange.transform.position = _useUnit.transform.position;
                else
                    damageRange.transform.position = _targetPos;
            }
        }
        Parts[] hittableParts = StageManager.GetPartsFromCollider2D(damageRange);
        var buffTartgets = new List<DynamicUnit>();
        // Each overlapping part is hit separately, so a unit with two parts inside the range is
        // damaged twice but added to buffTartgets once.
        for (int i = 0; i < hittableParts.Length; ++i)
        {
            Parts p = hittableParts[i];
            if (p == null)
                continue;

            DynamicUnit targetUnit = p.GetUnitBase();

            // 데미지 상태일 경우
            if (skillDamageType == SkillDamageType.Damage || skillDamageType == SkillDamageType.DamageAndAbsorb)
            {
                // Only enemies take damage, and deadEnemyNum counts each hit after which the
                // target's HP is 0.
                if (targetUnit.IsEnemy(targetUnit.GetCamp(), _useUnit.GetCamp()))
                {
                    if (!buffTartgets.Contains(targetUnit))
                        buffTartgets.Add(targetUnit);

                    DamageInfo damageInfo = GenerateSkillDamageInfo(damageRate, damage, deadStateType);

                    targetUnit.TakeDamage(p.GetPartsIdx(), damageInfo);


                    if (targetUnit.GetHP() == 0)
                        deadEnemyNum += 1;
                }
            }

            // 회복 상태일 경우
            else if (skillDamageType == SkillDamageType.Heal)
            {
                //힐 아군
                if (!targetUnit.IsEnemy(targetUnit.GetCamp(), _useUnit.GetCamp()))
                {
                    if (!buffTartgets.Contains(targetUnit))
                        buffTartgets.Add(targetUnit);

                    DamageInfo damageInfo = GenerateSkillDamageInfo(damageRate, damage, deadStateType);
                    // Healing reuses the damage roll, negated.
                    damageInfo.damage = -damageInfo.damage;

                    targetUnit.TakeDamage(p.GetPartsIdx(), damageInfo, false);
                }
            }
        }

        //흡수일 경우 사용유닛 HP 증가
        if (skillDamageType == SkillDamageType.DamageAndAbsorb)
        {
            // Absorb restores 2% of the user's max HP per counted kill: 3 kills with max HP 500
            // give 0.06 × 500 = 30 HP, applied as negative damage.
            float abortDamageRatio = deadEnemyNum / 100.0f * 2.0f;
            int abortHP = (int)(abortDamageRatio * _useUnit.GetMaxHP());

            if(abortHP > 0)
                _useUnit.TakeDamage(0, new DamageInfo(-abortHP, DamageType.Normal, deadStateType, _useUnit, Vector3.zero, 0), false);
        }


        // 버프 적용 합시다.
        if (buffIds != null)
        {
            // Every collected unit gets every buff id; ids with no data are skipped, and each
            // value comes from the user.
            for (int i = 0; i < buffTartgets.Count; ++i)
            {
                for (int j = 0; j < buffIds.Length; ++j)
                {
                    StageBuffDataHandler buffDH = Singleton<GameDataManager>.Instance.stageBuffDataHandler;
                    StageBuffData stageBuffData = buffDH.GetData(buffIds[j]);
                    if (stageBuffData != null)
                    {
                        int buffVal = stageBuffData.GetBuffUserVal(_useUnit);
                        Singleton<StageManager>.Instance.AddBuff(stageBuffData, buffTartgets[i], buffVal);
                    }
                }
            }
        }
        // Returns the damage range to its parent-relative origin after the hit.
        if (damageRange != null)
            damageRange.transform.localPosition = Vector3.zero;
    }

    /// <summary>
    /// Adds a random offset within ±range on each axis whose range isn't about 0 (Random.Range on
    /// floats includes both ends). Targeting adds the offset and targetingInfo.pos to targetPos in
    /// world space and uses rot as given. NonTargeting rotates the offset into the user's facing,
    /// composes rot with the user's rotation and ignores targetPos. Any other type returns the
    /// TargetingInfo as new TargetingInfo() left it.
    /// </summary>
    public TargetingInfo GetSubTarget(SkillTargetType skillTargetType, TargetingInfo targetingInfo, Vector3 targetPos)
    {
        TargetingInfo subtarget = new TargetingInfo();

        //범위 계산
        Vector3 rangeTarget = Vector3.zero;
        if (!Mathf.Approximately(targetingInfo.range.x, 0))
        {
            rangeTarget.x = UnityEngine.Random.Range(-targetingInfo.range.x, targetingInfo.range.x);
        }
        if (!Mathf.Approximately(targetingInfo.range.y, 0))
        {
            rangeTarget.y = UnityEngine.Random.Range(-targetingInfo.range.y, targetingInfo.range.y);
        }
        if (!Mathf.Approximately(targetingInfo.range.z, 0))
        {
            rangeTarget.z = UnityEngine.Random.Range(-targetingInfo.range.z, targetingInfo.range.z);
        }

        if(skillTargetType == SkillTargetType.Targeting)
        {
            subtarget.pos = targetingInfo.pos + targetPos + rangeTarget;
            subtarget.rot = targetingInfo.rot;
        }

        else if (skillTargetType == SkillTargetType.NonTargeting)
        {
            subtarget.pos = _useUnit.transform.position + _useUnit.transform.TransformDirection(targetingInfo.pos + rangeTarget);
            subtarget.rot = (_useUnit.transform.rotation * Quaternion.Euler(targetingInfo.rot)).eulerAngles;
        }

        return subtarget;
    }

    /// <summary>
    /// 스킬 중지. 타겟팅 fx 정리
    /// </summary>
    public void ClearTargetingFx()
    {
        // Completes only an effect the skill still holds; once a projectile has taken it the field
        // is null and nothing happens. SkillPrefabData calls this from OnDestroy.
        if (_targetingFx != null)
        {
            _targetingFx.FxComplete(0);
            _targetingFx = null;
        }
    }

    /// <summary>
    /// Builds the effect and sound infos from their names for every projectile, its nested spawns
    /// and the top-level spawns, and resolves their ids ahead of play. UpdateSkill reads
    /// spwanSound, so this must run before it; both arrays and every nested spawn array must be
    /// non-null.
    /// </summary>
    public void Init()
    {
        foreach(var projectile in skillData.projectileDatas)
        {
            projectile.projectileFx = new FxInfo(projectile.projectileFxName);
            projectile.explosionFx = new FxInfo(projectile.explosionFxName);
            projectile.projectileFx.GetID();
            projectile.explosionFx.GetID();

            projectile.projectileSound = new SoundInfo(projectile.projectileSoundName);
            projectile.explosionSound = new SoundInfo(projectile.explosionSoundName);
            projectile.projectileSound.GetID();
            projectile.explosionSound.GetID();

            foreach (var spawnData in projectile.spawnDatas)
            {
                spawnData.spwanSound = new SoundInfo(spawnData.spwanSoundName);
                spawnData.spwanSound.GetID();
            }
        }

        foreach(var spawnData in skillData.spawnDatas)
        {
            spawnData.spwanSound = new SoundInfo(spawnData.spwanSoundName);
            spawnData.spwanSound.GetID();
        }
    }
}
