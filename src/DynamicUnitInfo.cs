using UnityEngine;
using System;

/// <summary>
/// Action names used as keys when playing unit actions.
/// </summary>
public class UnitAction
{
    /// <summary>
    /// 등장용 액션명 상수
    /// </summary>
    public const string Appear = "Appear";

    /// <summary>
    /// 공격용 액션명 상수
    /// </summary>
    public const string Attack = "Attack";

    /// <summary>
    /// 피격용 액션명 상수
    /// </summary>
    public const string Hit = "Hit";

    /// <summary>
    /// 사망용 액션명 상수
    /// </summary>
    public const string Die = "Die";

    /// <summary>
    /// 아이들 eve용 액션명 상수
    /// </summary>
    public const string IdleEve = "IdleEve";

    /// <summary>
    /// 강공격 연속 액션명 상수
    /// </summary>
    public const string Bounding = "Bounding";

    /// <summary>
    /// 타워 공격용 액션명 상수
    /// </summary>
    public const string Attack_Base = "Attack_Base";
}

/// <summary>
/// 동적 유닛 정보
/// </summary>
public class DynamicUnitInfo
{
    /// <summary>
    /// 유닛 ID
    /// </summary>
    public int id;

    /// <summary>
    /// 동적 유닛
    /// </summary>
    public DynamicUnit dynamicUnit;
}

/// <summary>
/// Carries a 2D collision together with the parts on each side and an object id; the id-only
/// constructor leaves the rest null.
/// </summary>
public class Collision2DInfo
{
    public Collision2D collision2D;
    public Parts myParts;
    public Parts targetParts;
    public int objId;

    public Collision2DInfo(Collision2D collision2D, Parts myParts, Parts targetParts, int objId)
    {
        this.collision2D = collision2D;
        this.myParts = myParts;
        this.targetParts = targetParts;
        this.objId = objId;
    }
    public Collision2DInfo(int objId)
    {
        this.objId = objId;
    }
}

public class Trigger2DInfo
{
    private Collider2D collider2D;
    public Trigger2DInfo(Collider2D collider2D)
    {
        this.collider2D = collider2D;
    }
}

/// <summary>
/// Damage passed to TakeDamage; a negative damage value is used for healing.
/// </summary>
public class DamageInfo
{
    /// <summary>
    /// 데미지 타입
    /// </summary>
    public DamageType damageType;

    /// <summary>
    /// 사망상태
    /// </summary>
    public EDeadStateType deadStateType;

    /// <summary>
    /// 대미지
    /// </summary>
    public int damage;

    /// <summary>
    /// 강공격 기준 데미지
    /// </summary>
    public int standardStrongDamage;

    /// <summary>
    /// 공격 유닛
    /// </summary>
    public DynamicUnit attackUnit;

    /// <summary>
    /// 데미지 방향
    /// </summary>
    public Vector3 damageDirection;

    /// <summary>
    /// 점수 배수
    /// </summary>
    public float scoreAmp = 1.0f;

    public DamageInfo()
    {
        damageType = DamageType.Normal;
        deadStateType = EDeadStateType.Normal;
        damage = 0;
        standardStrongDamage = 0;
        attackUnit = null;
        damageDirection = Vector3.zero;
        scoreAmp = 1.0f;
    }

    /// <summary>
    /// standardStrongDamage and scoreAmp default to 0 and 1, the same as the empty constructor.
    /// </summary>
    public DamageInfo(int damage, DamageType damageType, EDeadStateType deadStateType, DynamicUnit attackUnit, Vector3 damageDirection, int standardStrongDamage = 0, float scoreAmp = 1.0f)
    {
        this.deadStateType = deadStateType;
        this.standardStrongDamage = standardStrongDamage;
        this.damage = damage;
        this.damageType = damageType;
        this.attackUnit = attackUnit;
        this.damageDirection = damageDirection;
        this.scoreAmp = scoreAmp;
    }

    public Boolean IsCriticalDamageDamage()
    {
        if (damageType == DamageType.Critical)
            return true;
        else
            return false;
    }
}

/// <summary>
/// Result of a hit: its type, death state and damage dealt.
/// </summary>
public class HitResultInfo
{
    /// <summary>
    /// 히트 결과 타입
    /// </summary>
    public HitResultType hitResultType;

    /// <summary>
    /// 사망상태
    /// </summary>
    public EDeadStateType deadStateType;

    /// <summary>
    /// 대미지
    /// </summary>
    public int damage;

    public HitResultInfo()
    {
        hitResultType = HitResultType.Normal;
        deadStateType = EDeadStateType.Normal;
        damage = 0;
    }

    public HitResultInfo(int damage, HitResultType hitResultType, EDeadStateType deadStateType)
    {
        this.hitResultType = hitResultType;
        this.deadStateType = deadStateType;
        this.damage = damage;
    }
}
