using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 시간에 따른 값 조절의 기본 클래스입니다.
/// </summary>
/// <remarks>
/// 객체의 위치나 크기등 시간에 따라 변화는 값을 조절해야 하는 경우에 이클래스를 상속받아 구현합니다.<br>
/// [키워드 : 트위닝(twining)]
/// </remarks>
public abstract class UITweener : MonoBehaviour, ITweenTimeController
{
	/// <summary>
	/// 진행 중인 트위너를 가져옵니다.
	/// </summary>
    public static UITweener current;

	/// <summary>
	/// 생성시 파라메터에 필요한 보간법 곡선 규칙.
	/// </summary>
	public enum Method
	{
		Linear,       //! 선형 보간. 주어진 변화량에서 보완이 커서 계단 현상이 발생할지 모름.
		EaseIn,       //! 주어진 속성값의 차이만큼 변화하나 시작점이 매우 느림.
		EaseOut,      //! 주어진 속성값의 차이만큼 변화하나 끝점이 매우 느림.
		EaseInOut,    //! 주어진 속성값의 차이만큼 변화하나 시작, 끝점이 느리고 중간점이 빠름.
		BounceIn,     //! 시작지점 부분에서 튕김 口'_
		BounceOut,    //! 끝지점 부분에서 튕김 _`口
	}

	/// <summary>
	/// 트위닝 애니매이션의 흐름을 어떻게 할지 정의
	/// </summary>
	public enum Style
	{
		Once,		//! 한번만 진행
		Loop,		//! 반복 진행
		PingPong,	//! 증가-감소 반복
	}

	/// <summary>
	/// 생성시 필요한 액션의 종류
	/// </summary>
	/// <remarks>
	/// 팝업의 상황에 따라 나타나거나 사라지는 액션을 다르게 적용하기 위해 사용합니다.
	/// </remarks>
	public enum ActionType
	{
		Show,		//! 등장시 보여지는 효과들
		Hide,		//! 퇴장시 보여지는 효과들
		Type1,
		Type2,
		Type3,
		Type4,
		Type5,
		Type6,
		Type7,
		Type8,
		Type9,
		Forward, Backward, ForwardEnable, BackwardEnable,
		Custom = 100,					//! Editor상에서 커스텀 팁로 제작시 사용됨(임시)
		Anything = 9999,	//! 조건없음.(조건 Tween시 해당 Type에 포함되는 타입으로 정의)
		Invalidate	= System.UInt16.MaxValue,		//! 유효한 타입이 아님을 정의
	}

	/// <summary>
	/// 트위닝 보정에 반영시킬 커브
	/// </summary>
    [HideInInspector]
    public AnimationCurve animationCurve = new AnimationCurve(new Keyframe[] { new Keyframe(0f, 0f, 0f, 1f), new Keyframe(1f, 1f, 1f, 0f) });

	//! 타임스케일을 무시할지 결정 (기본 true)
    [HideInInspector]
    public bool ignoreTimeScale = true;

	//! 진행 시간(초)
    [HideInInspector]
    public float duration = 1f;

	//! 보간 곡식
    [HideInInspector]
    public Method method;

	//! 트위닝 방식
    [HideInInspector]
    public Style style;

	//! 액션 타입
    [HideInInspector]
    public ActionType actionType;

	//! 시작지연 시간(초)
    [HideInInspector]
    public float delay = 0f;

    // 액션 타입을 무효화 처리해야하는 타입인지 정의
    // 예를들어 버튼이 Press 처리용 임시 타입이 있는데, 이 타입의 경우 무효화 시켜줘야 하는 감지가 있기 때문에 아래 변수값 사용
    public bool invalidateWhenFinish = false;

    // go 진행시 커브를 좀더 가파르게 진행할지 결정
    [HideInInspector]
    public bool steeperCurves = false;

    // true 값시 from 진행 시간 지연 후 보간 진행됨. delay 시간 용량 보다 먼저 실행됨
    [HideInInspector]
    public bool enableFromValue = false;
    private bool applyFromValue = false;

    // 진행 완료시 꺼줘야 하는 오브젝트 등록
    [HideInInspector]
    public GameObject deactiveTargetObject;
    [HideInInspector]
    public bool finishDeactiveObject = false;
    [HideInInspector]
    public bool finishDeactiveOnlyReverse = false;
    
    // destroy 처리의 용도는 별로 없다고 판단
    [HideInInspector]
    public bool destroyWhenFinished = false;

    // 트위닝 그룹
    [HideInInspector]
    public int tweenGroup = 0;

    // 트위너중 가장 긴 진행시간(초)
    private float tweensMaxLength = 0;

    // 트위너중 가장 긴 진행 대기시간
    private float tweensMaxDelay = 0;

	//! 이클래스가 진행 완료시 전달할 이벤트를 수신하는 객체
    [HideInInspector]
    public GameObject eventReceiver;

	//! 전달할 이벤트의 이름
    [HideInInspector]
    public string callWhenFinished;

	//! 진행 시작전 이벤트
    [HideInInspector]
    public List<EventDelegate> onStarted = new List<EventDelegate>();

	//! 에니메이션 완료시 전달할 이벤트
    [HideInInspector]
    public List<EventDelegate> onFinished = new List<EventDelegate>();

	// AmountPerDelta(진행시간초과 사용할 수 있는 데이터)가 풀로 채워지지 않음을 방지하기 위해 1000으로 초기화
	private float mAmountPerDelta = 1000f;

	// 현재 진행되고 있는 동작이 유효한지 여부
    bool _isValidActionType = true;

	// 트위너 스택 쌓이지 않도록 체크용도로 사용
    private bool mStarted;

	// 딜레이 시간이 모두 끝났는지 체크용도로 사용
    private bool mStartDelayFinished;

	// 트위너 진행시 필요한 시간에 대한 정보를 담음.
    private float mStartTime;
    private float mDuration;

	// 현재 진행 정도
    private float mFactor;
    private float mInitTime;
    private float mTotalTime;

    private TweensPlayer _tweensPlayer;

    //! 완료 이벤트 트리거
    private List<EventDelegate> mTemp;

    /// <summary>
    /// 보간된 값을 실제 대상에 반영합니다.
    /// </summary>
    protected abstract void OnUpdate(float factor, bool isFinished);

    // 역순 대기시간: TweenPlayer가 있어야만 ActionType을 체크하여 딜레이 시간을 체크함
    [HideInInspector]
    public bool useReverseDelay
    {
        get
        {
            // This is always true, so a reverse start always takes its delay from reverseDelay.
            return true;
        }
    }

    // 역순 딜레이 시간
    [HideInInspector]
    public float reverseDelay
    {
        get
        {
            if (null == _tweensPlayer)
            {
                _tweensPlayer = GetComponent<TweensPlayer>();
                if (null == _tweensPlayer)
                    _tweensPlayer = GetComponentInParent<TweensPlayer>();

                // Without a player, the reverse delay is zero.
                if (null == _tweensPlayer) return 0.0f;
            }

            TweensPlayer.TweenActionTypeInfo actionTypeInfo = _tweensPlayer._TweenActionTypeInfo.Find((TweensPlayer.TweenActionTypeInfo X) => { return X._Type == actionType; });
            if (null == actionTypeInfo) return 0.0f;

            // The reverse delay mirrors the forward timing, so the tween that ends last going
            // forward starts first in reverse. For example, a total of 2 with delay 0.5 and
            // duration 1 gives 0.5.
            return actionTypeInfo._TotalTime - (duration + delay);
        }
    }

	/// <summary>
	/// 현재 진행 위치에서의 보간값.
	/// </summary>
	public float amountPerDelta
	{
		get
		{
            // A zero duration returns 1000 without updating mDuration. update then adds a whole 1
            // to the factor, so the tween completes in one step.
            if (duration == 0f) return 1000f;

			if (mDuration != duration)
			{
				mDuration		= duration;
				// Recomputed only when duration changes, and it keeps the current sign so a
				// reversed tween stays reversed. For example, duration 0.5 while reversing gives
				// -2 per second. The initial 1000 supplies only the positive sign.
				mAmountPerDelta = Mathf.Abs(1f / duration) * Mathf.Sign(mAmountPerDelta);
			}
			return mAmountPerDelta;
		}
	}

	/// <summary>
	/// 진행 정도. 시간의 값 0~1 사이의 값.
	/// </summary>
	public float tweenFactor
	{
		get
		{
			return mFactor;
		}
		set
		{
			// The factor is always kept within 0 to 1.
			mFactor = Mathf.Clamp01(value);
		}
	}

	/// <summary>
	/// 진행 방향
	/// </summary>
	public AnimationOrTween.Direction direction
	{
		get
		{
			return (amountPerDelta < 0f ? AnimationOrTween.Direction.Reverse : AnimationOrTween.Direction.Forward);
		}
	}

	/// <summary>
	/// 순방향인지 여부
	/// </summary>
	public bool isForward
	{
		get
		{
			return direction == AnimationOrTween.Direction.Forward;
		}
	}

	///////////////////////////////

    //! 진행 시작 대기 시간
    public float _StartDelay
    {
        get
        {
            return delay;
        }
        set
        {
            delay = value;
        }
    }

    public float _Factor
    {
        get
        {
            return tweenFactor;
        }
        set
        {
            tweenFactor = value;
        }
    }

    public float _Duration
    {
        get
        {
            return duration;
        }
        set
        {
            duration = value;
        }
    }

    public ActionType _Type
    {
        get
        {
            return actionType;
        }
    }

    public GameObject _GameObject
    {
        get
        {
            return gameObject;
        }
    }

    public bool _TweenEnable
    {
        get
        {
            return enabled;
        }
        set
        {
            enabled = value;
        }
    }

    //////////////////////////////

    public void UpdateTween(float time, float delta)
    {
        update(time, delta);
    }

    public void TweenReset()
    {
        ResetToBeginning();
    }
    
    public void TweenPlay(float time, bool forward)
    {
        if (forward)
        {
            // The factor starts at the end matching the direction. Play then advances it.
            tweenFactor = 0.0f;
        }
        else
        {
            tweenFactor = 1.0f;
        }

        Play(time, forward, 0.0f, 0.0f);
    }

	void Reset()
	{
		// Captures the current values only while the tween has not run, so a live tween keeps its
		// endpoints.
		if (!mStarted)
		{
			SetStartToCurrentValue();
			SetEndToCurrentValue();
		}
	}

	/// <summary>
	/// Update the tweening factor and call the virtual update function.
	/// </summary>

	protected virtual void Start() { Update(); }

	/// <summary>
	/// 객체가 진행을 시작했음을 알림.
	/// </summary>
	/// <returns></returns>
	public bool IsStarted()
	{
		return mStarted;
	}

    /// <summary>
    /// 트위닝이 가능한 동작 상황인지 여부
    /// </summary>
    /// <returns></returns>
    bool IsValidActionType()
    {
        // A cached true is returned as is. Only a false value is checked again against the player.
        if (_isValidActionType) return true;

        // TweensPlayer가 없는 항목들은 ActionType을 체크하지 않는다.
        if (null == _tweensPlayer)
        {
            _isValidActionType = true;
            return true;
        }

        return _isValidActionType = (actionType == _tweensPlayer.currentActionType);
    }

    public void SetValidActionType(bool forceValidActionType)
    {
        _isValidActionType = forceValidActionType;
    }

	//! 갱신
    void update(float time, float delta)
    {
        // 커스텀 타입 혹은 현재 타입이 유효한 상황이 아니면 갱신안됨
        if (actionType != ActionType.Custom && (_isValidActionType == false)) 
            return;

        // 시작시 한번만 처리되어야 하는 데이터들 (Resource Load 시 값을 제대로 불러온 후 적용하기 위해 OnEnable에서 하지 않고 업데이트 구문에서 체크)
        if (enableFromValue && !applyFromValue)
        {
            // The start value is applied once, before the delay runs, so the object shows its
            // starting pose while it waits.
            applyFromValue = true;

            float toFactor = isForward ? 0f : 1f;
            Sample(toFactor, false);
        }

		if (!mStarted)
		{
			// The first frame uses a zero delta, so the factor does not jump by the time that
			// passed before the tween started.
			delta = 0f;
			mStarted = true;

            // 완료시 자동으로 자신의 게임오브젝트를 삭제
            if (destroyWhenFinished)
            {
                EventDelegate DeligateSelfDestroy = new EventDelegate(this, "SelfDestroy");
                // The delegate is bound by method name. SelfDestroy destroys only this component.
                EventDelegate.Add(onFinished, DeligateSelfDestroy);
            }

            float backTime = 0;
            float startDelay = 0; 

            if (direction == AnimationOrTween.Direction.Reverse)
            {
                // Reversing before the group's total time is over starts the reverse early by the
                // remaining time, clamped so it is never negative.
                backTime = mTotalTime - time;
                if (0 > backTime) backTime = 0;

                if (useReverseDelay)
                {
                    if (tweensMaxDelay < reverseDelay)
                        tweensMaxDelay = reverseDelay;

                    startDelay = reverseDelay;
                }
                else
                {
                    if (tweensMaxDelay < delay)
                        tweensMaxDelay = delay;

                    startDelay = tweensMaxDelay - delay;
                }
            }
            else
            {
                // this is not first tween, then need to look moving turn
                if (mTotalTime > time)
                {
                    // A forward replay during a running group subtracts the time already spent
                    // since mInitTime from the group length.
                    backTime = tweensMaxLength - (time - mInitTime);
                    if (0 > backTime) backTime = 0;
                }

                startDelay = delay;
            }


            // The start is pushed back by backTime so a tween restarted partway through its group
            // lines up with where the group already is. For example, with time 10, delay 0.5 and
            // no backTime, mStartTime is 10.5, mInitTime is 10 and mTotalTime is 10 plus
            // tweensMaxLength.
            mStartTime = time + startDelay - backTime;
            mInitTime = mStartTime - startDelay;
            mTotalTime = mInitTime + tweensMaxLength;

            // ex. max ---------------------------
            // 1. gap  ---------------- delay ----
            // ex. new ---------------------------
            // 2. gap  -------------------- delay 
            // ex. new ---------------------------
        }

        //! 트위닝 딜레이 완료까지 대기
        if (time < mStartTime)
        {
            return;
        }
        
        if (!mStartDelayFinished)
        {
            mStartDelayFinished = true;
            
            // 정의된 상태일때만 진행되는 이벤트 ( 초 )
            if (null != onStarted)
            {
                EventDelegate.Execute(onStarted);
            }
        }

        // Advance the sampling factor
        mFactor += duration == 0f ? 1f : amountPerDelta * delta;

        // Loop style simply resets the play factor after it exceeds 1.
        if (style == Style.Loop)
        {
            if (mFactor > 1f)
            {
                // Loop keeps only the fractional part. For example, 1.25 becomes 0.25.
                mFactor -= Mathf.Floor(mFactor);
            }

        }
        else if (style == Style.PingPong)
        {
            // Ping-pong style reverses the direction
            if (mFactor > 1f)
            {
                // Ping-pong folds an overshoot back and flips the direction. For example, 1.2
                // becomes 0.8.
                mFactor = 1f - (mFactor - Mathf.Floor(mFactor));
                mAmountPerDelta = -mAmountPerDelta;
            }
            else if (mFactor < 0f)
            {
                // An undershoot is mirrored back into range. For example, -0.3 becomes 0.3.
                mFactor = -mFactor;
                mFactor -= Mathf.Floor(mFactor);
                mAmountPerDelta = -mAmountPerDelta;
            }
        }

        // Elapsed time.
        if (style == Style.Once && (duration == 0f || mFactor > 1f || mFactor < 0f))
        {
            // Once finishes when the factor leaves the 0 to 1 range. NowFinish clamps it, so the
            // final sample lands exactly on an end.
            NowFinish(mFactor);

        }
        else
        {
            // Sample the curve and notify the listeners
            Sample(mFactor, false);
        }
    }

	/// <summary>
	/// 매 프레임 트위너를 갱신합니다.
	/// </summary>
    void Update()
    {
        float delta = ignoreTimeScale ? RealTime.deltaTime : Time.deltaTime;
        float time = ignoreTimeScale ? RealTime.time : Time.time;

        update(time, delta);
    }

	/// <summary>
	/// Set a listener for the "OnFinished" event.
	/// </summary>

	public void SetOnFinished (EventDelegate.Callback del) { EventDelegate.Set(onFinished, del); }

	/// <summary>
	/// Set a listener for the "OnFinished" event.
	/// </summary>

	public void SetOnFinished (EventDelegate del) { EventDelegate.Set(onFinished, del); }

	/// <summary>
	/// Add a listener for the "OnFinished" event.
	/// </summary>

	public void AddOnFinished (EventDelegate.Callback del) { EventDelegate.Add(onFinished, del); }

	/// <summary>
	/// Add a listener for the "OnFinished" event.
	/// </summary>

	public void AddOnFinished (EventDelegate del) { EventDelegate.Add(onFinished, del); }
	
	/// <summary>
	/// Remove the specified onFinished event listener.
	/// </summary>
	public void RemoveOnFinished (EventDelegate del)
	{
		if (onFinished != null) onFinished.Remove(del);
		// Removing from mTemp too lets a callback unregister a listener while onFinished is being
		// run.
		if (mTemp != null) mTemp.Remove(del);
	}

    /// <summary>
    /// 활성화시 시작값 적용 여부 초기화
    /// </summary>
    void OnEnable()
    {
        if (enableFromValue)
        {
            applyFromValue = false;
        }
    }

	/// <summary>
	/// OnDisable hae to set Start to false when hidden
	/// so opacity can't applying acumulated values
	/// </summary>
	/// 
	void OnDisable()
	{		
		// Clearing these flags makes the next update redo the start timing and fire onStarted
		// again, so values are not carried over from before.
		mStarted = false;
		mStartDelayFinished = false;
	}
	
	public void ControllerSample(float factor)
	{
		Sample(factor, false);
	}

	/// <summary>
	/// 보간곡선 조정
	/// </summary>
	public void Sample (float factor, bool isFinished)
	{
        // 커스텀 타입 혹은 현재 타입이 유효한 상황이 아니면 갱신안됨
        if (actionType != ActionType.Custom && (_isValidActionType == false)) 
            return;

		float val = Mathf.Clamp01(factor);

		if (method == Method.EaseIn)
		{
			val = 1f - Mathf.Sin(0.5f * Mathf.PI * (1f - val));
			if (steeperCurves) val *= val;
		}
		else if (method == Method.EaseOut)
		{
			val = Mathf.Sin(0.5f * Mathf.PI * val);
			if (steeperCurves)
			{
				val = 1f - val;
				val = 1f - val * val;
			}
		}
		else if (method == Method.EaseInOut)
		{
			const float pi2 = Mathf.PI * 2f;
			// Subtracting a full sine period keeps both ends at 0 and 1 and the midpoint at 0.5.
			// For example, 0.25 gives about 0.091.
			val -= Mathf.Sin(val * pi2) / pi2;

			if (steeperCurves)
			{
				// Remaps to the range -1 to 1 and squares the distance from the ends, which
				// steepens both halves symmetrically around 0.5.
				val = val * 2f - 1f;
                float sign = Mathf.Sign(val);
				val = 1f - Mathf.Abs(val);
				val = 1f - val * val;
				val = sign * val * 0.5f + 0.5f;
			}
        }
        else if (method == Method.BounceIn)
        {
            val = BounceLogic(val);
        }
        else if (method == Method.BounceOut)
        {
            // BounceOut is BounceIn mirrored in both time and value.
            val = 1.0f - BounceLogic(1.0f - val);
        }
        
		// The curve is applied after the easing method. The default keys map 0 to 0 and 1 to 1.
		OnUpdate((animationCurve != null) ? animationCurve.Evaluate(val) : val, isFinished);
	}

    // 트잉잉 용 바운스 처리 로직
    float BounceLogic(float val)
    {
        // These are piecewise parabolas with 7.5625 = 2.75 squared. They reach 1 at each boundary,
        // and at val = 1 they give 0.015625 + 0.984375 = 1.
        if (val < 0.363636f) //  0.363636f = (1/ 2.75f)
        {
            val = 7.5625f * val * val;
        }
        else if (val < 0.727272f) //  0.727272f = (2/ 2.75f)
        {
            float v1 = 7.5625f;
            float v2 = (val - 0.545454f);
            val = v2;
            val = v1 * (v2) * val + 0.75f;
        }
        else if (val < 0.90909f) //  0.90909f = (2.5/ 2.75f)
        {
            float v1 = 7.5625f;
            float v2 = (val - 0.818181f);
            val = v2;
            val = v1 * (v2) * val + 0.9375f;
        }
        else
        {
            float v1 = 7.5625f;
            float v2 = (val - 0.9545454f);
            val = v2;
            val = v1 * v2 * val + 0.984375f;
        }

        return val;
    }

	[System.Obsolete("Use PlayForward() instead")]
	public void Play () { Play(true); }

    public void PlayForward(float tweensMaxLength = 0.0f) { Play(true, tweensMaxLength); }

    public void PlayReverse(float tweensMaxLength = 0f, float tweensMaxDelay = 0f) { Play(false, tweensMaxLength, tweensMaxDelay); }

    public void Play(bool forward, float tweensMaxLength = 0.0f, float tweensMaxDelay = 0f)
    {
        float time = ignoreTimeScale ? RealTime.time : Time.time;
        Play(time, forward, tweensMaxLength, tweensMaxDelay);
    }

    public void Play(float currentTime, bool forward, float tweensMaxLength = 0.0f, float tweensMaxDelay = 0.0f)
    {
        // Zero means a group of one, so the tween's own delay plus duration is used.
        if (tweensMaxLength == 0.0f) 
            tweensMaxLength = (delay + duration);

        this.tweensMaxLength = tweensMaxLength;  
        this.tweensMaxDelay = tweensMaxDelay;
        
		// The magnitude comes from the duration and the sign from the requested direction.
		mAmountPerDelta = Mathf.Abs(amountPerDelta);
		if (!forward) mAmountPerDelta = -mAmountPerDelta;
		this.enabled = true;

        // -----------------------------------------------------------

        float backTime = 0;
        float startDelay = 0;

        if (IsStarted())
        {
            float time = currentTime;
            if (direction == AnimationOrTween.Direction.Reverse)
            {
                backTime = mTotalTime - time;
                if (0 > backTime) backTime = 0;

                if (useReverseDelay)
                {
                    if (tweensMaxDelay < reverseDelay)
                        tweensMaxDelay = reverseDelay;

                    startDelay = reverseDelay;
                }
                else
                {
                    if (tweensMaxDelay < delay)
                        tweensMaxDelay = delay;

                    startDelay = tweensMaxDelay - delay;
                }
            }
            else
            {
                // this is not first tween, then need to look moving turn
                {
                    backTime = tweensMaxLength - (time - mInitTime);
                    if (0 > backTime) backTime = 0;
                }

                startDelay = delay;
            }

            // ex. max ---------------------------
            // 1. gap  ---------------- delay ----
            // ex. new ---------------------------
            // 2. gap  -------------------- delay 
            // ex. new ---------------------------
            
            mStartTime = time + startDelay - backTime;

            mInitTime = mStartTime - startDelay;
            mTotalTime = mInitTime + tweensMaxLength;   
        }
        // -----------------------------------------------------------

        update(currentTime, 0f);
    }
	
	/// <summary>
	/// Manually reset the tweener's state to the beginning.
	/// If the tween is playing forward, this means the tween's start.
	/// If the tween is playing in reverse, this means the tween's end.
	/// </summary>
	public void ResetToBeginning ()
	{
		mStarted = false;
		mStartDelayFinished = false;
		// A reversed tween begins from its end, at factor 1.
		mFactor = (amountPerDelta < 0f ? 1f : 0f);

        // Only the sibling of the same class and action type that plays first samples the start
        // pose: the smallest delay going forward, or the latest end in reverse. This stops later
        // siblings from overwriting that pose.
        if (isFirstStartTweener(amountPerDelta > 0.0f))
            Sample(mFactor, false);

        // Clearing the totals makes the next start act as a first play, with no backTime.
        mTotalTime = 0.0f;
        mInitTime = 0.0f;
	}

	/// <summary>
	/// Manually reverse the direction of the tweener's playback.
	/// </summary>

	public void Toggle ()
	{
		// Flips the current direction once the tween has moved. At factor 0 it always plays
		// forward.
		if (mFactor > 0f)
		{
			mAmountPerDelta = -amountPerDelta;
		}
		else
		{
			mAmountPerDelta = Mathf.Abs(amountPerDelta);
		}
		enabled = true;
	}

    //! PlayForward에서 체크하여 First에서만 동작하도록 (ActionType에 따라 다른 Sample 호출되도록 처리)
    private bool isFirstStartTweener(bool forward)
    {
        UITweener[] tweeners = gameObject.GetComponents<UITweener>();

        bool isFirst = true;
        for (int i = 0; i < tweeners.Length; i++)
        {
            if (tweeners[i] == this) continue;

            // 같은 타입의 트위너만 비교
            System.Type typeA = tweeners[i].GetType();
            System.Type typeB = this.GetType();
            if (typeA != typeB) continue;

            if (tweeners[i]._Type != this._Type) continue;

            if (forward)
            {
                if (tweeners[i]._StartDelay < this._StartDelay)
                {
                    isFirst = false;
                    break;
                }
            }
            else
            {
                if ((tweeners[i]._StartDelay + tweeners[i].duration) > (this._StartDelay + this._Duration))
                {
                    isFirst = false;
                    break;
                }
            }
        }

        return isFirst;
    }

	/// <summary>
	/// 재사용 준비
	/// </summary>
	/// <param name="go"></param>
	/// <param name="duration"></param>
	/// <returns></returns>
	static public T Begin<T> (GameObject go, float duration) where T : UITweener
	{
		T comp = go.GetComponent<T>();
		// GetComponent를 쓰는 상황에서 그룹이 항상 0이면 AddComponent 를 사용하기때문에 트위너 상태에 문제가 생긴다.
		// 그래서 현재 트위너가 그룹0(존재하지않음) 트위너가 아니면 다른 트위너 중에서 그룹0 트위너를 찾아서 재사용할 수 있도록 수정
		// 아직 트위너 그룹핑을 사용하지 않기 때문에 0으로 체크.
		if (comp != null && comp.tweenGroup != 0)
		{
			comp = null;
			T[] comps = go.GetComponents<T>();
			for (int ii = 0, imax = comps.Length; ii < imax; ++ii)
			{
				comp = comps[ii];
				if (comp != null && comp.tweenGroup == 0)
					break;
				else
					comp = null;
			}
		}

		if (comp == null)
		{
			comp = go.AddComponent<T>();

			if (comp == null)
			{
				return null;
			}
		}

		comp.mStarted = false;
		comp.mStartDelayFinished = false;
		comp.duration = duration;
		comp.mFactor = 0f;
		// Begin always leaves the tween playing forward.
		comp.mAmountPerDelta = Mathf.Abs(comp.amountPerDelta);
		comp.style = Style.Once;
        comp.animationCurve = new AnimationCurve(new Keyframe(0f, 0f, 0f, 1f), new Keyframe(1f, 1f, 1f, 0f));
		comp.eventReceiver = null;
		comp.callWhenFinished = null;
		comp.enabled = true;
		return comp;
	}

	/// <summary>
	/// Manually set the starting value to its current value. By default it's assumed that the tween knows its start value at all times, but this may not be the case in every circumstance.
	/// </summary>
	public virtual void SetStartToCurrentValue() { }

	/// <summary>
	/// Manually set the end value to its current value. By default it's assumed that the tween knows its end value at all times, but this may not be the case in every circumstance.
	/// </summary>
	public virtual void SetEndToCurrentValue() { }

	/// <summary>
	/// 트위너 플레이어
	/// </summary>
	/// <param name="player"></param>
	public void SetTweensPlayer(TweensPlayer player)
	{
		_tweensPlayer = player;
        _tweensPlayer.OnActionTypeChanged += new System.Action(OnActionTypeChanged);

        // Forced false so OnActionTypeChanged recomputes validity against the new player's current
        // type.
        _isValidActionType = false;
        OnActionTypeChanged();
	}

    /// <summary>
    /// 현재 애니메이션을 완료시킴
    /// </summary>
    /// <param name="factor">완료시 적용시킬 보간 정도. (0 ~ 1)</param>
    public void NowFinish(float factor = 1)
    {
        mFactor = Mathf.Clamp01(factor);
        Sample(mFactor, true);

        // Disabling stops Update from advancing the finished tween.
        enabled = false;

        // 트위너의 동작에 의해 액션타입이 무효화 되어야하는 케이스(버튼의 Press같은 케이스)
        if (invalidateWhenFinish && null != _tweensPlayer)
            _tweensPlayer.SetActionType(UITweener.ActionType.Invalidate);
        
        // 특별한 상황이 아니면 너무 자주 호출하는 구간은 아니다(버튼 클릭 정도에서 발생)


        if (UITweener.current != this)
        {
            UITweener last = UITweener.current;
            UITweener.current = this;
            
            // 완료시 붙어있는 게임 오브젝트 동작시킴.
            if (IsValidDeactive_Finish())
            {
                // Deactivation happens before the callbacks run.
                if (null == deactiveTargetObject)
                    gameObject.SetActive(false);
                else
                    deactiveTargetObject.SetActive(false);
            }

            // 완료 딜리게이트 날리기전 Null 라서 한번 걸러줌
            if (null != this.onFinished)
            {
                // The list is swapped before running, so callbacks that add listeners write into
                // the fresh list and are not run in this pass. Only callbacks that are not oneShot
                // are copied back, so one-shot ones fire once.
                mTemp = this.onFinished;
                onFinished = new List<EventDelegate>();
                 
                // 완료 델리게이트
                EventDelegate.Execute(mTemp);
                for (int ii = 0, imax = mTemp.Count; ii < imax; ++ii)
                {
                    EventDelegate cb = mTemp[ii];
                    if (cb != null && !cb.oneShot)
                        EventDelegate.Add(onFinished, cb, cb.oneShot);
                }
                mTemp = null;                
            }

            // 완료 이벤트 리시버 호출
            if ((eventReceiver != null) && !string.IsNullOrEmpty(callWhenFinished))
            {
                eventReceiver.SendMessage(callWhenFinished, this, SendMessageOptions.DontRequireReceiver);
            }
                
            UITweener.current = last;
        }
    }

    //! 완료 시 게임오브젝트 비활성화 처리할지
    private bool IsValidDeactive_Finish()
    {
        if (false == finishDeactiveObject) return false;

        if (finishDeactiveOnlyReverse)
            return !isForward;
        else
            return true;
    }

    /// <summary>
    /// Action 타입이 변경되었을때 처리
    /// </summary>
    void OnActionTypeChanged()
    {
        if (null == _tweensPlayer)
        {
            _isValidActionType = true;
            return;
        }

        _isValidActionType = (actionType == _tweensPlayer.currentActionType);
    }

    //! 게임오브젝트를 삭제
    void SelfDestroy()
    {
        Destroy(this);
    }
}
