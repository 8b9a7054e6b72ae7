/*
 * Runs a unit's AI steps one after another. Init gathers the AI_Base components found directly on
 * this object's children and initializes each one with the unit. PlayAIBehaviour resets every step
 * and arms the sequence, and UpdateAI is then called with the frame time to advance it. Each call
 * does at most one thing to the current step: it starts it, updates it, or moves the index past it
 * once it reports completion. Starting the next step therefore waits for the following call. When
 * the last step completes, the whole sequence is reset and stops playing.
 */
using UnityEngine;
using System.Collections.Generic;

public class AIBehaviour : MonoBehaviourExtend
{
    public AI_Base[] aiDatas = null;

    /// <summary>
    /// Index into aiDatas of the step being run; StopAIBehaviour sets it back to 0.
    /// </summary>
    int _currentIdx = 0;

    bool _isPlay = false;

    public TriggerCondition condition;

    // 実行ディレイ.
    public float executeDelay;

    public void Init( DynamicUnit dynamicUnit )
    {
        // Only direct children are searched, and children without an AI_Base are skipped, so
        // aiDatas holds no null entries after Init.
        var aiList = new List<AI_Base>();
        for( int i = 0 ; i < this.transform.childCount ; i++ )
        {
            var ai = this.transform.GetChild(i).GetComponent<AI_Base>();
            if( ai != null )
            {
                aiList.Add(ai);
            }
        }
        
        this.aiDatas = aiList.ToArray();
        aiList.Clear();
        
        foreach( var ai in this.aiDatas )
        {
            if (ai == null) continue;
            ai.Init(dynamicUnit);
        }
    }

    public void StopAIBehaviour()
    {
        _currentIdx = 0;
        foreach( var ai in this.aiDatas )
        {
            if (ai == null) continue;
            ai.ResetAI();
        }
        _isPlay = false;
    }

    public void PauseAIBehaviour( bool pause )
    {
        // Pause requests are ignored while stopped, and an index past the end does nothing.
        if (!_isPlay) return;

        if( this.aiDatas.Length > _currentIdx )
        {
            this.aiDatas[_currentIdx].SetPauseAI(pause);
        }
    }

    public void PlayAIBehaviour()
    {
        // Stopping first resets every step and rewinds to index 0, so replaying always starts from
        // the first step.
        StopAIBehaviour();
        _isPlay = true;
    }

    public bool IsPlaying()
    {
        return _isPlay;
    }

    public void UpdateAI(float deltaTime)
    {
        if ( !_isPlay )
        {
            return;
        }

        if( this.aiDatas.Length <= _currentIdx )
        {
            StopAIBehaviour();
        }
        else
        {
            var ai = this.aiDatas[_currentIdx];

            // 完了判定.
            if ( ai.IsCompleteAI() )
            {
                // 次へ.
                if (this.aiDatas.Length <= _currentIdx + 1)
                {
                    StopAIBehaviour();
                }
                else
                {
                    // With two steps, the call in which step 0 completes only moves the index to
                    // 1. Step 1 gets PlayAI on the next call and its first UpdateAI on the call
                    // after that.
                    _currentIdx++;
                }
            }
            else
            {
                // 再生していないなら開始.
                if ( !ai.IsPlayAI() )
                {
                    ai.PlayAI();
                }
                else
                {
                    // ポーズ中.
                    if ( ai.IsPauseAI() ) return;

                    // 更新処理.
                    ai.UpdateAI( deltaTime );
                }
            }   
        }
    }

    /// <summary>
    /// 条件のチェック.
    /// </summary>
    /// <returns></returns>
    public bool CheckAIBehaviourCondition()
    {
        if( condition == null )
        {
            // With no condition set, the behaviour is always allowed.
            return true;
        }

        return condition.CheckCondition();
    }

    public AI_Base GetCurrentAI_Base()
    {
        // Returns null while stopped, so callers see no current step between runs.
        if( IsPlaying() && this.aiDatas.Length > _currentIdx )
        {
            return this.aiDatas[_currentIdx]; 
        }
        return null;
    }
}
