/*
 * HUD score meter that polls StageManager every frame for the score and clear count and mirrors
 * them. It drives the score label, pooled floating add-score labels, a masked gauge with fading
 * trail bars and a pin, and seals that light up at the clear, hero and legend thresholds. Init
 * resolves the stage data and best score, places the threshold markers along the gauge, and sets
 * up either a countdown for time stages or a current/target counter. The gauge scale is
 * max(scenarioMaxScore, best score), and the markers are laid out again when the live score passes
 * the best. Score-ball colliders entering its trigger are turned into score, and other code can
 * read world positions of the gauge end.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_Scoremeter : UIBase
{	
	public UISprite spriteScoreFrm;
	
	public UISprite spriteGaugeBar;
	public UISprite spriteGaugeEffectBar;
	public UISprite spriteGaugeLight;
	public UISprite spriteScoreGuideClear;
	public UISprite spriteScoreGuideHero;
	public UISprite spriteScoreGuideLegend;
	public UISprite spriteScoreGuideBest;
	
	public UISprite spriteGaugeDecoFront;
	public UISprite spriteGaugeDecoEnd1;
	public UISprite spriteGaugeDecoEnd2;
	
	// ImageList - 4th
	public UILabel labelScore;
	public UILabel labelStageTimeMin;
	public UILabel labelStageTimeSec;
	public UILabel labelStageTimeMilisec;
	public GameObject groupStageTimeColon;
	public UILabel labelConditionZoom;
	public UILabel labelCondition;
	public UILabel labelConditionMax;
	public UIPanel panelConditionZoom;
	public UISprite spriteConditionIcon;
	public UISprite spriteConditionIconBg;
	public UISprite spriteClearCondition;

	public UISprite spriteGaugeMask;
	public GameObject objectGaugePin;
	public GameObject prefabScoreUpFx;

	public GameObject waveEffectBlue;
	public GameObject waveEffectGreen;
	
	public UISprite[]	spriteSealArray;
	
	public string greenGaugeName;
	public string greenGaugeLightName;
	public string greenScoreFrmName;
	public string conditionIconSpriteName;
	public UIScoremeterAddScore addScore;
	
	public Color gaugeNormalFrontColor;
	public Color gaugeNormalEndColor;
	public Color gaugeClearFrontColor;
	public Color gaugeClearEndColor;
	
	public TweenScale tweenStageTime;
	public Animation scoreAnimation;
	
	public int startZoomSize;
	public int destZoomSize;
	public float zoomSpeed;
	
	/// <summary>
	/// Size of the round-robin pool of floating add-score labels; slot 0 is the addScore template
	/// itself.
	/// </summary>
	public int addScoreLabelMax = 5;
	/// <summary>
	/// Size of the ring of fading gauge trail bars, which are cloned lazily from
	/// spriteGaugeEffectBar.
	/// </summary>
	public int addEffectMax = 7;
	
	public delegate void ClearCountChangedEvent(int changedCount);
	/// <summary>
	/// Raised from UpdateVictoryCondition with the clamped clear count each time that count
	/// changes.
	/// </summary>
	public ClearCountChangedEvent OnClearCountChanged;
	
	private SequencialNumberUpdater		_numberUpdater;
	
	private int							_score;
	private int 						_clearCount;
	
	/// <summary>
	/// Time limit in seconds for time stages, copied from scenarioClearCount.
	/// </summary>
	private float						_clearTotalTime;

	private bool 						_clearGrade = false;
	/// <summary>
	/// The grade flags latch: once a threshold is reached its seal stays on and the check is
	/// skipped on later frames.
	/// </summary>
	private bool 						_heroGrade = false;
	private bool 						_legendGrade = false;
	
	private bool						_timeStage;
	
	/// <summary>
	/// Set when the last-seconds scale pulse starts, so it is triggered only once.
	/// </summary>
	private bool						_tweenTimeScaleOn = false;
	
	private float 						_zoom;

	private float 						_gaugeLightStartX;
	private float 						_gaugePinStartX;
	
	/// <summary>
	/// Starts as the saved high score and is raised to the live score when exceeded, so the best
	/// marker and the gauge scale follow a new record.
	/// </summary>
	private int							_myBestScore;
	
	/// <summary>
	/// Next slot in the trail-bar ring; it wraps back to 0 at the end.
	/// </summary>
	private int							_gaugeEffectIndex = 0;

	private StageData					_stageData;
	
	private Dictionary<GameObject, LTweenMotionPlayer> scoreBallMap;
	private int							_addScoreIndex = 0;
	
	private GameObject					_scoreFx;	
	
	//==================================================================================
	// AddScore
	private UILabel[]		_labelAddScoreArray;
	private UIScoremeterAddScore[]		_addScoreArray;
	
	//==================================================================================
	// Gauge
	private UISprite[]		_spriteGaugeEffectArray;
	
	//==================================================================================
	// UIPanel
	public UIPanel Panel{get; private set;}

	//==================================================================================
	// UIBase override
	
	private void Awake()
	{
		Panel = GetComponent<UIPanel>();
		
		_gaugePinStartX		= objectGaugePin.transform.localPosition.x;
		
		// Every entry stays null until UpdateScore first needs that slot.
		_spriteGaugeEffectArray = new UISprite[addEffectMax];

		Init();
	}
	
	public void Init()
	{
		_clearGrade = false;

		spriteGaugeBar.fillAmount = 1f;
		spriteGaugeMask.fillAmount = 1f;

		NGUITools.SetActive(objectGaugePin, false);
		
		groupStageTimeColon.SetActive(false);
		
		// init score guide
		_stageData = GameDataManager.Instance.StageTable.GetStageData(StageManager.Instance.currentStageId);
		
		// When the current stage ID has no table entry, the stage ID from a StageSetup on a
		// GameObject named "Stage" is tried instead.
		if(_stageData == null)
		{
			GameObject stageObject = GameObject.Find("Stage");
			if(null != stageObject)
			{
				StageSetup stageSetup = stageObject.GetComponent<StageSetup>();
				if(null != stageSetup)
					_stageData = GameDataManager.Instance.StageTable.GetStageData(stageSetup.stageId);
			}
		}
		
		_myBestScore = 0;
		cUnlockedStageInfo unlockStageInfo = PlayDataManager.Instance.GetUnlockedStageInfo(_stageData.id);
		if(null != unlockStageInfo)
			_myBestScore = unlockStageInfo.highestScore;
		
		// A best score of 0 means there is no record, so the best marker is hidden.
		if(_myBestScore == 0)
			spriteScoreGuideBest.gameObject.SetActive(false);
		
		labelScore.text = ("0");
		
		// Markers are placed before any score arrives, using the saved best score as part of the
		// scale.
		UpdateGaugePosition();
		
		// init Color
		spriteGaugeDecoFront.color = gaugeNormalFrontColor;
		spriteGaugeDecoEnd1.color = gaugeNormalFrontColor;
		spriteGaugeDecoEnd2.color = gaugeNormalEndColor;

		InitVictoryCondition();

		InitAddScoreLabel();
	}
	
	//==================================================================================
	// Init
	private void InitVictoryCondition()
	{
		_clearCount = 0;
		_timeStage = false;
		
		// init condition label
		if(_stageData.clearCondition != 0)
		{
			// scenarioClearCount is a number of seconds for time stages and a target count
			// otherwise.
			_clearCount = _stageData.scenarioClearCount;
			labelCondition.fontSize = 24;
			labelConditionMax.fontSize = 24;
			
			if(_stageData.clearCondition == (int)EStageClearConditionType.Time)
			{
				_timeStage = true;
				// For example, a value of 90 shows 01:30:00 before the game starts.
				_clearTotalTime = (float)_clearCount;
				
				labelCondition.text = string.Empty;
				labelConditionMax.text = string.Empty;
				labelConditionZoom.text = string.Empty;

				SetStageTime();
				// Colon blinking starts only on the stage's start event; OnDestroy removes that
				// handler.
				groupStageTimeColon.SetActive(true);
				
				// 시간이 가동되는 시점
				StageManager.Instance.OnStartGameEvent += OnStartGame;
			}
			else if(_clearCount != 0)
			{
				// Targets of three or more digits, such as 100, drop both labels from size 24 to
				// 18.
				if(_clearCount.ToString().Length >= 3)
				{
					labelCondition.fontSize = 18;
					labelConditionMax.fontSize = 18;
				}
				
				labelStageTimeMin.text = string.Empty;
				labelStageTimeSec.text = string.Empty;
				labelStageTimeMilisec.text = string.Empty;

				labelCondition.text = StageManager.Instance.GetClearCount().ToString();
				labelConditionMax.text = "/" + _clearCount.ToString() ;
				labelConditionZoom.text = labelCondition.text;

				groupStageTimeColon.SetActive(false);

				labelCondition.gameObject.SetActive(true);
				labelConditionMax.gameObject.SetActive(true);
			}
			
			spriteConditionIconBg.gameObject.SetActive(true);
			// The icon name is the prefix, then the index from UIManager padded to three digits,
			// then _Img; for example, index 7 gives prefix007_Img.
			spriteConditionIcon.spriteName = spriteConditionIcon.spriteName = (string.Format("{0}{1:000}_Img", conditionIconSpriteName, UIManager.Instance.GetClearIconIndex((EStageClearConditionType)_stageData.clearCondition)));
		}
		else
		{
			NGUITools.SetActive(spriteConditionIconBg.gameObject, false);
			NGUITools.SetActive(labelCondition.gameObject, false);
			NGUITools.SetActive(labelConditionMax.gameObject, false);
		}

		// The cleared mark starts hidden, and UpdateVictoryCondition shows it once the target is
		// reached.
		NGUITools.SetActive(spriteClearCondition.gameObject, false);
	}
	
	private void OnStartGame()
	{
		// ToggleTimeColon runs every half second, so the colon completes one on-off cycle per
		// second.
		if(_stageData.clearCondition == (int)EStageClearConditionType.Time)
			InvokeRepeating("ToggleTimeColon", 0.5f, 0.5f);
	}
	
	private void ToggleTimeColon()
	{
		groupStageTimeColon.SetActive(!groupStageTimeColon.activeSelf);
	}
	
	private void SetStageTime()
	{
		// The remaining time is clamped at 0, so an overrun shows 00:00:00. For example, a
		// 90-second limit with 15.25 elapsed leaves 74.75: min 1, sec 14, and 75 in the last
		// label, which holds hundredths.
		float	time = Mathf.Max(0f , _clearTotalTime - StageManager.Instance.GetStageTime());
		int 	min = (int)(time / 60);
		int 	sec = (int)(time - (min * 60));
		int		milisec = (int)((time - (min * 60) - sec) * 100);
		
		labelStageTimeMin.text = min.ToString("D2");
		labelStageTimeSec.text = sec.ToString("D2");
		labelStageTimeMilisec.text = milisec.ToString("D2");

		// if you are time stage and left time is under 10 seconds.
		if(!_tweenTimeScaleOn && min == 0 && 10 >= sec)
		{
			// This branch is reached when at most 10 seconds remain (min 0, sec ≤ 10); the flag
			// keeps the tween from being restarted every frame.
			_tweenTimeScaleOn = true;
			tweenStageTime.enabled = true;
			tweenStageTime.PlayForward(0);
		}
		else if(_tweenTimeScaleOn && min == 0 && sec == 0 && milisec == 0)
		{
			// Once the countdown reads 00:00:00, the pulse stops, the scale is reset, blinking is
			// cancelled and the colon stays visible.
			tweenStageTime.enabled = false;
			tweenStageTime.transform.localScale = Vector3.one;
			
			CancelInvoke("ToggleTimeColon");
			groupStageTimeColon.SetActive(true);
		}
	}
	
	private void InitAddScoreLabel()
	{
		_addScoreArray = new UIScoremeterAddScore[addScoreLabelMax];
		_addScoreArray[0] = addScore;
		
		// Clones share the template's parent. ShowAddScore cycles through the slots, so with 5
		// slots the sixth score change reuses slot 0.
		for(int i=1; i<addScoreLabelMax; ++i)
		{
			_addScoreArray[i] = UIScoremeterAddScore.Instantiate(addScore);
			_addScoreArray[i].transform.parent = addScore.transform.parent;
			_addScoreArray[i].transform.localScale = Vector3.one;
			_addScoreArray[i].gameObject.SetActive(false);
		}
		
		addScore.gameObject.SetActive(false);
	}
	
	//==================================================================================
	// public
	public void UpdateImmediate()
	{
		_numberUpdater.setMaxImmediate = true;
	}
	
	private void Update()
	{
		// The score is updated before the condition counter on every frame.
		UpdateScore();
		UpdateVictoryCondition();
	}
	
	private void TryUpdateGaugePosition()
	{
		// In CastleDefense the fill is scaled by legendScore instead, so the markers are not laid
		// out again there.
		if(StageManager.Instance.stageMode == StageMode.CastleDefense)
			return;
		if(_myBestScore > _score)
			return;
		
		_myBestScore = _score;
		UpdateGaugePosition();
	}
	
	private void UpdateGaugePosition()
	{
		float maxScore = Mathf.Max(_stageData.scenarioMaxScore, _myBestScore);
		
		float clear = (float)_stageData.clearScore / maxScore;
		float hero = (float)_stageData.heroScore / maxScore;
		float legend = (float)_stageData.legendScore / maxScore;
		float best = _myBestScore / maxScore;
		
		// Example: a width of 403 gives 400 usable pixels and an origin of 201. With a max of
		// 10000 and clearScore 2500, the clear marker lands at bar x + 100 - 201, i.e. 101 left of
		// the bar's local position, which is treated as its centre.
		int gaugeSize =spriteGaugeBar.width - 3;
		int clearSize = (int)(gaugeSize * clear);
		int heroSize = (int)(gaugeSize * hero);
		int legendSize = (int)(gaugeSize * legend);
		int bestSize = (int)(gaugeSize * best);
		
		
		//가이드 위치를 원점으로 옮기기
		int originSize = (int)(spriteGaugeBar.width/2.0f );
		
		Vector3 clearPos = spriteScoreGuideClear.transform.localPosition;
		Vector3 heroPos = spriteScoreGuideHero.transform.localPosition;
		Vector3 legendPos = spriteScoreGuideLegend.transform.localPosition;
		Vector3 bestPos = spriteScoreGuideBest.transform.localPosition;
		
		clearPos.x = spriteGaugeBar.transform.localPosition.x + clearSize - originSize;
		heroPos.x = spriteGaugeBar.transform.localPosition.x + heroSize - originSize;
		legendPos.x = spriteGaugeBar.transform.localPosition.x + legendSize - originSize;
		bestPos.x = spriteGaugeBar.transform.localPosition.x + bestSize - originSize;
		
		spriteScoreGuideClear.transform.localPosition = clearPos;
		spriteScoreGuideHero.transform.localPosition = heroPos;
		spriteScoreGuideLegend.transform.localPosition = legendPos;
		spriteScoreGuideBest.transform.localPosition = bestPos;
		
		// Seals 0, 1 and 2 follow the clear, hero and legend markers horizontally; the best marker
		// has no seal.
		spriteSealArray[0].transform.localPosition = new Vector3(spriteScoreGuideClear.transform.localPosition.x, spriteSealArray[0].transform.localPosition.y, spriteSealArray[0].transform.localPosition.z );
		spriteSealArray[1].transform.localPosition = new Vector3(spriteScoreGuideHero.transform.localPosition.x, spriteSealArray[1].transform.localPosition.y, spriteSealArray[1].transform.localPosition.z );
		spriteSealArray[2].transform.localPosition = new Vector3(spriteScoreGuideLegend.transform.localPosition.x, spriteSealArray[2].transform.localPosition.y, spriteSealArray[2].transform.localPosition.z );
	}
	
	//==================================================================================
	// Update
	private void UpdateScore()
	{
		// Work happens only on frames where StageManager's score differs from the last one seen.
		if(_score == StageManager.Instance.GetScore())
			return;

		int diff = (StageManager.Instance.GetScore() - _score);
		_score = StageManager.Instance.GetScore();

		// The difference, e.g. 150 when going from 1000 to 1150, goes to the next pooled label.
		ShowAddScore(diff);
		
		if(_score > _myBestScore)
			TryUpdateGaugePosition();
		
		labelScore.text = (_score.ToString("n0"));

		if(!_clearGrade)
		{
			bool isClear = false;
			if(_score >= _stageData.clearScore)
				isClear = true;
			
			if(isClear)
			{
				// On first reaching clearScore, the gauge switches to the green sprites and
				// colours, and the blue wave effect is replaced by the green one.
				spriteGaugeBar.spriteName = greenGaugeName;
				spriteGaugeLight.spriteName = greenGaugeLightName;
				
				spriteGaugeDecoFront.color = gaugeClearFrontColor;
				spriteGaugeDecoEnd1.color = gaugeClearFrontColor;
				spriteGaugeDecoEnd2.color = gaugeClearEndColor;
				
				waveEffectBlue.gameObject.SetActive(false);
				waveEffectGreen.gameObject.SetActive(true);
				
				spriteSealArray[0].gameObject.SetActive(true);
				
				_clearGrade = true;
			}
		}
		
		if(!_heroGrade)
		{
			bool isHero = false;
			if(_score >= _stageData.heroScore)
				isHero = true;
			
			if(isHero)
			{
				_heroGrade = true;
				spriteSealArray[1].gameObject.SetActive(true);
			}
		}
		
		if(!_legendGrade)
		{
			bool isLegend = false;
			if(_score >= _stageData.legendScore)
				isLegend = true;
			
			if(isLegend)
			{
				_legendGrade = true;
				spriteSealArray[2].gameObject.SetActive(true);
			}
		}
		
		float maxScore = 0f;
		// CastleDefense scales the fill to legendScore; other modes use the same max as the marker
		// layout.
		if(StageManager.Instance.stageMode == StageMode.CastleDefense)
			maxScore = _stageData.legendScore;
		else 
			maxScore = Mathf.Max(_stageData.scenarioMaxScore, _myBestScore);
		
		float gaugePercentage = _score / maxScore;
		
		float prevFillAmount = spriteGaugeMask.fillAmount;
		// The mask covers the unfilled part, so its fill is 1 minus the clamped ratio: a score of
		// 2500 out of 10000 gives 0.75.
		spriteGaugeMask.fillAmount = 1f - Mathf.Clamp(gaugePercentage, 0f, 1f);
		// On any change, a trail bar from the ring is set to the old fill and its alpha tween is
		// replayed, so the former extent fades out behind the new one.
		if(!MathUtil.NearlyEqual(prevFillAmount, spriteGaugeMask.fillAmount))
		{
			UISprite gaugeEffectBar = _spriteGaugeEffectArray[_gaugeEffectIndex];
			
			if(null == gaugeEffectBar)
			{
				gaugeEffectBar = GameObject.Instantiate(spriteGaugeEffectBar) as UISprite;
				gaugeEffectBar.gameObject.SetActive(true);
				
				_spriteGaugeEffectArray[_gaugeEffectIndex] = gaugeEffectBar;
			}
			
			gaugeEffectBar.transform.parent = spriteGaugeEffectBar.transform.parent;
			gaugeEffectBar.transform.localScale = Vector3.one;
			gaugeEffectBar.transform.localPosition = spriteGaugeEffectBar.transform.localPosition;
			gaugeEffectBar.fillAmount = prevFillAmount;
			
			TweenAlpha tweenAlpha = gaugeEffectBar.GetComponent<TweenAlpha>();
			if(null != tweenAlpha)
			{
				tweenAlpha.ResetToBeginning();
				tweenAlpha.PlayForward();
			}
			
			++_gaugeEffectIndex;
			if(_gaugeEffectIndex >= _spriteGaugeEffectArray.Length)
				_gaugeEffectIndex = 0;
		}
		
		// The pin appears once the mask is no longer nearly full, and nothing here hides it again.
		if(!MathUtil.NearlyEqual(1f, spriteGaugeMask.fillAmount) && false == NGUITools.GetActive(objectGaugePin) )
			NGUITools.SetActive(objectGaugePin, true);
			
		// The pin's x moves from its starting x by the bar's width times the clamped ratio.
		objectGaugePin.transform.localPosition = 
			new Vector3(_gaugePinStartX + (spriteGaugeBar.localSize.x * Mathf.Clamp(gaugePercentage, 0f, 1f) ), 
					objectGaugePin.transform.localPosition.y, 
					objectGaugePin.transform.localPosition.z
			);
	}
	
	private void UpdateScoreBallTargetPos()
	{
	}
	
	private void ShowAddScore(int diff)
	{
		_addScoreArray[_addScoreIndex].SetScore(diff);
		
		++_addScoreIndex;
		if(_addScoreIndex >= _addScoreArray.Length)
			_addScoreIndex = 0;
	}
	
	private int		_prevClearCount;
	private bool	_reserveZoom;
	private void UpdateVictoryCondition()
	{
		// A zoom deferred on the previous frame is re-enabled here, before the early returns
		// below.
		if(_reserveZoom)
		{
			_reserveZoom = false;
			NGUITools.SetActive(panelConditionZoom.gameObject, true);
		}

		if(_stageData.clearCondition == 0)
			return;
		
		// Stages whose target is 0 get no counter or countdown updates.
		if(_clearCount == 0)
			return;
		
		if(_timeStage)
		{
			// update minute, second, miliSecond
			SetStageTime();
		}
		else
		{
			// The count is clamped so the label stops at the target: 12 cleared out of 10 shows
			// 10.
			int currentClearCount = Mathf.Min(_clearCount, StageManager.Instance.GetClearCount());

			// _prevClearCount starts at 0, so nothing fires until the count first moves off 0.
			if(_prevClearCount != currentClearCount)
			{
				if(null != OnClearCountChanged)
					OnClearCountChanged(currentClearCount);
				
				_prevClearCount = currentClearCount;
				labelConditionZoom.text = (currentClearCount.ToString());
					
				// An inactive zoom panel is shown and its Animator is told to play. An already
				// active panel is turned off now and back on at the start of the next Update
				// through _reserveZoom.
				if(NGUITools.GetActive(panelConditionZoom.gameObject) == false)
				{
					NGUITools.SetActive(panelConditionZoom.gameObject, true);

					Animator anim = panelConditionZoom.GetComponent<Animator>();
					anim.SetBool("Play", true);
				}
				else
				{
					_reserveZoom = true;
					NGUITools.SetActive(panelConditionZoom.gameObject, false);
				}
				
				labelCondition.text = (currentClearCount.ToString());
			}
			
			NGUITools.SetActive(spriteConditionIconBg.gameObject, true);
			// The cleared mark uses the unclamped count, and once shown it stays on.
			if(StageManager.Instance.GetClearCount() >= _clearCount)
			{
				if(NGUITools.GetActive(spriteClearCondition.gameObject) == false)
					NGUITools.SetActive(spriteClearCondition.gameObject, true);
			}
		}
	}
	
	public Vector2 GetGaugeEndPositionIncludeScoreBalls()
	{
		float maxScore = 0f;
		// This position is always scaled to legendScore regardless of stage mode and adds
		// GetScoreBallTotalScore to the current score, so it can sit past the gauge as drawn.
		maxScore = _stageData.legendScore;
		float gaugePercentage = ((float)StageManager.Instance.GetScore() + (float)StageManager.Instance.GetScoreBallTotalScore()) / maxScore;
		float gaugePercentageClamp = Mathf.Clamp(gaugePercentage, 0f, 1f);
		
		// The local offset is minus half the width plus the width times the ratio, scaled by
		// UIManager's local scale into world units. For example, width 400 at ratio 0.75 gives
		// +100 local, added to the bar's world x.
		return new Vector2( (spriteGaugeBar.transform.position.x + ( -(spriteGaugeBar.localSize.x / 2f) + (spriteGaugeBar.localSize.x * gaugePercentageClamp) ) *  UIManager.Instance.transform.localScale.x),
								(spriteGaugeBar.transform.position.y));
	}

	public Vector2 GetGaugeEndPosition()
	{
		// Same mapping, but using the displayed fill (1 minus the mask), so it matches the gauge
		// as drawn.
		return new Vector2( (spriteGaugeBar.transform.position.x + ( -(spriteGaugeBar.localSize.x / 2f) + (spriteGaugeBar.localSize.x * (1- spriteGaugeMask.fillAmount))) * UIManager.Instance.transform.localScale.x ),
						(spriteGaugeBar.transform.position.y));
		
	}
	
	private void OnTriggerEnter(Collider other) 
	{
		// Only colliders tagged ScoreBall count; their score is applied and the ball is destroyed.
		if( !other.tag.Equals("ScoreBall") )
			return;
		
		// 스코어 더하기
		StageManager.Instance.ApplyAddScoreByObject(other.gameObject);
		Destroy(other.gameObject);
		
		// Fx
		if(null != _scoreFx)
			GameObject.Destroy(_scoreFx);
		
		// Any previous effect is destroyed first, so at most one score-up effect exists. The new
		// one is parented to the bar at the current gauge end.
		_scoreFx = GameObject.Instantiate(prefabScoreUpFx) as GameObject;
		_scoreFx.transform.parent = spriteGaugeBar.transform;
		_scoreFx.transform.localScale = Vector3.one;
		_scoreFx.transform.localPosition = 
			new Vector3( -(spriteGaugeBar.localSize.x / 2f) + (spriteGaugeBar.localSize.x * (1- spriteGaugeMask.fillAmount)), 0, 0);
	
		scoreAnimation.Play();
	}
	
	public void ShowWaveEffect()
	{
		// The blue wave shows before the clear grade is reached and the green one after.
		waveEffectBlue.gameObject.SetActive(!_clearGrade);
		waveEffectGreen.gameObject.SetActive(_clearGrade);
	}
	
	public void HideWaveEffect()
	{
		waveEffectBlue.gameObject.SetActive(false);
		waveEffectGreen.gameObject.SetActive(false);
	}
	
	private void OnDestroy()
	{
		// The existence check keeps OnDestroy from going through StageManager.Instance when no
		// instance exists.
		if(Singleton<StageManager>.IsExistInstance())
		{
			StageManager.Instance.OnStartGameEvent -= OnStartGame;			
		}
	}
}
