/*
 * Serializable data that configures skills, their projectiles, the timed damage or heal entries,
 * and the units spawned during an explosion. ProjectileBehaviour reads ProjectileData,
 * SkillDamage, SpawnData and TargetingInfo to place, time and resolve each projectile.
 */
using UnityEngine;
using System;

[System.Serializable]
public class SkillDamage
{
	/// <summary>
	/// In ProjectileBehaviour this is counted from the explosion moment, not from launch.
	/// </summary>
	public float delay;					// ダメージを受けるのが遅れるタイム
	public SkillDamageType skillDamageType;		// ダメージかヒールか
	public EDeadStateType deadStateType;		// キルダメージか
	public int damage;					// 定量ダメージ
	/// <summary>
	/// A percent added to the base damage roll: 50 makes the scaled part 1.5 times the roll before
	/// the flat damage is added.
	/// </summary>
	public float damageRate;			// 攻撃力依存ダメージ計算

	/// <summary>
	/// Each id is looked up in stage buff data; ids with no data are skipped, and the buffs go to
	/// every unit this entry damaged.
	/// </summary>
	public int[] buffIds;
}

[System.Serializable]
public class TargetingInfo
{
    public Vector3 pos;					// スキルの発生位置の指定		位置
	public Vector3 rot;					// スキルの発生位置の指定		回転
	/// <summary>
	/// Each non-zero axis adds a uniform random offset in plus or minus that amount.
	/// </summary>
	public Vector3 range;               // スキルの発生位置の指定		位置範囲(指定位置から上下左右前後range以内のランダム)
}

[System.Serializable]
public class ProjectileData
{
	public TargetingInfo targetingInfo;	// 相対位置
	public float			projectileDelay;	// 発射    するのが遅れるタイム
	/// <summary>
	/// The tween and the flight time both use this value, and the flight time divides distance by
	/// it.
	/// </summary>
	public float			speed;				// スキルの発生速度

	public float			speedRandom;		// 発射する速度にランダムで上下の値が設定される
	public float			afterDuration;		// ヒット後発光物が消えるまでにかかる時間

	public bool				isProjectileRandom;	// falseなら必ずそのスキルはでる。trueならrandomRateの確率でスキルがでる
	public int				projectileRandomRate;	// 0で絶対にでない。100で必ずでる

	public string           projectileFxName;   // スキルの発生エフェクト
	public FxParamData		projectileFxParamData;	// エフェクトのパラメーター、暗闇とか速度とか
	public bool             isProjectileFxRotateToTarget;	// trueならターゲットの方向に向く
	public float			projectileRemoveDelay;		// 爆発後いつエフェクトを消すか

	public string           projectileSoundName;	// 	スキルをスポーンした瞬間に流れる音は何か
	public float			projectileSoundVolume;	// 	projectileSoundNameの音声の大きさ。0はnull扱い

	public string           explosionFxName;	// 	スキルが爆発したときに出るエフェクトは何か
	public string           explosionSoundName;	// 	スキルが爆発したときになる音は何か
	public float			explosionSoundVolume;	// explosionSoundNameの音の大きさ。0はnull扱い

	public float			explosionDelay; 	// 	スキルのエフェクトが爆発するまでにかかる時間、0ならnull(スキルの着弾と同時に爆発)
	public float			explosionDelayRandom; 	// 	explosionDelayにランダム値が入る

	/// <summary>
	/// Hidden from the inspector; ProjectileBehaviour plays this fx when the projectile starts.
	/// </summary>
	[HideInInspector]
	public FxInfo projectileFx;               // スキルの発生エフェクト
	[HideInInspector]
	public FxInfo			explosionFx;
	[HideInInspector]
	public SoundInfo		projectileSound;
	[HideInInspector]
	public SoundInfo		explosionSound;

	/// <summary>
	/// Entries are checked in order each frame against their delay after the explosion.
	/// </summary>
	public SkillDamage[]	skillDamage;

	public SpawnData[]		spawnDatas;				// 爆発中の情報
}

[System.Serializable]
public class SpawnData
{
	public TargetingInfo targetingInfo;	// 相対位置
	public float				spawnDelay;					// 発射するのが			遅れるタイム
	public bool					isSpawnRandom;				// falseなら必ずそのスキルはでる。trueならrandomRateの確率でスキルがでる
	public int					randomRate;					// 0で絶対にでない。100で必ずでる
	public GameObject           spawnUnit;				// スポーンするprefab
	public string				refTrans;					// スキルの発生位置の指定		ロックオンしてるtransform
	public bool					notUseTransformCopier;		// 使わない
	public string				spwanSoundName;				// 	スポーンしたときの音
	public float				spwanSoundVolume;			// 	スポーンしたときの音量、0はnull扱い
	public bool					isStatusCopy;				// 呼んだ人のパワーをコピーするか

	[HideInInspector]
	public SoundInfo		spwanSound;

	/// <summary>
	/// Copies only power; the call does nothing if either status is null.
	/// </summary>
	public static void SpecificStatusCopy(UnitStatus srcStatus, UnitStatus dstStatus)
	{
		if (srcStatus == null || dstStatus == null)
		{
			return;
		}

		dstStatus.power = srcStatus.power;
	}
}

[System.Serializable]
public class SkillData
{
    public int          id;
    public SkillTargetType			skillTargetType;
	public string       skillName;                          //スキル名


	public float		duration;							// スキル終了にかかる時間

	public string		actionName;							// スキルモーション再生名
    public float		targetingDelay;	                    // プレイヤーがモーションを使ってから実際にスキルが発動するまでの時間
	
	public FxInfo		targetingFx;						// プレイヤーがスキルを使用したと同時に再生されるエフェクト

	/// <summary>
	/// Entries for skill-level damage, alongside the per-projectile entries inside projectileDatas.
	/// </summary>
	public SkillDamage[]    skillDamage;		// 爆発時の情報


	public bool				isProjectile;				// 発射物スキルか
	public ProjectileData[]	projectileDatas;			// 発射物の情報

	public bool				isSpawnUnit;				// スポーン物スキル
	public SpawnData[]		spawnDatas;
}
