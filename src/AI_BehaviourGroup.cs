/*
 * Chooses which AIBehaviour a unit runs next from a list of weighted entries. Init copies the
 * serialized entries into a working list and initializes each behaviour. SelectAIBehavour then
 * picks by random draw, by list order, or by highest value, depending on desicionType. In the two
 * eliminating modes, each pick spends one point of the entry's value and drops the entry at zero.
 * Once the working and waiting lists are both empty, the copies are rebuilt from the serialized
 * data. An entry whose behaviour has an executeDelay is moved to a waiting list for that many
 * seconds and cannot be picked again meanwhile.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 行動判断値付きAI行動.
/// </summary>
[System.Serializable]
public class DesicionAIBehaviour
{
    // 行動判断値.
    public int desicionValue;
    // 行動ビヘイビア.
    public AIBehaviour aiBehaviour;
}

/// <summary>
/// 優先度ソートのための比較.
/// </summary>
public class DesicionAIBehaviourComparer : IComparer<DesicionAIBehaviour>
{
    #region IComparer<DesicionAIBehaviour>メンバ

    /// <summary>
    /// Orders by desicionValue from high to low, so sorting with it puts the largest value first.
    /// Equal values compare as 0, and List.Sort may reorder them.
    /// </summary>
    public int Compare(DesicionAIBehaviour x, DesicionAIBehaviour y)
    {
        if (x.desicionValue == y.desicionValue) 
        {
            return 0;
        }
        else if (x.desicionValue < y.desicionValue)
        {
            return 1;
        }
        else
        {
            return -1;
        }
    }

    #endregion

}

/// <summary>
/// 行動群.
/// </summary>
public class AIBehaviourGroup : MonoBehaviourExtend
{
    // 行動判断値付きリスト.
    public DesicionAIBehaviour[] _aiBehaviours;

    // 発動条件.
    public TriggerCondition condition;

    // 選択方式.
    public AIBehviourGroupDesicionType desicionType;

    // 実行ディレイ.
    public float executeDelay;

    /// <summary>
    /// Working copies that the picks consume. Entries move out to _waitAiBehaviour during a delay
    /// and come back when it ends.
    /// </summary>
    private List<DesicionAIBehaviour> _listAiBehaviour = new List<DesicionAIBehaviour>();

    private List<DesicionAIBehaviour> _waitAiBehaviour = new List<DesicionAIBehaviour>();

    public void Init( DynamicUnit dynamicUnit )
    {
        // AIビヘイビアをコピー.
        InitAIBehaviour();

        foreach( var action in _listAiBehaviour )
        {
            action.aiBehaviour.Init(dynamicUnit);
        }
    }

    /// <summary>
    /// ビヘイビアの初期化.
    /// </summary>
    public void InitAIBehaviour()
	{
        _listAiBehaviour.Clear();
        foreach (var d in _aiBehaviours)
        {
            // Fresh copies are made so that decrementing desicionValue never touches the
            // serialized _aiBehaviours, which is what lets a reset restore the original counts.
            var d2 = new DesicionAIBehaviour();
            d2.desicionValue = d.desicionValue;
            d2.aiBehaviour = d.aiBehaviour;
            _listAiBehaviour.Add(d2);
        }
    }

    /// <summary>
    /// 条件のチェック.
    /// </summary>
    /// <returns></returns>
    public bool CheckAIBehaviourGroupCondition()
    {
        if (condition == null)
        {
            return true;
        }

        return condition.CheckCondition();
    }

    /// <summary>
    /// 行動選択.
    /// </summary>
    /// <returns></returns>
    public AIBehaviour SelectAIBehavour()
    {
        AIBehaviour aiBehaviour = null;
        
        switch ( desicionType )
        {
            case AIBehviourGroupDesicionType.EliminateRandom:
                // 消滅あり・ランダム.
                // 時限付き再出現処理.
                if (_listAiBehaviour.Count != 0)
                {
                    int count = _listAiBehaviour.Count;
                    int selectIdx = UnityEngine.Random.Range(0, count);
                    var selectedDesicion = _listAiBehaviour[selectIdx];
                    // The point is spent even if the behaviour's condition fails below, so a
                    // failed pick still counts toward removal. For example, a value of 2 allows
                    // two picks before the entry is removed.
                    selectedDesicion.desicionValue--;
                    aiBehaviour = selectedDesicion.aiBehaviour;
                    // 実行ディレイ指定がある場合は、ここで実行判定しちゃったら指定になる.
                    if (!aiBehaviour.CheckAIBehaviourCondition())
                    {
                        aiBehaviour = null;
                    }
                    if (selectedDesicion.desicionValue <= 0)
                    {
                        // A removed entry gets no delay coroutine, since it cannot be picked again
                        // until a reset.
                        _listAiBehaviour.Remove(selectedDesicion);
                    }
                    else
                    {
                        if (aiBehaviour != null)
                        {
                            if (aiBehaviour.executeDelay > 0)
                            {
                                // Started only for entries that stay in the list and passed their
                                // condition. The coroutine runs up to its first yield at once, so
                                // the entry is already in the waiting list when this method
                                // returns.
                                StartCoroutine(ExecuteDelayAIBehavour(selectedDesicion, aiBehaviour.executeDelay));
                            }
                        }
                    }
                    // リストが空になったらリストを元に戻す.
                    if (_listAiBehaviour.Count == 0 && _waitAiBehaviour.Count == 0)
                    {
                        // The rebuild waits until no entry is sitting out a delay. Otherwise the
                        // coroutine would later add its old copy back next to the new copies.
                        InitAIBehaviour();
                    }
                }
                break;
            case AIBehviourGroupDesicionType.EliminateOrder:
                if (_listAiBehaviour.Count != 0)
                {
                    // Always takes the head of the list. An entry returning from a delay is
                    // appended at the end, so delaying A in the list A,B leaves B,A once the delay
                    // ends.
                    var selectedDesicion = _listAiBehaviour[0];
                    selectedDesicion.desicionValue--;
                    aiBehaviour = selectedDesicion.aiBehaviour;
                    // 実行ディレイ指定がある場合は、ここで実行判定しちゃったら指定になる.
                    if (!aiBehaviour.CheckAIBehaviourCondition())
                    {
                        aiBehaviour = null;
                    }
                    if (selectedDesicion.desicionValue  <= 0)
                    {
                        _listAiBehaviour.Remove(selectedDesicion);
                    }
                    else
                    {
                        if (aiBehaviour != null)
                        {
                            if (aiBehaviour.executeDelay > 0)
                            {
                                StartCoroutine( ExecuteDelayAIBehavour(selectedDesicion, aiBehaviour.executeDelay));
                            }

                        }
                    }
                    // リストが空になったらリストを元に戻す.
                    if (_listAiBehaviour.Count == 0 && _waitAiBehaviour.Count == 0)
                    {
                        InitAIBehaviour();
                    }
                }
                break;
            case AIBehviourGroupDesicionType.Priority:
                if (_listAiBehaviour.Count != 0)
                {
                    // 優先順に上から実行（内容は判断値無視）
                    // ソートする.
                    _listAiBehaviour.Sort(new DesicionAIBehaviourComparer());
                    // Only a default: it is replaced whenever a behaviour passes, and it goes
                    // unused when none does.
                    var selectedDesicion = _listAiBehaviour[0];
                    for (int i = 0; i < _listAiBehaviour.Count; i++)
                    {
                        if (_listAiBehaviour[i].aiBehaviour.CheckAIBehaviourCondition())
                        {
                            selectedDesicion = _listAiBehaviour[i];
                            aiBehaviour = _listAiBehaviour[i].aiBehaviour;
                            break;
                        }
                    }
                    if ( aiBehaviour != null )
                    {
                        if (aiBehaviour.executeDelay > 0)
                        {
                            StartCoroutine(ExecuteDelayAIBehavour(selectedDesicion, aiBehaviour.executeDelay));
                        }
                    }
                }
                break;
        }
        return aiBehaviour;
    }

    /// <summary>
    /// ディレイ分一時的にリストから除外用コルーチン.
    /// </summary>
    /// <param name="desicionAIBehaviour"></param>
    /// <param name="delay"></param>
    /// <returns></returns>
    public IEnumerator ExecuteDelayAIBehavour(DesicionAIBehaviour desicionAIBehaviour,float delay )
    {
        // A delay of zero or less leaves both lists untouched.
        if( delay <= 0 )
        {
            yield break;
        }

        _listAiBehaviour.Remove( desicionAIBehaviour );
        _waitAiBehaviour.Add(desicionAIBehaviour);

        yield return new WaitForSeconds( delay );

        // Appended at the end of the working list. This changes the order seen by EliminateOrder
        // and the index each entry gets in EliminateRandom.
        _listAiBehaviour.Add(desicionAIBehaviour);
        _waitAiBehaviour.Remove(desicionAIBehaviour);
    }
}
