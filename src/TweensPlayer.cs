/*
 * Plays sets of UITweeners together, filtered by an action type, and gives all of them a common
 * total length. Awake hands this player to every child tweener, inactive ones included, and
 * enabling the object plays tweens_Enable. Each play routine first measures the longest delay
 * (used for reverse play) and the longest span over the tweeners. It then starts them with
 * PlayForward(total) or PlayReverse(total, longestDelay). SetActionType records the current type
 * and raises OnActionTypeChanged. A type change made through PlayTween_Children also forces every
 * matched tween to restart from the beginning.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// 动效播放间接器, 用于批量播放动效.
/// </summary>
public class TweensPlayer : MonoBehaviour
{
	/// <summary>
	/// A single play target. cacheTweens is filled on the first play from the target's own
	/// UITweener components, not its children, and is reused afterwards.
	/// </summary>
	[Serializable]
	public class TweenTarget
	{
		public GameObject target;
		/// <summary>
		/// 缓存挂在 target 上的 UITweener 集合, 需确保运行时调用 TweensPlayer 的 PlayTweens 接口前, 对象上挂载的 UITweener 数量集不发生变化.
		/// </summary>
		public UITweener[] cacheTweens { get; set; }
	}

	[Serializable]
	public class TweenActionTypeInfo
	{
		public UITweener.ActionType _Type;
		public string _Name = string.Empty;
		public float _TotalTime = 10;

		public TweenActionTypeInfo(UITweener.ActionType type)
		{
			_Type = type;
		}
	}

	/// <summary>
	/// 动画类型配置数据
	/// </summary>
	public List<TweenActionTypeInfo> _TweenActionTypeInfo = new List<TweenActionTypeInfo>();

	/// <summary>
	/// 激活时播放的动效.
	/// </summary>
	public List<TweenTarget> tweens_Enable;

	/// <summary>
	/// 激活时播放的动效行为类型, 默认为 Anything.
	/// </summary>
	public UITweener.ActionType playerActionType;

	/// <summary>
	/// This starts at the enum's default value. The play methods call SetActionType only when the
	/// requested type differs, so the change event fires once per switch.
	/// </summary>
	[HideInInspector]
	public UITweener.ActionType currentActionType { get; private set; }

	void Awake()
	{
		// Passing true includes inactive children, so tweeners under disabled objects also receive
		// this player.
		UITweener[] tween = GetComponentsInChildren<UITweener>(true);
		for (int i = 0; i < tween.Length; ++i)
		{
			tween[i].SetTweensPlayer(this);
		}
	}

	void OnEnable()
	{
		// Every activation replays tweens_Enable forward, with playerActionType as the filter.
		PlayTweens(tweens_Enable, playerActionType);
	}

	/// <summary>
    /// 批量播放对象上挂着的动画效果. 所有动效总长度必须小于 0.25 秒且子节点下包含所需要的动效组件, 动画顺序依随动画组件定义顺序执行.
    /// </summary>
    /// <param name="tweens">挂着组件的目标.</param>
    /// <param name="actionType">具体的行为类型.</param>
    /// <param name="reverse">是否反向播放.</param>
    public void PlayTweens(List<TweenTarget> tweens, UITweener.ActionType actionType, bool reverse = false)
    {
        if (ListExtensions.IsNullOrEmpty(tweens))
        {
            return;
        }

		// Guarding on a change means OnActionTypeChanged is not raised again for repeated calls
		// with the same type.
		if (currentActionType != actionType)
		{
			SetActionType(actionType);
		}
        int sizeOfTweens = tweens.Count;
        float maxReveralDelay = 0.0f;
        float maxTotalDuration = 0.0f;

        // 预处理, 计算执行总时长以及最长延迟数据. 
        // ps: 反播下需要使用, 详见处理过程.
        if (reverse)
        {
            // Reverse play needs the longest delay across all cached tweeners first, because each
            // tweener's reversed timing is measured from it.
            for (int i = 0; i < sizeOfTweens; ++i)
            {
                TweenTarget tweenTarget = tweens[i];

                if (tweenTarget == null || null == tweenTarget.target)
                {
                    continue;
                }

                if (tweenTarget.cacheTweens == null)
                {
                    tweenTarget.cacheTweens = tweenTarget.target.GetComponents<UITweener>();
                }

                int sizeOfarrayTweens_Current = tweenTarget.cacheTweens.Length;
                for (int j = 0; j < sizeOfarrayTweens_Current; ++j)
                {
                    if (maxReveralDelay < tweenTarget.cacheTweens[j].delay)
                    {
                        maxReveralDelay = tweenTarget.cacheTweens[j].delay;
                    }
                }
            }
        }

        // The total is the longest span over every target, counting tweeners of any action type,
        // since the filter applies only when playing. The forward span is delay + duration; the
        // reversed span is maxDelay - delay + duration. For example, delays 0 and 0.1 with
        // durations of 0.2 give maxDelay 0.1, reversed spans of 0.3 and 0.2, and a total of 0.3.
        for (int i = 0; i < sizeOfTweens; ++i)
        {
            TweenTarget tweenTarget = tweens[i];

            if (tweenTarget == null || null == tweenTarget.target)
            {
                continue;
            }

            if (tweenTarget.cacheTweens == null)
            {
                tweenTarget.cacheTweens = tweenTarget.target.GetComponents<UITweener>();
            }

            int sizeOfarrayTweens_Current = tweenTarget.cacheTweens.Length;
            for (int j = 0; j < sizeOfarrayTweens_Current; ++j)
            {
                if (reverse)
                {
                    if (maxTotalDuration < maxReveralDelay - tweenTarget.cacheTweens[j].delay + tweenTarget.cacheTweens[j].duration)
                    {
                        maxTotalDuration = maxReveralDelay - tweenTarget.cacheTweens[j].delay + tweenTarget.cacheTweens[j].duration;
                    }
                }
                else if (maxTotalDuration < tweenTarget.cacheTweens[j].delay + tweenTarget.cacheTweens[j].duration)
                {
                    maxTotalDuration = tweenTarget.cacheTweens[j].delay + tweenTarget.cacheTweens[j].duration;
                }
            }
        }

        for (int i = 0; i < sizeOfTweens; ++i)
        {
            TweenTarget tweenTarget = tweens[i];

            if (tweenTarget == null || null == tweenTarget.target)
            {
                continue;
            }

            if (tweenTarget.cacheTweens == null)
            {
                tweenTarget.cacheTweens = tweenTarget.target.GetComponents<UITweener>();
            }

            int sizeOfarrayTweens_Current = tweenTarget.cacheTweens.Length;
            for (int j = 0; j < sizeOfarrayTweens_Current; ++j)
            {
                if (null == tweenTarget.cacheTweens[j])
                {
                    continue;
                }

                // Anything plays every tweener; any other type plays only the tweeners marked with
                // it.
                if (actionType != UITweener.ActionType.Anything &&
                    actionType != tweenTarget.cacheTweens[j].actionType)
                {
                    continue;
                }

                if (reverse)
                {
                    tweenTarget.cacheTweens[j].PlayReverse(maxTotalDuration, maxReveralDelay);
                    tweenTarget.cacheTweens[j].ResetToBeginning();
                }
                else
                {
                    tweenTarget.cacheTweens[j].ResetToBeginning();
                    tweenTarget.cacheTweens[j].PlayForward(maxTotalDuration);
                }
            }
        }
    }
    
    /// <summary>
    /// 播放子节点下的所有动画效果. 所有动效总长度必须小于 0.25 秒且子节点下包含所需要的动效组件, 动画顺序依随动画组件定义顺序执行. 
	/// PS: 立即播放, 不做主选项的自动过滤.
    /// </summary>
    /// <param name="actionType">具体的行为类型.</param>
    /// <param name="changeActionType">是否修改播放器中的默认播放行为类型.</param>
    /// <param name="reverse">是否反向播放.</param>
    public void PlayTween_Children(UITweener.ActionType actionType, bool changeActionType, bool reverse)
    {
        // Only active children are collected here, unlike Awake and UpdateFrom, which include
        // inactive ones.
        UITweener[] arrayTweens = gameObject.GetComponentsInChildren<UITweener>();
        float timeOffset = 0.0f;
        float maxTotalDuration = 0.0f;

        // 预处理, 计算执行总时长以及最长延迟数据. 
        // ps: 反播下需要使用, 详见处理过程.
        if (reverse)
        {
            // In reverse, the total starts as the longest forward span, so it ends as the larger
            // of the forward and reversed maxima.
            foreach (UITweener tween in arrayTweens)
            {
                if (timeOffset < tween.delay)
                {
                    timeOffset = tween.delay;
                }

                if (maxTotalDuration < tween.delay + tween.duration)
                {
                    maxTotalDuration = tween.delay + tween.duration;
                }
            }
        }

        foreach (UITweener tween in arrayTweens)
        {
            if (reverse)
            {
                if (maxTotalDuration < timeOffset - tween.delay + tween.duration)
                {
                    maxTotalDuration = timeOffset - tween.delay + tween.duration;
                }
            }
            else if (maxTotalDuration < tween.delay + tween.duration)
            {
                maxTotalDuration = tween.delay + tween.duration;
            }
        }

        foreach (UITweener tween in arrayTweens)
        {
            if (actionType != UITweener.ActionType.Anything &&
				actionType != tween.actionType)
            {
                continue;
            }

            if (reverse)
            {
                bool from = false;
                // A tweener already set to Reverse, or any tweener right after a type change,
                // restarts from the beginning of its run. Otherwise it turns around from its
                // current point.
                if (tween.direction == AnimationOrTween.Direction.Reverse)
                {
                    from = true;
                }

                if (changeActionType)
                {
                    from = true;
                }

                if (from)
                {
                    tween.ResetToBeginning();
                    tween.PlayReverse(maxTotalDuration, timeOffset);
                }
                else
                {
                    tween.PlayReverse(maxTotalDuration, timeOffset);
                }
            }
            else
            {
                bool fromBegin = false;
                // Forward works the same way: a tweener already playing Forward, or every tweener
                // after a type change, restarts, while one heading in reverse continues from where
                // it is.
                if (tween.direction == AnimationOrTween.Direction.Forward)
                {
                    fromBegin = true;
                }

                if (changeActionType)
                {
                    fromBegin = true;
                }

                if (fromBegin)
                {
                    tween.ResetToBeginning();
                    tween.PlayForward(maxTotalDuration);
                }
                else
                {
                    tween.PlayForward(maxTotalDuration);
                }
            }
        }
    }

	/// <summary>
	/// Records the new type and tells the three-argument version whether it changed, which forces
	/// every matched tweener to restart.
	/// </summary>
	public void PlayTween_Children(UITweener.ActionType actionType, bool reverse = false)
	{
		bool changeActionType = false;

		if (currentActionType != actionType)
		{
			SetActionType(actionType);
			changeActionType = true;
		}
		PlayTween_Children(actionType, changeActionType, reverse);
	}

	//用于动画播放和动画播放分离
	public Action OnActionTypeChanged;
	public void SetActionType(UITweener.ActionType actionType)
	{
		// The type is set and OnActionTypeChanged is raised on every call, even without a change;
		// the callers here compare first.
		currentActionType = actionType;
		if (OnActionTypeChanged != null)
		{
			OnActionTypeChanged();
		}
	}

	/// <summary>
	/// 按主选项批量播放子节点动画.
    /// </summary>
    /// <param name="actionType">具体的动画行为类型.</param>
    /// <param name="reverse">是否反向播放.</param>
	public void PlayTween_ChildrenByAction(UITweener.ActionType actionType, bool reverse)
	{
		if (currentActionType != actionType)
		{
			SetActionType(actionType);
		}

		// Unlike PlayTween_Children, the match here is exact: Anything selects only tweeners typed
		// Anything. The measuring passes skip other types as well, so the total covers only the
		// tweeners that play. A type switch does not force restarts here.
		UITweener[] tweens = gameObject.GetComponentsInChildren<UITweener>();
		float timeOffset = 0.0f;
		float maxTotalDuration = 0.0f;


		// 预处理, 计算执行总时长以及最长延迟数据. 
		// ps: 反播下需要使用, 详见处理过程.
		if (reverse)
		{
			foreach (UITweener tween in tweens)
			{
				if (tween.actionType != actionType)
				{
					continue;
				}

				if (timeOffset < tween.delay)
				{
					timeOffset = tween.delay;
				}

				if (maxTotalDuration < tween.delay + tween.duration)
				{
					maxTotalDuration = tween.delay + tween.duration;
				}
			}
		}

		foreach (UITweener tween in tweens)
		{
			if (tween.actionType != actionType)
			{
				continue;
			}
			if (reverse)
			{
				if (maxTotalDuration < timeOffset - tween.delay + tween.duration)
				{
					maxTotalDuration = timeOffset - tween.delay + tween.duration;
				}
			}
			else if (maxTotalDuration < tween.delay + tween.duration)
			{
				maxTotalDuration = tween.delay + tween.duration;
			}
		}

		foreach (UITweener tween in tweens)
		{
			if (tween.actionType != actionType)
			{
				continue;
			}

			if (reverse)
			{
				bool from = false;
				if (tween.direction == AnimationOrTween.Direction.Reverse)
				{
					from = true;
				}


				if (from)
				{
					tween.ResetToBeginning();
					tween.PlayReverse(maxTotalDuration, timeOffset);
				}
				else
				{
					tween.PlayReverse(maxTotalDuration, timeOffset);
				}
			}
			else
			{
				bool fromBegin = false;
				if (tween.direction == AnimationOrTween.Direction.Forward)
				{
					fromBegin = true;

				}


				if (fromBegin)
				{
					tween.ResetToBeginning();
					tween.PlayForward(maxTotalDuration);
				}
				else
				{
					tween.PlayForward(maxTotalDuration);
				}
			}
		}
	}


	public void UpdateFrom(UITweener.ActionType actionType)
	{
		// Puts every matching tweener, inactive ones included, at factor 0 (its starting values)
		// without playing it.
		UITweener[] tweens = gameObject.GetComponentsInChildren<UITweener>(true);
		foreach (UITweener tween in tweens)
		{
			if ((null == tween) || tween.actionType != actionType)
			{
				continue;
			}

			tween.Sample(0, false);
		}
	}
}
