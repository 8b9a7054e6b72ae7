/*
 * Fires one projectile from a source unit toward a point, times its explosion, applies its
 * scheduled damage, heal and buff hits, spawns follow-up units, and then destroys itself.
 * StartProjectile snapshots the source's status, rolls its damage once and resolves buff values,
 * then starts a tween motion, the flight fx and sound, and the co_projectile coroutine. The
 * coroutine counts time from launch, explodes once the flight time has passed, and fires each hit
 * and spawn entry when its delay after that moment is reached. Each hit goes through
 * ProjectileHit, which scales the launch-time damage roll with GenerateProjectileDamageInfo for
 * every unit part inside the projectile's collider.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class ProjectileBehaviour : MonoBehaviourExtend
{
	private ProjectileData _projectileData;

	private DynamicUnit _srcUnit;
	private DynamicUnit _destUnit;
	private Collider2D _damageRange;
	/// <summary>
	/// Rolled once at launch, so every hit of this projectile scales the same base roll; null when
	/// the source has no status parts, which makes all hits deal only zero damage.
	/// </summary>
	private DamageInfo _srcDamageInfo;
	private int _srcCamp;

	private LTweenMotionController _lTweenMotionController = new LTweenMotionController();
	
	/// <summary>
	/// Copy of the source's in-game status taken at launch; spawned units copy power from it even
	/// if the source changes or dies later.
	/// </summary>
	private UnitStatus _srcStatus = new UnitStatus();

	/// <summary>
	/// One array per skillDamage entry, in the same order, holding a user value for each of that
	/// entry's buff ids; ProjectileHit pairs them by index.
	/// </summary>
	private List<int[]> _buffUserValsList = new List<int[]>();

	public void StartProjectile(ProjectileData projectileData, DynamicUnit srcUnit, Vector3 targetPos, GameObject pfProjectileMotion, FxBehaviour targetingFx)
	{
		if (pfProjectileMotion == null)
		{
			return;
		}

		var lTweenMotionInstance = GameObject.Instantiate(pfProjectileMotion) as GameObject;
		if(lTweenMotionInstance == null)
		{
			return;
		}

		var lTweenMotion = lTweenMotionInstance.GetComponent<LTweenMotion>();
		if(lTweenMotion == null)
		{
			return;
		}

		lTweenMotionInstance.transform.parent = this.transform;

		// Init runs before the instance's tween is read and driven below.
		lTweenMotion.Init();

		_projectileData = projectileData;

		_projectileData.projectileFx.GetID();
		_projectileData.explosionFx.GetID();
		_projectileData.projectileSound.GetID();
		_projectileData.explosionSound.GetID();

		_damageRange = GetComponent<Collider2D>();

		if (_damageRange)
		{
			// Kept disabled; ProjectileHit only reads its overlap area through
			// StageManager.GetPartsFromCollider2D.
			_damageRange.enabled = false;
		}

		_srcUnit = srcUnit;
		_srcCamp = srcUnit.GetCamp();
		_srcDamageInfo = null;

		var srcUnitStatusProperty = srcUnit.GetUnitStatusProperty();
		if(srcUnitStatusProperty != null)
		{
			var srcUnitParts = srcUnitStatusProperty.GetParts(0);
			if(srcUnitParts != null)
			{
				srcUnitParts.inGameStatus.Copy(_srcStatus);

				var changeAttack = false;
				var unitData = srcUnitParts.GetUnitData();
				if(unitData != null)
				{
					changeAttack = unitData.changeAttack;
				}

				// Damage is generated from the source's origin status with no buff result, and the
				// changeAttack flag falls back to false when the unit has no unit data.
				_srcDamageInfo = srcUnitParts.RandomDamageGenerator(changeAttack, EDeadStateType.Normal, srcUnitParts.GetOrignStatus(), BuffOccurResult.empty);
			}
		}

		for (var i = 0; i < _projectileData.skillDamage.Length; i++)
		{
			var buffIds = _projectileData.skillDamage[i].buffIds;
			if (buffIds != null)
			{
				// Slot j stays 0 when buff id j has no stage buff data.
				var buffUserVals = new int[buffIds.Length];
				_buffUserValsList.Add(buffUserVals);
				for (var j = 0; j < buffIds.Length; j++)
				{
					var stageBuffDataHandler = GameDataManager.Instance.stageBuffDataHandler;
					var stageBuffData = stageBuffDataHandler.GetData(buffIds[j]);
					if (stageBuffData != null)
					{
						var userVal = stageBuffData.GetBuffUserVal(_srcUnit);
						buffUserVals[j] = userVal;
					}
				}
			}
			else
			{
				// An empty array keeps the list aligned with skillDamage, so index i still matches
				// entry i.
				var buffUserVals = new int[0];
				_buffUserValsList.Add(buffUserVals);
			}
		}

		if (lTweenMotion.dynamic == false)
		{
			// A non-dynamic motion returns here, before the fx, sound, motion and coroutine are
			// started, so co_projectile never runs for it.
			return;
		}

		var lTweenDynamic = lTweenMotion.GetLastTween() as LTweenDynamic;

		var speedOfs = 0.0f;
		// speedRandom 2 with speed 10 gives a tween speed between 8 and 12.
		if (!Mathf.Approximately(_projectileData.speedRandom, 0.0f))
		{
			speedOfs = UnityEngine.Random.Range(-_projectileData.speedRandom, _projectileData.speedRandom);
		}
		lTweenDynamic.speed = _projectileData.speed + speedOfs;

		// Writes into the caller's ProjectileData object, so the value stays on that shared data
		// after this call.
		projectileData.projectileFxParamData.duration = -1.0f;

		var projectileFx = Singleton<FxManager>.Instance.PlayFx(_projectileData.projectileFx, srcUnit, projectileData.projectileFxParamData);
		if (projectileFx != null)
		{
			// The projectile starts where the fx spawned and then carries the fx as a child.
			gameObject.transform.position = projectileFx.trans.position;
			projectileFx.transform.parent = this.trans;
		}

		// Measured from the fx spawn position, so distance and flight time use the real start
		// point.
		var dir = targetPos - gameObject.transform.position;

		var distance = dir.magnitude;

		if (_projectileData.isProjectileFxRotateToTarget)
		{
			dir.z = 0.0f;
			var rot = Quaternion.LookRotation(dir, -Vector3.forward);
			// Zeroing x and y leaves only the z and w components, a turn about the z axis in the
			// 2D plane.
			rot.x = 0.0f;
			rot.y = 0.0f;
			gameObject.transform.rotation = rot;
			if (projectileFx != null)
			{
				// The fx is reset to world identity so only the parent projectile is turned toward
				// the target.
				projectileFx.trans.rotation = Quaternion.identity;
			}
		}

		var soundVolume = _projectileData.projectileSoundVolume;
        // A volume of 0 is read as "not set" and played at full volume.
        if(soundVolume == 0.0f)
        {
            soundVolume = 1.0f;
        }
        Singleton<SoundManager>.Instance.PlaySE(_projectileData.projectileSound.GetID(), soundVolume);

		var lTweenMotionDynamicTarget = new LTweenDynamicTarget(targetPos, 0.0f);
		_lTweenMotionController.StartMotion(lTweenMotion, gameObject, lTweenMotionDynamicTarget);

		var explosionDelayRandom = 0.0f;
		if (projectileData.explosionDelayRandom > 0.0f)
		{
			explosionDelayRandom = UnityEngine.Random.Range(0.0f, projectileData.explosionDelayRandom);
		}

		// Flight time plus explosion delay: distance 10, speed 5, explosionDelay 0.5 and a random
		// roll of 0.2 give 2.7 seconds until the explosion.
		var projectileDuration = distance / _projectileData.speed + projectileData.explosionDelay + explosionDelayRandom;
		StartCoroutine(co_projectile(projectileDuration, projectileFx, targetingFx));
	}

	public void StartProjectile(ProjectileData projectileData, DynamicUnit srcUnit, DynamicUnit destUnit, GameObject pfProjectileMotion, FxBehaviour targetingFx)
	{
		// Only the target's position at launch is used; the projectile does not follow the unit
		// afterward.
		_destUnit = destUnit;
		StartProjectile(projectileData, srcUnit, destUnit.transform.position, pfProjectileMotion, targetingFx);
	}

	/// <summary>
	/// Per-frame driver: explodes once at projectileDuration, runs hits and spawns relative to that
	/// moment, and destroys the projectile after afterDuration more seconds.
	/// </summary>
	private IEnumerator co_projectile(float projectileDuration, FxBehaviour projectileFx, FxBehaviour targetingFx)
	{
		var hitNum = 0;
		var spawnNum = 0;

		var elapsedTime = 0.0f;
		var totalDuration = projectileDuration + _projectileData.afterDuration;
		var explosion = false;

		// Loops until both the explosion has happened and totalDuration has passed, so the
		// explosion still fires even if afterDuration is negative.
		while (elapsedTime <= totalDuration || explosion == false)
		{
			if (explosion == false && elapsedTime >= projectileDuration)
			{
				if (targetingFx != null)
				{
					targetingFx.FxComplete(0.0f);
				}

				if (projectileFx != null && projectileFx.IsPlaying())
				{
					projectileFx.FxComplete(_projectileData.projectileRemoveDelay);
				}

				Singleton<FxManager>.Instance.PlayFx(_projectileData.explosionFx, transform.position, transform.rotation);

				{
					var soundVolume = _projectileData.explosionSoundVolume;
					if (soundVolume == 0.0f)
					{
						soundVolume = 1.0f;
					}

					Singleton<SoundManager>.Instance.PlaySE(_projectileData.explosionSound.GetID(), soundVolume);
				}

				explosion = true;
			}

			if (_projectileData.skillDamage != null)
			{
				// hitNum counts the entries fired so far, and the scan resumes from it on each
				// frame.
				for (var i = hitNum; i < _projectileData.skillDamage.Length; i++)
				{
					// An entry with delay 0.3 and projectileDuration 2.7 fires on the first frame
					// where elapsed time reaches 3.0.
					if(_projectileData.skillDamage[i].delay + projectileDuration <= elapsedTime)
					{
						ProjectileHit(_projectileData.skillDamage[i].skillDamageType, _projectileData.skillDamage[i].damageRate, _projectileData.skillDamage[i].damage, _projectileData.skillDamage[i].deadStateType, _projectileData.skillDamage[i].buffIds, _buffUserValsList[i]);
						hitNum += 1;
					}
				}
			}

			if (_projectileData.spawnDatas != null)
			{
				for (var i = spawnNum; i < _projectileData.spawnDatas.Length; i++)
				{
					if(_projectileData.spawnDatas[i].spawnDelay + projectileDuration <= elapsedTime)
					{
						// Counted before the random roll, so an entry that fails its roll is not
						// retried on later frames.
						spawnNum += 1;

						var isSpawnRandom = _projectileData.spawnDatas[i].isSpawnRandom;
						if(isSpawnRandom)
						{
							var randomRate = _projectileData.spawnDatas[i].randomRate;
							// Range(0, 100) yields 0 to 99 and the entry is skipped when the roll
							// exceeds randomRate: a rate of 30 passes rolls 0 to 30, which is 31
							// of 100.
							var nextRandom = UnityEngine.Random.Range(0, 100);
							if(randomRate < nextRandom)
							{
								continue;
							}
						}

						var projectileUnitGameObject = GameObject.Instantiate(_projectileData.spawnDatas[i].spawnUnit) as GameObject;
						if(projectileUnitGameObject)
						{
							{
								var soundVolume = _projectileData.spawnDatas[i].spwanSoundVolume;
								if (soundVolume == 0.0f)
								{
									soundVolume = 1.0f;
								}

								Singleton<SoundManager>.Instance.PlaySE(_projectileData.spawnDatas[i].spwanSound.GetID(), soundVolume);
							}

							var projectileUnit = projectileUnitGameObject.GetComponent<DynamicUnit>();
							if (projectileUnit == null)
							{
								// A prefab with no DynamicUnit is discarded without being added to
								// the stage.
								ProjectA.Util.Destroy(projectileUnitGameObject);
								
								continue;
							}

							projectileUnitGameObject.transform.parent = Singleton<StageManager>.Instance.stage_UnitRoot_DynamicUnits.transform;

							// Targeting mode places the unit at the projectile's current position
							// plus the entry's offset and random range.
							var newTargetPos = GetSubTarget(SkillTargetType.Targeting, _projectileData.spawnDatas[i].targetingInfo, transform.position);
							projectileUnitGameObject.transform.parent = Singleton<StageManager>.Instance.stage_UnitRoot_DynamicUnits.transform;
							projectileUnitGameObject.transform.position = newTargetPos.pos;
							projectileUnitGameObject.transform.eulerAngles = newTargetPos.rot;

							projectileUnit.Init();
							var isStatusCopy = _projectileData.spawnDatas[i].isStatusCopy;
							if(isStatusCopy)
							{
								var unitStatusProperty = projectileUnit.GetUnitStatusProperty();
								if(unitStatusProperty != null)
								{
									var unitParts = unitStatusProperty.GetParts(0);
									if(unitParts != null)
									{
										// Only power is copied, from the launch-time snapshot into
										// the spawned unit's origin status.
										SpawnData.SpecificStatusCopy(_srcStatus, unitParts.GetOrignStatus());
									}
								}
							}

							Singleton<StageManager>.Instance.AddObj(projectileUnit);

							if (!projectileUnitGameObject.activeInHierarchy)
							{
								projectileUnitGameObject.SetActive(true);
							}

							var refTrans = _projectileData.spawnDatas[i].refTrans;
							if (!string.IsNullOrEmpty(refTrans))
							{
								var transformCopier = projectileUnitGameObject.AddComponent<TransformCopier>();
								// Any non-empty refTrans makes the spawned unit copy this
								// projectile's transform; the string's value is not looked up.
								transformCopier.targetTrans = this.transform;
							}
						}
					}
				}
			}

			// Uses the game's TimeManager delta rather than Unity's frame time.
			elapsedTime += TimeManager.GetDeltaTime();
			yield return null;
		}

		ProjectA.Util.Destroy(gameObject);
	}

	/// <summary>
	/// Applies one hit to every unit part overlapping the collider: Damage and DamageAndAbsorb hit
	/// only enemies of the source's camp captured at launch, Heal hits only non-enemies, and any
	/// other type changes nothing. Buffs go only to damaged units.
	/// </summary>
	private void ProjectileHit(SkillDamageType skillDamageType, float damageRate, int damage, EDeadStateType deadStateType, int[] buffIds, int[] buffUserVals)
	{
		var deadNum = 0;
		var overlapUnits = StageManager.GetPartsFromCollider2D(_damageRange);
		var hittedUnitList = new List<DynamicUnit>();
		for (var i = 0; i < overlapUnits.Length; i++)
		{
			var curParts = overlapUnits[i];
			if (curParts == null)
			{
				continue;
			}

			var curUnit = curParts.GetUnitBase();

			if (skillDamageType == SkillDamageType.Damage || skillDamageType == SkillDamageType.DamageAndAbsorb)
			{
				if (!curUnit.IsEnemy(curParts.GetCamp(), _srcCamp))
				{
					continue;
				}
				// Dedupes units, since one unit can overlap with several parts; each part still
				// takes its own damage.
				if(hittedUnitList.Contains(curUnit) == false)
				{
					hittedUnitList.Add(curUnit);
				}
				
				var projectileDamageInfo = GenerateProjectileDamageInfo(_srcDamageInfo, damageRate, damage, deadStateType);
				curUnit.TakeDamage(curParts.GetPartsIdx(), projectileDamageInfo, true);
				// deadNum feeds the DamageAndAbsorb heal below.
				if (curUnit.GetHP() == 0)
				{
					deadNum += 1;
				}
			}
			else if (skillDamageType == SkillDamageType.Heal)
			{
				if (curUnit.IsEnemy(curParts.GetCamp(), _srcCamp))
				{
					continue;
				}

				var projectileDamageInfo = GenerateProjectileDamageInfo(_srcDamageInfo, damageRate, damage, deadStateType);
				curUnit.TakeDamage(curParts.GetPartsIdx(), projectileDamageInfo, false);
			}
		}

		if (skillDamageType == SkillDamageType.DamageAndAbsorb)
		{
			// The source heals 2% of max HP per kill: 3 kills and max HP 1000 give 60 HP.
			var value = ((float)deadNum / 100.0f) * 2.0f;
			var takeDamage = (int)(value * _srcUnit.GetMaxHP());

			// The heal is skipped when the source has left the stage, or when the amount rounds
			// down to 0.
			if (Singleton<StageManager>.Instance.IsContainObj(_srcUnit) && takeDamage > 0)
			{
				_srcUnit.TakeDamage(0, new DamageInfo(-takeDamage, DamageType.Normal, deadStateType, _srcUnit, Vector3.zero, 0, 1.0f), false, false);
			}
		}

		if (buffIds != null)
		{
			// Heal hits never fill hittedUnitList, so buffs only land on units that took damage.
			for (var i = 0; i < hittedUnitList.Count; i++)
			{
				for (var j = 0; j < buffIds.Length; j++)
				{
					var stageBuffDataHandler = GameDataManager.Instance.stageBuffDataHandler;
					var stageBuffData = stageBuffDataHandler.GetData(buffIds[j]);
					if (stageBuffData != null)
					{
						Singleton<StageManager>.Instance.AddBuff(stageBuffData, hittedUnitList[i], buffUserVals[j], 0);
					}
				}
			}
		}
	}

	/// <summary>
	/// Builds a spawn position and rotation: NonTargeting treats the offset and random range as
	/// local to this projectile and combines rotations, Targeting adds them in world space to
	/// targetPos and uses the rotation as is, and any other type returns zero values. Range x of 2
	/// adds a random x offset between -2 and 2.
	/// </summary>
	public TargetingInfo GetSubTarget(SkillTargetType skillTargetType, TargetingInfo targetingInfo, Vector3 targetPos)
	{
		var ret = new TargetingInfo();

		var rangeOfs = Vector3.zero;
		if (!Mathf.Approximately(targetingInfo.range.x, 0.0f))
		{
			rangeOfs.x = UnityEngine.Random.Range(-targetingInfo.range.x, targetingInfo.range.x);			
		}
		if (!Mathf.Approximately(targetingInfo.range.y, 0.0f))
		{
			rangeOfs.y = UnityEngine.Random.Range(-targetingInfo.range.y, targetingInfo.range.y);						
		}
		if (!Mathf.Approximately(targetingInfo.range.z, 0.0f))
		{
			rangeOfs.z = UnityEngine.Random.Range(-targetingInfo.range.z, targetingInfo.range.z);						
		}

		if (skillTargetType == SkillTargetType.NonTargeting)
		{
			ret.pos = transform.position + transform.TransformDirection(targetingInfo.pos + rangeOfs);
			ret.rot = (transform.rotation * Quaternion.Euler(targetingInfo.rot.x, targetingInfo.rot.y, targetingInfo.rot.z)).eulerAngles;
		}
		else if (skillTargetType == SkillTargetType.Targeting)
		{
			ret.pos = targetingInfo.pos + targetPos + rangeOfs;
			ret.rot = targetingInfo.rot;
		}

		return ret;
	}

	private DamageInfo GenerateProjectileDamageInfo(DamageInfo baseDamageInfo, float damageRate, int damage, EDeadStateType deadStateType)
	{
		var ret = new DamageInfo();

		if (baseDamageInfo == null)
		{
			ret.damage = 0;
			ret.deadStateType = deadStateType;
			ret.damageType = DamageType.Normal;
		}
		else
		{
			// Base 100, damageRate 50 and damage 10 give (int)(100 * 1.5) + 10 = 160; a negative
			// rate reduces the scaled part.
			ret.damage = (int)(baseDamageInfo.damage * (1.0f + (damageRate * 0.01f))) + damage;
			ret.deadStateType = deadStateType;
			ret.damageType = DamageType.Normal;
		}

		return ret;
	}
}
