/*
 * Plays a named action on the unit when started, if one is set. It then reports itself complete
 * once the time fed in through UpdateAI reaches duration.
 */
using UnityEngine;

/// <summary>
/// アクション再生動作.
/// </summary>
public class AI_Action : AI_Base
{
    public string strAction;

    public float duration = 0.0f;

    public override void PlayAI()
    {
        base.PlayAI();
        if (!string.IsNullOrEmpty(strAction) )
        {
            _unit.PlayAction(strAction);
        }
    }

    /// <summary>
    /// 更新処理.
    /// </summary>
    /// <param name="deltaTime">デルタタイム.</param>
    public override void UpdateAI(float deltaTime)
    {
        if (!IsPlayAI())
        {
            return;
        }

        _elpasedTime += deltaTime;
        // With a duration of 0, the step completes on its first update.
        if (_elpasedTime >= duration)
        {
            SetCompleteAI();
        }
    }
}
