/*
 * Tower gimmick that counts qualifying units entering it and, when the count satisfies the
 * operator check against checkValue, queues a tower action and fires stage effects. EnterGimmick
 * filters each unit through the unit check, an optional kill, completion, the queueing rule and
 * the buff condition, then increments the counter and calls Process. Process enqueues a TowerFunc,
 * runs the stage switch, clear count and score functions selected by funcType, resets the counter
 * and spends one repeat. UpdateGimmick, called each frame, works through the queue one entry at a
 * time: it rotates toward the target, then plays and updates the skill effect if one is set.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using ProjectA;

[Serializable]
public class TowerProperty : GimmickProperty
{
    public EDeadStateType deadStateType = EDeadStateType.DeadCount;
    public UnitCheckResult unitCheckResult;
    public TriggerConditionBuffType conditionBuffType = TriggerConditionBuffType.Buff;
    public int haveBuffId = 0;
    public int checkValue;
    public EOperatorType oper;

    ///繰り返し回数 -1は無期限で繰り返す
    public int repeat;

    /// <summary>
    /// When false, entries that arrive while a tower action is current are ignored entirely; when
    /// true, they still count and can queue more actions.
    /// </summary>
    public bool isTowerFuncQueueing;

    /// <summary> 敵が侵入した場合のタワーの挙動 </summary>
    public Transform targetTransform;
    public TargetDecision targetDecision;
    public SkillPrefabData skillPrefabData;

    [EnumFlag]
    public SoldierCounterFuncType funcType;

    public SoldierCounterStageSwitchFunc stageSwitchFunc;
    public SoldierCounterClearCountFunc stageCountFunc;
    public SoldierCounterAddScoreFunc stageScoreFunc;

    public bool isRotateTarget;
    public float baseAngle;
    public float angluarSpeed;
    public bool enableShowScoreEffect = true;

    /// <summary>
    /// Counts accepted entries since the last trigger; Process resets it to zero.
    /// </summary>
    private int _currentValue;
    /// <summary>
    /// Set once a positive repeat count runs out, after which no further entries are counted,
    /// although the unit check and kill still run.
    /// </summary>
    private bool _complete;
    private TowerFunc _currentTowerFunc;

    /// <summary>
    /// First-in, first-out queue of pending actions: ProcessTowerFunc appends to it, and
    /// UpdateGimmick takes from the front.
    /// </summary>
    List<TowerFunc> towerFuncList = new List<TowerFunc>();

    public override void Init(UnitBase unitBase)
    {
        base.Init(unitBase);
        if (skillPrefabData != null)
        {
            // Replaces the assigned template with a new instance parented under the unit, so
            // afterwards the field refers to the copy.
            skillPrefabData = UnityEngine.Object.Instantiate<SkillPrefabData>(skillPrefabData);
            skillPrefabData.transform.parent = _unitBase.transform;
        }
    }

    public override void EnterGimmick(DynamicUnit unit)
    {
        bool isOperatorMatched = false;

        //ユニットチェック
        if (!EnterUnitCheck(unit))
        {
            return;
        }

        //即死判定
        // Only a DeadOnCheckSuccess setting kills a unit that passed the check.
        if (unitCheckResult == UnitCheckResult.DeadOnCheckSuccess)
        {
            // A unit killed here still continues on to the counting steps below.
            unit.ForceDead(deadStateType, 1f);
        }

        if (_complete)
        {
            return;
        }

        //もしもタワー関数が実行中で、タワー関数が実行中は増やさないという設定なら何もしない。
        if (!isTowerFuncQueueing && _currentTowerFunc != null)
        {
            return;
        }

        //発動に指定のbuffが必要な場合、処理をcutする。
        if (haveBuffId != 0)
        {
            // A haveBuffId of zero means no buff is required; any conditionBuffType other than the
            // two handled leaves meetCondition false and rejects the unit.
            bool meetCondition = false;

            //通常のバフ状態を見る場合
            if (conditionBuffType == TriggerConditionBuffType.Buff)
            {
                meetCondition = unit.HaveBuffByContainerId(BuffContainerType.StageBuffContainer, haveBuffId);
            }

            //統合リストから探す場合
            else if (conditionBuffType == TriggerConditionBuffType.BuffMixGroup)
            {
                meetCondition = unit.HaveBuffByMixGroup(BuffContainerType.StageBuffContainer, haveBuffId);
            }

            //指定のバフがなかったら通らない。
            if (!meetCondition)
            {
                return;
            }
        }

        // The counter is incremented before the comparison, so the first accepted unit is compared
        // as 1.
        _currentValue++;
        isOperatorMatched = Util.CheckOperater(oper, checkValue, _currentValue);
        if (isOperatorMatched)
        {
            //やりたい処理をやる。
            Process();
        }
    }

    /// <summary>
    /// タワーのやりたい処理
    /// </summary>
    public void Process()
    {
        //タワーCtrl
        ProcessTowerFunc();

        //ステージスイッチ処理
        if ((funcType & SoldierCounterFuncType.StageSwitch) != SoldierCounterFuncType.None)
        {
            ProcessStageSwitch();
        }
        //クリアカウント処理
        if ((funcType & SoldierCounterFuncType.ClearCount) != SoldierCounterFuncType.None)
        {
            ProcessClearCount();
        }
        //スコア加算処理
        if ((funcType & SoldierCounterFuncType.Score) != SoldierCounterFuncType.None)
        {
            ProcessAddScore();
        }

        // The stage functions above read repeat before this decrement. For example, repeat 3
        // triggers three times (3, 2, 1) and then completes, 0 or 1 completes after the first
        // trigger, and -1 repeats forever; any other negative value is decremented and completes
        // at once.
        if (repeat == -1) //繰り返しが-１なら値だけリセットする
        {
            _currentValue = 0;
        }
        else
        {
            repeat--;
            _currentValue = 0;

            if (repeat <= 0)
            {
                _complete = true;
            }
        }
    }

    /// <summary>
    /// checkRepeatが合ってるか調べる
    /// </summary>
    /// <param name="checkRepeat"></param>
    /// <returns></returns>
    public bool CheckRepeat(int checkRepeat)
    {
        // Matches checkRepeat against the remaining repeat count: 0 or 1 match a trigger when
        // repeat is 0 or 1, an equal value matches exactly that trigger, and -1 matches every
        // trigger. For example, with repeat 3, checkRepeat 2 fires on the second trigger.
        bool meetRepeat = false;

        //最初の呼び出し
        if (checkRepeat == 0 || checkRepeat == 1)
        {
            if (repeat == 1 || repeat == 0)
            {
                meetRepeat = true;
            }
        }

        //指定繰り返し
        if (checkRepeat == repeat)
        {
            meetRepeat = true;
        }

        //常に行う場合
        if (checkRepeat == -1)
        {
            meetRepeat = true;
        }
        return meetRepeat;
    }
    /// <summary>
    /// タワーファンクションCtrl
    /// </summary>
    public void ProcessTowerFunc()
    {
        // Target selection follows a priority order: the decided target index when decision
        // parameters exist, otherwise the fixed transform, otherwise the world origin; a decided
        // index of -1 leaves targetPos unset.
        TowerFunc towerFnc = new TowerFunc();

        //Targetの選択をする場合
        if (targetDecision.targetDecisionParameters.Length != 0)
        {
            int targetIdx = targetDecision.DecideTargetIdx();
            if (targetIdx != -1)
            {
                // The cast goes through object so it compiles from the UnitBase field; it throws
                // at runtime if the unit is not a DynamicUnit.
                towerFnc.targetPos = ((DynamicUnit)(object)_unitBase).GetTargetPosByRange(targetIdx);
            }
        }

        //直接ターゲットが指定されている場合
        else if (targetTransform != null)
        {
            towerFnc.targetPos = targetTransform.position;
        }

        else
        {
            towerFnc.targetPos = Vector3.zero;
        }

        // When rotation is off, the entry starts out already rotated, so UpdateGimmick goes
        // straight to the skill step.
        towerFnc.rotateEnd = !isRotateTarget;
        towerFuncList.Add(towerFnc);

    }

    public override void UpdateGimmick(float deltaTime)
    {
        if (_currentTowerFunc != null)
        {
            //回転チェック＆処理
            if (!_currentTowerFunc.rotateEnd)
            {
                //回転先の指定
                Vector3 dir = _currentTowerFunc.targetPos - _unitBase.transform.position;
                // Zeroing z keeps the look direction in the 2D plane; the x and y quaternion
                // components are cleared, and the target rotation is rebuilt from its Euler angles
                // below.
                dir.z = 0;
                Quaternion rotateTo = Quaternion.LookRotation(dir, -Vector3.forward) * Quaternion.Euler(0, 0, baseAngle);
                rotateTo.x = 0;
                rotateTo.y = 0;

                //回転
                _unitBase.transform.rotation = Quaternion.RotateTowards(_unitBase.transform.rotation, Quaternion.Euler(rotateTo.eulerAngles), angluarSpeed * deltaTime);
                // RotateTowards caps each step at angluarSpeed times deltaTime degrees, so 90 per
                // second over 0.1 s turns at most 9 degrees; rotation counts as finished once the
                // z angles match approximately.
                if (Mathf.Approximately(_unitBase.transform.rotation.eulerAngles.z, rotateTo.eulerAngles.z))
                {
                    _currentTowerFunc.rotateEnd = true;
                }
            }

            // Without skillPrefabData, the entry ends as soon as the rotation finishes.
            if (skillPrefabData == null)
            {
                if (_currentTowerFunc.rotateEnd) _currentTowerFunc = null;
            }
            else if (!skillPrefabData.skill.IsPlay() && _currentTowerFunc.rotateEnd)
            {
                //回転終了、キャラの演出再生
                skillPrefabData.skill.PlaySkill((DynamicUnit)(object)_unitBase, _currentTowerFunc.targetPos);
            }

            // A skill started just above is updated in the same frame; when it stops playing,
            // clearing _currentTowerFunc lets the check below take the next queued entry right
            // away.
            if (skillPrefabData != null && skillPrefabData.skill.IsPlay())
            {
                //演出再生中
                skillPrefabData.skill.UpdateSkill(deltaTime);

                if (!skillPrefabData.skill.IsPlay())
                {
                    //演出終了
                    _currentTowerFunc = null;
                }
            }
        }

        // Taking the next entry comes last, so a newly taken entry is first processed on the next
        // call.
        if (_currentTowerFunc == null)
        {
            if (towerFuncList.Count > 0)
            {
                _currentTowerFunc = towerFuncList[0];
                towerFuncList.RemoveAt(0);
            }
        }
    }

    /// <summary>
    /// ステージスイッチCtrl
    /// </summary>
    public void ProcessStageSwitch()
    {
        // Each stage function runs only on the triggers whose remaining repeat matches its own
        // checkRepeat.
        if (!CheckRepeat(stageSwitchFunc.checkRepeat))
        {
            return;
        }

        Singleton<StageManager>.Instance.SetStageSwitch(stageSwitchFunc.stageSwitch, stageSwitchFunc.onOff);
    }

    /// <summary>
    /// クリアカウントCtrl
    /// </summary>
    public void ProcessClearCount()
    {
        if (!CheckRepeat(stageCountFunc.checkRepeat))
        {
            return;
        }

        Singleton<StageManager>.Instance.AddClearCount(stageCountFunc.addClearCount);
    }

    /// <summary>
    /// スコア加算
    /// </summary>
    public void ProcessAddScore()
    {
        if (!CheckRepeat(stageScoreFunc.checkRepeat))
        {
            return;
        }

        // The score is always added; the floating point display is created only when the effect is
        // enabled and the score is non-zero.
        if (enableShowScoreEffect && stageScoreFunc.addScore != 0)
        {
            Singleton<StageManager>.Instance.AddScore(stageScoreFunc.addScore, true);
            Singleton<UIManager>.Instance.CreatePoint(stageScoreFunc.addScore, gameObject);
        }
        else
        {
            Singleton<StageManager>.Instance.AddScore(stageScoreFunc.addScore, true);
        }
    }
}
