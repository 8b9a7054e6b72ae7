/*
 * Defines the status data a unit carries and the property that ties a unit's parts together.
 * StageStatusParam, BaseStatusData and StatusVariation are plain value holders with copying,
 * clearing and addition, and UnitStatusVariation adds its ten StatusVariation fields pairwise.
 * UnitStatusProperty builds one array with the master part at index 0 followed by the other parts,
 * maps each 2D collider to its part, and forwards in-game setup, per-frame updates, visibility and
 * hit flashes to every part. It also tracks broken non-master parts by name and compares them
 * against MasterPartsDamageCondition on each update, notifying the unit's AI when damage to the
 * master part becomes enabled or disabled.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
///  ステージの能力.
/// </summary>


[System.Serializable]
public class StageStatusParam
{
    /// <summary>
    /// シナリオの最大体力に対しての割合.
    /// </summary>
    public int maxHp;

    /// <summary>
    /// シナリオの攻撃力に対しての割合.
    /// </summary>
    public int power;

    /// <summary>
    /// 衝撃回数に対しての割合.
    /// </summary>
    public float bump;

    /// <summary>
    /// シナリオの最大体力の倍率.
    /// </summary>
    public float scenarioMaxHp;

    /// <summary>
    /// シナリオの攻撃力の倍率.
    /// </summary>
    public float scenarioPower;

    /// <summary>
    /// The integer fields and bump start at 0, while both scenario multipliers start at 1.
    /// </summary>
    public StageStatusParam()
    {
        maxHp = 0;
        power = 0;
        bump = 0.0f;
        scenarioMaxHp = 1.0f;
        scenarioPower = 1.0f;
    }

    /// <summary>
    /// Copy constructor that reads every field of the given instance, so passing null throws.
    /// </summary>
    public StageStatusParam( StageStatusParam stageStatusParam )
    {
        maxHp = stageStatusParam.maxHp;
        power = stageStatusParam.power;
        bump = stageStatusParam.bump;
        scenarioMaxHp = stageStatusParam.scenarioMaxHp;
        scenarioPower = stageStatusParam.scenarioPower;
    }

    /// <summary>
    /// コピー処理.
    /// </summary>
    public void Copy( StageStatusParam stageStatusParam )
    {
        // Direction matters here: this instance's values are written into the argument, not the
        // other way round.
        stageStatusParam.maxHp = maxHp;
        stageStatusParam.power = power;
        stageStatusParam.bump = bump;

        stageStatusParam.scenarioMaxHp = scenarioMaxHp;
        stageStatusParam.scenarioPower = scenarioPower;
    }

}


/// <summary>
/// 基礎能力情報.
/// </summary>
[System.Serializable]
public class BaseStatusData
{
    /// <summary>
    ///  最大体力.
    /// </summary>
    public int maxHp;
    /// <summary>
    ///  攻撃力.
    /// </summary>
    public int power;
    /// <summary>
    ///  防御力.
    /// </summary>
    public int defence;
    /// <summary>
    ///  防御力無効（貫通).
    /// </summary>
    public int block;
    /// <summary>
    ///  クリティカルヒット確率.
    /// </summary>
    public int criticalRate;
    /// <summary>
    ///  クリティカルダメージ率.
    /// </summary>
    public int criticalDamageRate;
    /// <summary>
    ///  通常ダメージ率.
    /// </summary>
    public int normalDamageRate;
    /// <summary>
    ///  クリティカルダメージ下限.
    /// </summary>
    public int minCriticalDamage;
    /// <summary>
    ///  クリティカルダメージ上限.
    /// </summary>
    public int maxCriticalDamage;
    /// <summary>
    ///  通常ダメージ下限.
    /// </summary>
    public int minNormalDamage;
    /// <summary>
    ///  通常ダメージ上限.
    /// </summary>
    public int maxNormalDamage;
    /// <summary>
    ///  寿命.
    /// </summary>
    public float aliveTime;
    /// <summary>
    ///  再生成時間.
    /// </summary>
    public float refreshAttackTime;

    public BaseStatusData()
    {
        maxHp = 0;
        power = 0;
        defence = 0;
        block = 0;
        criticalRate = 0;
        // The two rate fields and the four damage bounds start at 100, while the remaining fields
        // start at 0.
        criticalDamageRate = 100;
        normalDamageRate = 100;
        minCriticalDamage = 100;
        maxCriticalDamage = 100;
        minNormalDamage = 100;
        maxNormalDamage = 100;
        aliveTime = 0.0f;
        refreshAttackTime = 0;

    }

    /// <summary>
    /// Copies all thirteen fields from the source instance, so passing null throws.
    /// </summary>
    public BaseStatusData(BaseStatusData baseStatusData)
    {
        maxHp = baseStatusData.maxHp;
        power = baseStatusData.power;
        block = baseStatusData.block;
        defence = baseStatusData.defence;
        criticalRate = baseStatusData.criticalRate;
        criticalDamageRate = baseStatusData.criticalDamageRate;
        normalDamageRate = baseStatusData.normalDamageRate;
        minCriticalDamage = baseStatusData.minCriticalDamage;
        maxCriticalDamage = baseStatusData.maxCriticalDamage;
        minNormalDamage = baseStatusData.minNormalDamage;
        maxNormalDamage = baseStatusData.maxNormalDamage;
        aliveTime = baseStatusData.aliveTime;
        refreshAttackTime = baseStatusData.refreshAttackTime;
    }


}

/// <summary>
/// ステータスの変動率と変動値.
/// </summary>
[System.Serializable]
public struct StatusVariation
{
    /// <summary>
    /// 変動率.
    /// </summary>
    public float rate;

    /// <summary>
    /// 変動値.
    /// </summary>
    public int value;

    /// <summary>
    /// クリア処理.
    /// </summary>
    public void Clear()
    {
        // Resets the struct in place.
        this.rate = 0.0f;
        this.value = 0;
    }

    /// <summary>
    /// Adds rate and value separately. For example, (0.1, 5) plus (0.25, -3) gives (0.35, 2).
    /// </summary>
    public static StatusVariation operator +(StatusVariation x, StatusVariation y)
    {
        StatusVariation z;
        z.rate = x.rate + y.rate;
        z.value = x.value + y.value;
        return z;
    }
}


/// <summary>
/// ユニットに対しての能力の値の管理クラス.
/// </summary>
[System.Serializable]
public class UnitStatusVariation
{
    // 最大体力.
    public StatusVariation maxHp                    = new StatusVariation();
    // 攻撃力.
    public StatusVariation power                    = new StatusVariation();
    // 防御力.
    public StatusVariation defence                  = new StatusVariation();
    // 防御無視（貫通）.
    public StatusVariation block                    = new StatusVariation();
    // クリティカル.
    public StatusVariation criticalRate             = new StatusVariation();
    // クリティカルダメージ率.
    public StatusVariation criticalDamageRate       = new StatusVariation();
    // 通常ダメージ率.
    public StatusVariation normalDamageRate         = new StatusVariation();
    // スタン値.
    public StatusVariation bump                     = new StatusVariation();
    // 再生成時間.
    public StatusVariation refreshAttackTime        = new StatusVariation();
    // 寿命制限.
    public StatusVariation aliveTime                = new StatusVariation();

    public UnitStatusVariation()
    {
    }

    /// <summary>
    /// Each Clear changes the stored field in place, which works because these are fields. Calling
    /// Clear on a copy of one of these structs would leave the field unchanged.
    /// </summary>
    public void Clear()
    {
        maxHp.Clear();
        power.Clear();
        defence.Clear();
        block.Clear();
        criticalRate.Clear();
        criticalDamageRate.Clear();
        normalDamageRate.Clear();
        bump.Clear();
        refreshAttackTime.Clear();
        aliveTime.Clear();
    }

    /// <summary>
    /// Returns a new instance and leaves both operands unchanged. Each field is the StatusVariation
    /// sum of the two operands, so a null operand throws.
    /// </summary>
    public static UnitStatusVariation operator+( UnitStatusVariation x, UnitStatusVariation y )
    {
        UnitStatusVariation z = new UnitStatusVariation();
        z.maxHp = x.maxHp + y.maxHp;
        z.power = x.power + y.power;
        z.defence = x.defence + y.defence;
        z.block = x.block + y.block;
        z.criticalRate = x.criticalRate + y.criticalRate;
        z.criticalDamageRate = x.criticalDamageRate + y.criticalDamageRate;
        z.normalDamageRate = x.normalDamageRate + y.normalDamageRate;
        z.bump = x.bump + y.bump;
        z.refreshAttackTime = x.refreshAttackTime + y.refreshAttackTime;
        z.aliveTime = x.aliveTime + y.aliveTime;

        return z;
    }
}

/// <summary>
/// ボスの破壊条件.
/// </summary>
[System.Serializable]
public class MasterPartsDamageCondition
{
    /// <summary>
    /// ダメージを有効にするブロークンパーツ数.
    /// </summary>
    public int brokenPartsCount = 0;

    /// <summary>
    /// 必ず必要なブロークンのパーツ名.
    /// </summary>
    public string[] essentialBronkenParts = new string[0];
}

/// <summary>
/// ユニットのステータスプロパティ.
/// </summary>
[System.Serializable]
public class UnitStatusProperty : ObjectProperty
{
    // ***** プロパティ ***** //
    // 死亡後の残骸タイプ 未設定時は消滅.
    public EDeadRemainType deadRemainType;

    // ボスパーツ.
    public Parts masterParts = new Parts();
    // ボスの破壊条件.
    public MasterPartsDamageCondition masterPartsDamageCondition = new MasterPartsDamageCondition();
    // パーツ.
    public Parts[] parts;
    // 死亡判定を有効にするか.
    public bool isEnableDead = true;

    /// <summary>
    /// Marked NonSerialized, so these flags start false instead of being restored from saved data.
    /// </summary>
    [System.NonSerialized]
    public bool enableAliveTime;
    [System.NonSerialized]
    public bool enableRefreshAttack;
    // 初期ステータスの参照
    private UnitStatus originStatus;

    /// <summary>
    /// After Init, index 0 is always masterParts and the remaining slots hold parts in their
    /// original order. The array stays empty until Init runs.
    /// </summary>
    private Parts[] _allParts = new Parts[0];
    /// <summary>
    /// Maps each registered 2D collider to the part that owns it; filled in Init.
    /// </summary>
    private Dictionary<Collider2D, Parts> _dicParts = new Dictionary<Collider2D, Parts>();
    /// <summary>
    /// Broken parts keyed by partsName. Only non-master parts are stored, and their count feeds
    /// CheckMasterPartsDamageCondition.
    /// </summary>
    private Dictionary<string, Parts> _dicBrokenParts = new Dictionary<string, Parts>();

    // インゲーム能力値補正系情報.
    private UnitStatusParamProperty _unitStatusParamProperty = null;

    // ***** 機能 ***** //
    bool _enableDamageMasterParts = false;

    public void AddBrokenParts(Parts parts)
    {
        if (parts == null) return;
        // Index 0 is the master part, which never counts as broken. A name that is already present
        // is ignored, so each name counts only once.
        if (parts.GetPartsIdx() == 0) return;
        if (!_dicBrokenParts.ContainsKey(parts.partsName))
        {
            _dicBrokenParts.Add(parts.partsName, parts);
        }
    }

    public void RemoveBrokenParts(Parts parts)
    {
        if (parts == null) return;
        // Follows the same index 0 rule as AddBrokenParts, and removes whichever entry holds this
        // name.
        if (parts.GetPartsIdx() == 0) return;
        if (_dicBrokenParts.ContainsKey(parts.partsName))
        {
            _dicBrokenParts.Remove(parts.partsName);
        }
    }

    public bool CheckMasterPartsDamageCondition()
    {
        if (masterPartsDamageCondition == null) return true;
        // With no essential names and a required count of 0, the condition is met without looking
        // at the broken parts.
        if ((masterPartsDamageCondition.essentialBronkenParts.Length == 0) &&
            (masterPartsDamageCondition.brokenPartsCount == 0)
           )
        {
            return true;
        }
        // Both the count and every essential name must hold. With a count of 2 and essential part
        // A, broken A and B passes, broken B and C fails on A, and A alone fails on the count.
        if (_dicBrokenParts.Count >= masterPartsDamageCondition.brokenPartsCount)
        {
            for (int i = 0; i < masterPartsDamageCondition.essentialBronkenParts.Length; i++)
            {
                if (!_dicBrokenParts.ContainsKey(masterPartsDamageCondition.essentialBronkenParts[i]))
                {
                    return false;
                }
            }
            return true;
        }
        return false;
    }

    public bool EnableDamageMasterParts()
    {
        return _enableDamageMasterParts;
    }

    public int GetMasterPartsUnitIdx()
    {
        // Before Init the array is empty, so these two return 0 and null respectively.
        if (_allParts.Length <= 0) return 0;
        return _allParts[0].unitIdx;
    }

    public UnitData GetMasterPartsUnitData()
    {
        if (_allParts.Length <= 0) return null;
        return _allParts[0].GetUnitData();
    }

    // 初期ステータス情報を取得.
    public UnitStatus GetOrignStatus()
    {
        // Reads from the master part at index 0.
        return _allParts[0].GetOrignStatus();
    }


    /// <summary>
    /// 初期化処理.
    /// </summary>
    /// <param name="unitBase"></param>
    public override void Init(UnitBase unitBase)
    {
        base.Init(unitBase);

        if (parts == null) parts = new Parts[0];

        // unitBase is used as a DynamicUnit here. When its status property exists, its values
        // replace the serialized isEnableDead and deadRemainType.
        _unitStatusParamProperty = (unitBase as DynamicUnit).GetUnitStatusParamProperty();
        if ( _unitStatusParamProperty != null )
        {
            isEnableDead = _unitStatusParamProperty.isEnableDead;
            deadRemainType = _unitStatusParamProperty.deadRemainType;
        }

        // Three extra parts give an array of four, with the master at 0 and parts[0] through
        // parts[2] at 1 through 3. The array index is the value passed to each part's Init.
        _allParts = new Parts[parts.Length + 1];
        _allParts[0] = masterParts;
        for (int i = 1; i < parts.Length + 1; i++)
        {
            _allParts[i] = parts[i - 1];
        }

        for (int i = 0; i < _allParts.Length; i++)
        {
            _allParts[i].Init(unitBase, i, _unitStatusParamProperty);

            List<Physics2DParts> physicsParts = _allParts[i].GetPhysics2DPartsList();

            for (int j = 0; j < physicsParts.Count; j++)
            {
                // 物理演算パーツは3D物理演算と2D物理演算あるが今回は2D物理演算オブジェクトだけで進める.
                Physics2DParts physics2DParts = physicsParts[j];
                if (physics2DParts == null) continue;

                for ( int colliderCount = 0  ; colliderCount < physics2DParts.collider2DExtends.Length ; colliderCount++ )
                {
                    Collider2D collider2D = physics2DParts.collider2DExtends[colliderCount].collider2D;
                    if ( collider2D == null )
                    {
                        continue;
                    }
                    // A collider that belongs to several parts maps to the first part registered,
                    // which means the lowest index.
                    if (!_dicParts.ContainsKey(collider2D))
                    {
                        _dicParts.Add(collider2D, _allParts[i]);
                    }
                    else
                    {
                        continue;
                    }
                }
            }
        }
    }

    /// <summary>
    /// インゲームでのステータスの初期化処理.
    /// </summary>
    /// <param name="stageStatusParam"></param>
    /// <param name="achievementStatusMult"></param>
    /// <param name="defWaveData"></param>
    public void InitInGameStatus( StageStatusParam stageStatusParam , AchievementStatusMult achievementStatusMult , DefWaveData defWaveData )
    {
        for (int i = 0; i < _allParts.Length; i++)
        {
            _allParts[i].InitInGameStatus(stageStatusParam, achievementStatusMult, defWaveData);
        }
        // Sets the flag directly without notifying the AI. UpdateUnitStatus only reacts when a
        // later result differs from this starting value.
        if (CheckMasterPartsDamageCondition())
        {
            _enableDamageMasterParts = true;
        }
        else
        {
            _enableDamageMasterParts = false;
        }
    }

    // 攻撃時間リセット.
    public void RefreshAttackTime()
    {
        _allParts[0].RefreshAttackTime();
    }

    /// <summary>
    /// When death is disabled the unit never reports dead; otherwise only the master part's state
    /// decides.
    /// </summary>
    public bool IsDead()
    {
        if( IsEnableDead() )
        {
            return masterParts.IsDead();
        }
        return false;
    }

    // 寿命設定.
    public void SetAliveTime(bool enable, float aliveTime)
    {
        return;
    }

    public bool IsEnableDead()
    {
        return isEnableDead;
    }

    // パーツの取得
    public Parts GetParts(string partsName)
    {
        for (int i = 0; i < _allParts.Length; i++)
        {
            // string.Compare is case-sensitive and culture-aware. The first match is returned,
            // checking the master part first.
            if (string.Compare( _allParts[i].partsName, partsName ) == 0)
            {
                return _allParts[i];
            }
        }
        return null;
    }

    public Parts GetParts( Collider2D collider2D )
    {
        if( collider2D == null )
        {
            return null;
        }
        // Colliders that were not registered in Init give null.
        if (_dicParts.ContainsKey(collider2D))
        {
            return _dicParts[collider2D];
        }
        return null;
    }

    public Parts GetParts(int partsIdx)
    {
        // Negative or too-large indices return null instead of throwing.
        if (partsIdx <= -1) return null;

        if (partsIdx < _allParts.Length)
        {
            return _allParts[partsIdx];
        }
        return null;
    }

    public void AllHitFlash()
    {
        for (int i = 0; i < _allParts.Length; i++)
        {
            _allParts[i].HitFlash();
        }
    }

    public int GetPartsCount()
    {
        return _allParts.Length;
    }

    public void SetVisible( bool visible )
    {
        for (int j = 0; j < _allParts.Length; j++)
        {
            _allParts[j].SetVisible(visible);
        }
    }

    public void SetVisible( int partsIdx , bool visible )
    {
        if (partsIdx <= -1) return;

        // Indices outside the array are ignored.
        if (_allParts.Length > partsIdx)
        {
            _allParts[partsIdx].SetVisible(visible);
        }
    }

    public void SetVisible(string partsName, bool visible)
    {
        for (int i = 0; i < _allParts.Length; i++)
        {
            // Unlike GetParts, this changes every part with the given name, not only the first.
            if (string.Compare(_allParts[i].partsName, partsName) == 0)
            {
                _allParts[i].SetVisible(visible);
            }
        }
    }

    /// <summary>
    /// パーツ更新処理.
    /// </summary>
    /// <param name="deltaTime"></param>
    public void UpdateUnitStatus( float deltaTime )
    {
        if (CheckMasterPartsDamageCondition())
        {
            // Only the change from disabled to enabled sends the On reaction and starts reviving
            // the broken parts whose revive type waits on this condition. Later calls in which the
            // condition still holds do nothing.
            if (_enableDamageMasterParts == false)
            {
                _enableDamageMasterParts = true;
                var dynamicUnit = _unitBase as DynamicUnit;
                // unitBase is used as a DynamicUnit here, and the AI reaction is skipped when that
                // unit has no aiProperty.
                if (dynamicUnit.aiProperty != null)
                {
                    dynamicUnit.aiProperty.ReactionAI(ReactionType.Parts, "MasterPartsDamageCondition", "On");
                }
                foreach ( var breakParts in _dicBrokenParts )
                {
                    var parts = breakParts.Value;
                    if (parts == null) continue;
                    if (parts.partsReviveType == PartsReviveType.MasterPartsDamageCondition)
                    {
                        parts.StartRevive();
                    }
                }
            }
        }
        else
        {
            // Likewise, Off is sent only once, on the change from enabled to disabled.
            if (_enableDamageMasterParts != false)
            {
                _enableDamageMasterParts = false;
                var dynamicUnit = _unitBase as DynamicUnit;
                if (dynamicUnit.aiProperty != null)
                {
                    dynamicUnit.aiProperty.ReactionAI(ReactionType.Parts, "MasterPartsDamageCondition", "Off");
                }
            }
        }
        // 再生成時間の処理.
        for (int i = 0; i < _allParts.Length; i++)
        {
            // The parts are updated after the condition check, so any broken-part changes they
            // make in this call are only seen on the next call.
            _allParts[i].UpdateParts(deltaTime);
        }
    }

    /// <summary>
    /// フィールドに設置されているパーツがステータスの変化値から能力値を再設定.
    /// ArtsCommandが発動時に使用される.
    /// </summary>
    public void SetInGameStatusFromUnitStatusVariation()
    {

        for (int i = 0; i < _allParts.Length; i++)
        {

            // Each part recomputes its own in-game status from its variation, visiting the parts
            // in index order with the master part first.
            _allParts[i].SetInGameStatusFromUnitStatusVariation();


        }


    }
}
