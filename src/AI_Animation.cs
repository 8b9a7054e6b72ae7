/*
 * Fires a named animation trigger on the unit when started, if one is set. It completes once the
 * accumulated update time reaches duration.
 */
using UnityEngine;

/// <summary>
/// アニメーション再生動作.
/// </summary>
public class AI_Animation : AI_Base
{
    public string strAnimationTrigger;

    public float duration = 0.0f;

    public override void PlayAI()
    {
        base.PlayAI();
        if (!string.IsNullOrEmpty(strAnimationTrigger))
        {
            _unit.PlayAnimation(strAnimationTrigger);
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

        // Time accumulates only through UpdateAI calls, so any frame in which a caller skips the
        // update does not count.
        _elpasedTime += deltaTime;
        if (_elpasedTime >= duration)
        {
            SetCompleteAI();
        }
    }
}
