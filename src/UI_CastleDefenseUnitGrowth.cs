/*
 * Shows the growth of one or more castle defense units after a gain, one unit at a time. Init
 * builds a UnitGrowthInfo for each unit from its before and after snapshots, and StartUnitGrowth
 * shows the first one through NextUnitGrowth. When the card's animation ends, AnimationFinished
 * schedules PlayGainExp, which lets Update fill the exp gauge frame by frame until
 * UnitGrowthInfo.UpdateExp reports the end. A unit that gained levels then runs the
 * PrintLevelUpInfos coroutine, which shows learned skills and stat rows and ends with level-up
 * buttons or the next unit; any other unit moves on after three seconds. Skip input walks the same
 * UnitGrowthState machine in _state ahead by one stage, and the UI destroys itself once the list
 * is used up.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ProjectA;
using UnityEngine;

/// <summary>
/// Skill icons and status rows are pooled in queues and reused across units instead of being
/// destroyed.
/// </summary>
public class UI_CastleDefenseUnitGrowth : UIBase
{
	/// <summary>
	/// Appended to each skill's lobbyicon to form its sprite name, e.g. "{lobbyicon}_128".
	/// </summary>
	public int skillIconSize = 128;
	public UIUnitSkillIcon prefabSkill;
	public UIUnitGrowthStatus prefabStatus;
	public Color colorATK;
	public Color colorHp;
	public Color colorSoldier;
	public string statusIconNameAtk;
	public string statusIconNameHp;
	public string statusIconNameSoldier;
	/// <summary>
	/// Local position given to the hero card each time a unit is shown.
	/// </summary>
	public UnityEngine.Vector3 cardPosition = UnityEngine.Vector3.zero;
	/// <summary>
	/// Update passes Time.deltaTime / duration to UpdateExp, so the whole gain is spread over about
	/// this many seconds, plus one frame at each level boundary.
	/// </summary>
	public float duration = 0.5f;
	/// <summary>
	/// Wait in PrintLevelUpInfos between the skill step and the status step.
	/// </summary>
	public float statusAnimDelay = 1f;
	/// <summary>
	/// Delay before the grade FX for a unit that already existed; fxDelay_NewUnit is used for new
	/// units.
	/// </summary>
	public float fxDelay = 0.8f;
	public float fxDelay_NewUnit = 1.2f;
	public FxBehaviour fxLevelupEffect;
	public AudioClip fxLevelupSound;
	public GameObject objectNew;
	public GameObject objectLevelUp;
	public UILabel labelRaceName;
	public UILabel labelGradeName;
	public UILabel labelCardName;
	public UILabel labelStackValue;
	public UILabel labelUnitLevel;
	public UILabel labelExp;
	public UILabel labelCost;
	public UISprite spriteGrade;
	public UISlider sliderGaugeExp;
	public UITexture textureRaceIcon;
	public UILabelNumeric labelLevelUpStone;
	public UILabelNumeric labelLevelUpRuby;
	public UIGrid learnSkillGrid;
	public UIGrid appendStatusGrid;
	public UIHeroSlot heroSlot;
	public TweenAlpha tweenAlpha;
	public GameObject objectFXLevelUp;
	public GameObject objectFXLearnSkill_1;
	public GameObject objectFXLearnSkill_2;
	public GameObject objectFXLearnSkill_3;
	public GameObject objectFXLearnSkill_4;
	public GameObject objLevelUpButton_Stone;
	public GameObject objLevelUpButton_Ruby;
	public GameObject objCloseButton;
	public GameObject objContentRoot;
	public GameObject objectFXNormal;
	public GameObject objectFXRare;
	public GameObject objectFXLegendary;
	public TweensPlayer tweensPlayer;
	/// <summary>
	/// While true, Update does nothing; StartUnitGrowth clears it.
	/// </summary>
	public bool waitItemBoxAnim = true;

	/// <summary>
	/// Hidden when each unit starts and shown again by AnimationFinished.
	/// </summary>
	public List<GameObject> objList = new List<GameObject>();

	/// <summary>
	/// Called from OnDestroy, only while the UIManager singleton still exists.
	/// </summary>
	public System.Action OnCloseEventListener;

	/// <summary>
	/// True while the exp gauge animates; Update clears it once UpdateExp returns false.
	/// </summary>
	public bool _playGrowth = false;
	/// <summary>
	/// Guards PrintLearnSkill and PrintStatus so that the coroutine and a skip don't both create
	/// the rows for the same unit.
	/// </summary>
	public bool _playSkillInfo = false;
	public bool _playStatusInfo = false;
	/// <summary>
	/// Blocks Update until PlayGainExp runs after the card animation.
	/// </summary>
	public bool _waitAnimation = false;
	/// <summary>
	/// Only when true can IsValidLevelUp offer the level-up buttons.
	/// </summary>
	bool _reasonLevelUp = false;
	/// <summary>
	/// Index of the next unit to show; NextUnitGrowth increments it after setting a unit up.
	/// </summary>
	int _currentGrowthInedx = 0;
	/// <summary>
	/// Last level shown; when it differs from UnitGrowthInfo.currentLevel, Update plays the
	/// level-up FX.
	/// </summary>
	int _currentLevel = 0;
	/// <summary>
	/// Cached active states of the card's skill slots, so a learn FX plays only for a slot whose
	/// state changes.
	/// </summary>
	bool _learnSkill_1 = false;
	bool _learnSkill_2 = false;
	bool _learnSkill_3 = false;
	bool _learnSkill_4 = false;

    private List<UnitGrowthInfo> _unitGrowthInfoList = new List<UnitGrowthInfo>();
	/// <summary>
	/// Visible skill icons keyed by skill name, so ClearLearnSkill can return them to
	/// _deactiveQueue.
	/// </summary>
	private Dictionary<string, UIUnitSkillIcon> _learnSkillDict = new Dictionary<string, UIUnitSkillIcon>();
    private List<UIUnitGrowthStatus> _growthStatusList = new List<UIUnitGrowthStatus>();

	/// <summary>
	/// Hidden skill icons and status rows waiting to be reused by FindSkillLabel and CreateStatus.
	/// </summary>
	Queue<UIUnitSkillIcon> _deactiveQueue = new Queue<UIUnitSkillIcon>();
    Queue<UIUnitGrowthStatus> _deactiveStatusQueue = new Queue<UIUnitGrowthStatus>();

	UnitGrowthState _state = UnitGrowthState.None;
	UnitGrowthInfo _currentGrowthInfo = null;


	/// <summary>
	/// Turns on the hero card camera, which OnDestroy turns off again, and keeps the content hidden
	/// until the first unit is shown.
	/// </summary>
	void Awake()
	{
		if (!Singleton<UIManager>.Instance.heroCardCamera.gameObject.activeSelf)
		{
			Singleton<UIManager>.Instance.heroCardCamera.gameObject.SetActive(true);
		}

        objContentRoot.SetActive(false);
		removeNoFixedUIWhenABB = false;     //애셋번들 기다림 때문에 uiposition 정보가 로드되고서야 시작할수 있기에 정보 삭제버그처리
	}

	/// <summary>
	/// Hides the hero detail UI while this screen is open; OnDestroy shows it again.
	/// </summary>
	void Start()
    {
		UI_HeroDetailInfo ui = Singleton<UIManager>.Instance.GetUI<UI_HeroDetailInfo>();
		if(null != ui)
		{
			ui.SetvisibleUI(false);
		}
	}

	public void Init(cCastleDefenseUnit orgUnit, cCastleDefenseUnit newUnit, float delay = 0.0f)
	{
		CreateGrowthInfo(orgUnit, newUnit);
		tweenAlpha.delay = delay;
	}

	/// <summary>
	/// Each new unit is paired with the original that has the same unitNo; with no match
	/// FindOrgInfo returns null and the unit is treated as new. orgUnitArray must not be null,
	/// because FindOrgInfo reads its Length.
	/// </summary>
	public void Init(cCastleDefenseUnit[] orgUnitArray, cCastleDefenseUnit[] newUnitArray, float delay = 0.0f)
	{
		for (int i = 0; i < newUnitArray.Length; ++i)
		{
			cCastleDefenseUnit orgUnit = FindOrgInfo(orgUnitArray, newUnitArray[i].unitNo);
            CreateGrowthInfo(orgUnit, newUnitArray[i]);
		}

		tweenAlpha.delay = delay;
	}

	/// <summary>
	/// With an empty list, NextUnitGrowth destroys the UI at once.
	/// </summary>
	public void StartUnitGrowth(bool reason_LevelUp)
	{
		NextUnitGrowth();

		waitItemBoxAnim = false;
		_reasonLevelUp = reason_LevelUp;
	}

	/// <summary>
	/// Records where the exp animation starts and ends for one unit and adds it to the queue that
	/// NextUnitGrowth walks.
	/// </summary>
	public void CreateGrowthInfo(cCastleDefenseUnit orgInfo, cCastleDefenseUnit newInfo)
	{
        UnitGrowthInfo info = new UnitGrowthInfo();
		info.unitNo = newInfo.unitNo;
		info.unitType = newInfo.unitType;
		info.slot = newInfo.slot;

		info.beginUnit = orgInfo;

		if (orgInfo != null)
		{
			// Exp limit of the original level. With a limit of 1000 and an exp of 1200,
			// beginOverExp is 200 and beginExp is 1000.
			int beginLevelLimit = Singleton<GameDataManager>.Instance.DefUnitLevelDataHandler.GetExp(orgInfo.unitNo, orgInfo.level);
			info.beginOverExp = Util.MinusToZero(orgInfo.exp - beginLevelLimit);

			info.level = orgInfo.level;
			info.exp = orgInfo.exp;

			info.beginLevel = orgInfo.level;
			info.beginExp = Util.ClampMax(orgInfo.exp, beginLevelLimit);
		}
		else
		{
			// A new unit starts at level 1 with begin exp and over exp left at 0.
			info.level = 1;
			info.beginLevel = 1;
		}

		info.newUnit = (null == orgInfo);
		info.finalLevel = newInfo.level;
		info.finalExp = newInfo.exp;
		info.finalUnit = newInfo;
		
		// Must run after every field above is set, because it computes totalGainExp and the first
		// level's limits from them.
		info.Init();

		_unitGrowthInfoList.Add(info);
	}

    /// <summary>
    /// Returns the first unit with a matching unitNo, or null when there is none.
    /// </summary>
    public cCastleDefenseUnit FindOrgInfo(cCastleDefenseUnit[] unitArray, int findUnitNo)
	{
		for (int i = 0; i < unitArray.Length; ++i)
		{
			if (unitArray[i].unitNo == findUnitNo)
			{
				return unitArray[i];
			}
		}

		return null;
	}

    private void NextUnitGrowth()
	{
		// Past the last unit, the screen closes.
		if (!_unitGrowthInfoList.IsValidIndex(_currentGrowthInedx))
		{
            DestorySelf();
			return;
		}

        if (!objContentRoot.activeSelf)
		{
            objContentRoot.SetActive(true);
		}

        // Returns the previous unit's icons and rows to the pools and hides its grade FX.
        ClearLearnSkill();
		ClearStatus();
		ClearGradeFX();

		tweensPlayer.UpdateFrom(UITweener.ActionType.Type1);
        _state = UnitGrowthState.Appear;
        _currentGrowthInfo = _unitGrowthInfoList[_currentGrowthInedx];
		// Level data for the starting level, so the card first shows the unit as it was before the
		// gain.
		_currentGrowthInfo.defGrowthUnitLevelData = Singleton<GameDataManager>.Instance.DefUnitLevelDataHandler.GetDataByCharIDLevel(_currentGrowthInfo.unitNo, _currentGrowthInfo.level);
		_currentGrowthInfo.defUnitData = Singleton<GameDataManager>.Instance.DefUnitDataHandler.GetData(_currentGrowthInfo.unitNo);
		heroSlot.defUnitScriptData = _currentGrowthInfo.defUnitData;
		heroSlot.defUnitLevelData = _currentGrowthInfo.defGrowthUnitLevelData;
		heroSlot.LoadHeroCard();

		// Grade FX starts after a delay through Invoke by name, so UpdateGradeFX must keep that
		// name.
		if (_currentGrowthInfo.newUnit)
		{
			Invoke("UpdateGradeFX", fxDelay_NewUnit);
		}
		else
		{
			Invoke("UpdateGradeFX", fxDelay);
		}

        UpdateUnitRaceIcon();
        if (null != heroSlot.heroCard)
		{
			heroSlot.heroCard.SetLayer(22);
			heroSlot.heroCard.transform.localPosition = cardPosition;
			// Both the GetExp and GetStart animation events end in AnimationFinished, which starts
			// the exp phase.
			heroSlot.heroCard.animEvent.OnEvent_GetExp += AnimationFinished;
			heroSlot.heroCard.animEvent.OnEvent_GetStart += AnimationFinished;
            heroSlot.heroCard.objNewImage.SetActive(false);
			_learnSkill_1 = heroSlot.heroCard.skillSlot1.activeSelf;
			_learnSkill_2 = heroSlot.heroCard.skillSlot2.activeSelf;
			_learnSkill_3 = heroSlot.heroCard.skillSlot3.activeSelf;
			// A missing fourth slot counts as not learned.
			_learnSkill_4 = (false == heroSlot.heroCard.skillSlot4.IsNullOrEmpty()) ? heroSlot.heroCard.skillSlot4.activeSelf : false;

			// The collider is turned off so the card can't be tapped here.
			BoxCollider col = heroSlot.heroCard.GetComponent<BoxCollider>();
			if (null != col)
			{
				col.enabled = false;
			}

			// A new unit plays the obtain animation and an existing one the gain-exp animation.
			if (_currentGrowthInfo.newUnit)
			{
                heroSlot.heroCard.ObtainCard();
                heroSlot.heroCard.animator.Play("GetStart");
			}
			else
			{
	            heroSlot.heroCard.GetExpCard();
				heroSlot.heroCard.animator.Play("GetExp");
			}

		}

		if (objectNew.activeSelf)
		{
            objectNew.SetActive(false);
		}

        if (objectLevelUp.activeSelf)
		{
            objectLevelUp.SetActive(false);
		}

        if (objLevelUpButton_Stone.activeSelf)
		{
            objLevelUpButton_Stone.SetActive(false);
		}

        if (objLevelUpButton_Ruby.activeSelf)
		{
            objLevelUpButton_Ruby.SetActive(false);
		}

        if (objCloseButton.activeSelf)
		{
            objCloseButton.SetActive(false);
		}

		_currentLevel = _currentGrowthInfo.beginLevel;
        UpdateUnitInfo();
        labelUnitLevel.text = _currentGrowthInfo.level.ToString();
		labelStackValue.text = string.Format("{0:#,0}", (int)_currentGrowthInfo.totalGainExp);

		// When levels will be gained, the label caps exp at the starting level's limit, which Init
		// set through InitLevel(beginLevel).
		int printCurrentExp = (int)_currentGrowthInfo.exp;
		if (_currentGrowthInfo.IsLevelUp())
		{
			printCurrentExp = (int)Util.ClampMax(_currentGrowthInfo.exp, _currentGrowthInfo.levelExpLimit);
		}
		bool isPrintLevelUpFX = Singleton<CastleDefenseManager>.Instance.IsValidLevelUp(_currentGrowthInfo.unitNo, _currentLevel, (int)_currentGrowthInfo.exp);

		labelExp.text = string.Format("{0:#,0}/{1:#,0}", (int)(printCurrentExp), (int)(_currentGrowthInfo.levelExpLimit));
		sliderGaugeExp.value = CalcExpGaugeValue();
		objectFXLevelUp.SetActive(isPrintLevelUpFX);

		for (int i = 0; i < objList.Count; ++i)
	    {
			objList[i].SetActive(false);
		}

		_playGrowth = true;
		_waitAnimation = true;
	    // Incremented last, so _currentGrowthInfo still refers to the unit now on screen.
	    _currentGrowthInedx++;
	}

	/// <summary>
	/// Maps fillAmount 0..1 onto 0.1..1, so the gauge never looks empty; a fill of 0.5 gives 0.55.
	/// </summary>
	private float CalcExpGaugeValue()
	{
		return (0.9f * _currentGrowthInfo.fillAmount) + 0.1f;
	}

    /// <summary>
    /// Grades other than Normal, Rare and Legend get no FX.
    /// </summary>
    private void UpdateGradeFX()
	{
		switch (_currentGrowthInfo.defUnitData.unitGrade)
		{
            case DefUnitGradeType.Normal:
			{
			    objectFXNormal.SetActive(true);
			    break;
			}
			case DefUnitGradeType.Rare:
			{
				objectFXRare.SetActive(true);
				break;
			}
			case DefUnitGradeType.Legend:
			{
				objectFXLegendary.SetActive(true);
				break;
			}
		}
	}

	/// <summary>
	/// Gate units have no race icon; other units load a race texture whose path is built from the
	/// race name.
	/// </summary>
	private void UpdateUnitRaceIcon()
	{
		if (_currentGrowthInfo.unitType == (int)eCastleDefenseUnitType.eCastleDefenseUnitType_Gate)
		{
            textureRaceIcon.gameObject.SetActive(false);
		}
		else
		{
			UnitData unitData = Singleton<GameDataManager>.Instance.unitDataHandler.GetData(_currentGrowthInfo.defGrowthUnitLevelData.unitId);
			if (unitData != null)
			{
				textureRaceIcon.mainTexture = Util.ResourceLoad<Texture2D>(Singleton<GameFramework>.Instance.GetResourceType(), string.Format("{0}/HeroRaceIcon/Common_HeroRace_{1}", "5.Textures/3.UI", unitData.race.ToString()));
			}
			else
			{
				textureRaceIcon.gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// The cost label is shown only when the cost is above 0, and the grade name only for hero
	/// units.
	/// </summary>
	private void UpdateUnitInfo()
	{
		if (_currentGrowthInfo.defUnitData.unitType == DefUnitType.Gate)
		{
            labelRaceName.text = string.Empty;
            labelCardName.text = _currentGrowthInfo.defUnitData.name;
		}
		else
		{
            labelRaceName.text = Singleton<GameDataManager>.Instance.textDataHandler.GetText(10019, CastleDefenseUtil.GetUnitRaceName(_currentGrowthInfo.defUnitData));
            labelCardName.text = _currentGrowthInfo.defUnitData.name;
		}

		if (_currentGrowthInfo.defUnitData.IsHeroUnit())
		{
            labelGradeName.text = string.Format("<{0}>", _currentGrowthInfo.defUnitData.GradeName());
		}
		else
		{
            labelGradeName.text = string.Empty;
		}

        Color color = UIConfig_CastleDefense.GetUnitGradeNameColor(_currentGrowthInfo.defUnitData.unitGrade);
		labelRaceName.color = color;
		labelCardName.color = color;
		labelGradeName.color = color;

        bool cost = (_currentGrowthInfo.defUnitData.cost > 0);
		if (labelCost.gameObject.activeSelf != cost)
		{
			labelCost.gameObject.SetActive(cost);
		}

		if (labelCost.gameObject.activeSelf)
		{
			labelCost.text = _currentGrowthInfo.defUnitData.cost.ToString();
		}

		spriteGrade.spriteName = _currentGrowthInfo.defUnitData.gradeIcon;
	}

	/// <summary>
	/// Ends the card animation phase: it shows the New marker and objList, then schedules the exp
	/// fill.
	/// </summary>
	public void AnimationFinished()
	{
		if (_currentGrowthInfo.newUnit)
		{
			objectNew.SetActive(true);
		}

		for (int i = 0; i < objList.Count; ++i)
	    {
			objList[i].SetActive(true);
	    }

		// CancelInvoke() with no name cancels every pending Invoke on this component, not only
		// PlayGainExp.
		if (IsInvoking("PlayGainExp"))
		{
			CancelInvoke();
		}

		// The fill is scheduled only while still in Appear; after a skip, the state has already
		// moved on.
		if (_state == UnitGrowthState.Appear)
		{
			Invoke("PlayGainExp", 1.5f);
		}
	}

	public void PlayGainExp()
	{
		_waitAnimation = false;
		_state = UnitGrowthState.GainExp;
	}

	/// <summary>
	/// Drives the exp fill each frame after the card animation, and the label and FX updates that
	/// go with it.
	/// </summary>
	void Update()
	{
		if (waitItemBoxAnim)
		{
			return;
		}

		if (_waitAnimation || _playGrowth == false || _currentGrowthInfo == null)
		{
			return;
		}

        // The labels below are still updated on the frame UpdateExp returns false, so the final
        // values get drawn.
        if (_currentGrowthInfo.UpdateExp(Time.deltaTime / duration) == false)
		{
			_playGrowth = false;

			if (_currentGrowthInfo.IsLevelUp())
			{
				//클리어 및 레벨업 정보 표시
				_state = UnitGrowthState.PrintLevelUpInfo;
				tweensPlayer.PlayTween_ChildrenByAction(UITweener.ActionType.Type1, false);
				StartCoroutine("PrintLevelUpInfos");
			}
			else
			{
				_state = UnitGrowthState.WaitNext;
				// Without a level-up the next unit is shown after three seconds; CustomInvoke
				// keeps a single timer.
				CustomInvoke("NextUnitGrowth", 3.0f);
			}
		}

        // Shows the exp still to be added, counting down; with a total of 550 and 200 already
        // added, it shows 350.
        int printTotalExp = (int)Util.MinusToZero(_currentGrowthInfo.totalGainExp - _currentGrowthInfo.addGainExp);
		labelStackValue.text = string.Format("{0:#,0}", printTotalExp);

		int printCurrentExp = (int)_currentGrowthInfo.exp;
		labelExp.text = string.Format("{0:#,0}/{1:#,0}", printCurrentExp, (int)(_currentGrowthInfo.levelExpLimit));
		sliderGaugeExp.value = CalcExpGaugeValue();

        // The level changed during the fill: FX and sound play, the card reloads data for the new
        // level, and each skill slot that became active or inactive toggles its learn FX.
        if (_currentLevel != _currentGrowthInfo.currentLevel)
		{
			_currentLevel = _currentGrowthInfo.currentLevel;
            fxLevelupEffect.StartFx();
			if (fxLevelupSound != null)
			{
				Singleton<SoundManager>.Instance.PlaySeByAudioClip(fxLevelupSound);
			}

			_currentGrowthInfo.defGrowthUnitLevelData = Singleton<GameDataManager>.Instance.DefUnitLevelDataHandler.GetDataByCharIDLevel(_currentGrowthInfo.unitNo, _currentLevel);
			_currentGrowthInfo.defUnitData = Singleton<GameDataManager>.Instance.DefUnitDataHandler.GetData(_currentGrowthInfo.unitNo);

			labelUnitLevel.text = _currentLevel.ToString();

			if (null != heroSlot.heroCard)
			{
				heroSlot.heroCard.unitData = _currentGrowthInfo.defUnitData;
				heroSlot.heroCard.unitLevelData = _currentGrowthInfo.defGrowthUnitLevelData;
				heroSlot.heroCard.SkillUpdate();

				if (_learnSkill_1 != heroSlot.heroCard.skillSlot1.activeSelf)
				{
					_learnSkill_1 = heroSlot.heroCard.skillSlot1.activeSelf;
					objectFXLearnSkill_1.SetActive(_learnSkill_1);
				}
				if (_learnSkill_2 != heroSlot.heroCard.skillSlot2.activeSelf)
				{
					_learnSkill_2 = heroSlot.heroCard.skillSlot2.activeSelf;
					objectFXLearnSkill_2.SetActive(_learnSkill_2);
				}
				if (_learnSkill_3 != heroSlot.heroCard.skillSlot3.activeSelf)
				{
					_learnSkill_3 = heroSlot.heroCard.skillSlot3.activeSelf;
					objectFXLearnSkill_3.SetActive(_learnSkill_3);
				}
				if ((false == heroSlot.heroCard.skillSlot4.IsNullOrEmpty())
					&& (_learnSkill_4 != heroSlot.heroCard.skillSlot4.activeSelf))
				{
					_learnSkill_4 = heroSlot.heroCard.skillSlot4.activeSelf;
					objectFXLearnSkill_4.SetActive(_learnSkill_4);
				}
			}

			if (!objectLevelUp.activeSelf)
			{
                objectLevelUp.SetActive(true);
			}
		}

		// The level-up FX stays on only at the final level with a full gauge.
		if (_currentLevel == _currentGrowthInfo.finalLevel &&
			_currentGrowthInfo.fillAmount >= 1.0f)
		{
            objectFXLevelUp.SetActive(true);
		}
		else
		{
            objectFXLevelUp.SetActive(false);
		}
	}

	/// <summary>
	/// Started and stopped by name so that the skip handlers can stop it and restart it. Each step
	/// depends on _state, so a restart after PrintSkillEnd goes straight to the status step, and
	/// one after PrintStatusEnd skips to the last wait.
	/// </summary>
	IEnumerator PrintLevelUpInfos()
	{
		if (_state == UnitGrowthState.PrintLevelUpInfo)
		{
			yield return new WaitForSeconds(1.0f);
			PrintLearnSkill(_currentGrowthInfo.beginLevel, _currentGrowthInfo.finalLevel);
		}

		if (_state == UnitGrowthState.PrintSkill ||
			_state == UnitGrowthState.PrintSkillEnd)
		{
			yield return new WaitForSeconds(statusAnimDelay);
			PrintStatus(_currentGrowthInfo.beginLevel, _currentGrowthInfo.finalLevel);
		}

		// Offers the level-up buttons after one second, or moves to the next unit after three
		// seconds.
		if (IsValidLevelUp())
		{
            yield return new WaitForSeconds(1.0f);
            UpdateLevelUpButton();
		}
		else
		{
			yield return new WaitForSeconds(3.0f);
			_state = UnitGrowthState.WaitNext;
			NextUnitGrowth();
		}
	}

    /// <summary>
    /// Shows every skill added or levelled up between two levels. _state is set before the early
    /// returns, so the coroutine still moves on to the status step when nothing is shown.
    /// </summary>
    public void PrintLearnSkill(int fromLevel, int toLevel)
	{
		if (_playSkillInfo)
		{
			return;
		}
		_playSkillInfo = true;
        _state = UnitGrowthState.PrintSkill;

		if (fromLevel == toLevel)
		{
			return;
		}
        
		DefUnitLevelData beginData = Singleton<GameDataManager>.Instance.DefUnitLevelDataHandler.GetDataByCharIDLevel(_currentGrowthInfo.unitNo, fromLevel);
		if (beginData == null)
		{
			return;
		}

		Dictionary<string, UnitLearnSkillInfo> learnSkillInfoDict = new Dictionary<string, UnitLearnSkillInfo>();

		// Each level is compared with the starting level's buffs, not the previous level's.
		// Entries are keyed by skill name, so a later level overwrites an earlier one; with a
		// level 1 skill at the start and level 3 at the end, the last entry shows +2.
		for (int i = fromLevel + 1; i <= toLevel; ++i)
		{
            DefUnitLevelData data = Singleton<GameDataManager>.Instance.DefUnitLevelDataHandler.GetDataByCharIDLevel(_currentGrowthInfo.unitNo, i);
			if (data == null)
			{
				continue;
			}

			PrintLearnSkill_BuffID(learnSkillInfoDict, beginData.buffData1, data.buffData1);
			PrintLearnSkill_BuffID(learnSkillInfoDict, beginData.buffData2, data.buffData2);
			PrintLearnSkill_BuffID(learnSkillInfoDict, beginData.buffData3, data.buffData3);
			PrintLearnSkill_BuffID(learnSkillInfoDict, beginData.buffData4, data.buffData4);
		}

		Dictionary<string, UnitLearnSkillInfo>.Enumerator e = learnSkillInfoDict.GetEnumerator();
		while (e.MoveNext())
		{
			UnitLearnSkillInfo printInfo = e.Current.Value;
			PrintLearnSkill(printInfo);
		}

        // The grid is repositioned only when icons were added.
        if (learnSkillInfoDict.Count != 0)
		{
		    learnSkillGrid.Reposition();
		}
	}

	/// <summary>
	/// Fills one pooled icon with a skill's name, level and sprite, plus the level gain through
	/// text entry 10026 when the gain is positive.
	/// </summary>
	public void PrintLearnSkill(UnitLearnSkillInfo learnSkillInfo)
	{
		UIUnitSkillIcon skillLabel = FindSkillLabel(learnSkillInfo.newBuffData);
		if (null == skillLabel)
		{
			return;
		}

		skillLabel.transform.localPosition = Vector3.zero;
		skillLabel.transform.SetAsLastSibling();

		if (!skillLabel.gameObject.activeSelf)
		{
            skillLabel.gameObject.SetActive(true);
		}

        skillLabel.labelName.text = learnSkillInfo.newBuffData.name;
        skillLabel.labelLevelValue.text = learnSkillInfo.newBuffData.level.ToString();
		skillLabel.spriteIcon.spriteName = string.Format("{0}_{1}", learnSkillInfo.newBuffData.lobbyicon, skillIconSize);

		if (learnSkillInfo.incLevel > 0)
		{
            skillLabel.labelLevelAddValue.text = Singleton<GameDataManager>.Instance.textDataHandler.GetText(10026, learnSkillInfo.incLevel);
		}
		else
		{
            skillLabel.labelLevelAddValue.text = string.Empty;
		}

        // Registered by name so that ClearLearnSkill can hide the icon and pool it again.
        _learnSkillDict[learnSkillInfo.newBuffData.name] = skillLabel;
	}

    public struct UnitLearnSkillInfo
    {
        public int incLevel;
        public DefUnitBuffData newBuffData;
    }

	/// <summary>
	/// Adds an entry only when a buff slot holds a different buff id. A previous buff with no data
	/// counts as level 0, so a newly learned level 3 skill shows +3, while a skill going from level
	/// 2 to 3 shows +1.
	/// </summary>
	public void PrintLearnSkill_BuffID(Dictionary<string, UnitLearnSkillInfo> dict, DefUnitLevelData.BuffData prevBuff, DefUnitLevelData.BuffData newBuff)
	{
		//추가되거나 스킬 레벨 업한 스킬만 표시
		if (prevBuff.buffId == newBuff.buffId)
		{
			return;
		}

		DefUnitBuffData prevBuffData = Singleton<GameDataManager>.Instance.DefUnitBuffDataHandler.GetData(prevBuff.buffId);
		int prevLevel = (null != prevBuffData) ? prevBuffData.level : 0;

		UnitLearnSkillInfo info;
		info.newBuffData = Singleton<GameDataManager>.Instance.DefUnitBuffDataHandler.GetData(newBuff.buffId);
		info.incLevel = info.newBuffData.level - prevLevel;

		dict[info.newBuffData.name] = info;
	}

	/// <summary>
	/// Hides the current skill icons and moves them to the reuse queue, resetting the print guard
	/// for the next unit.
	/// </summary>
	public void ClearLearnSkill()
	{
        _playSkillInfo = false;
		objectFXLearnSkill_1.SetActive(false);
		objectFXLearnSkill_2.SetActive(false);
		objectFXLearnSkill_3.SetActive(false);
		Dictionary<string, UIUnitSkillIcon>.Enumerator e = _learnSkillDict.GetEnumerator();
		while (e.MoveNext())
		{
			UIUnitSkillIcon skillLabel = e.Current.Value;
			skillLabel.gameObject.SetActive(false);
			_deactiveQueue.Enqueue(skillLabel);
		}
        _learnSkillDict.Clear();
	}

	/// <summary>
	/// Hides and pools the status rows in the same way.
	/// </summary>
	public void ClearStatus()
	{
        _playStatusInfo = false;
        for (int i = 0; i < _growthStatusList.Count; ++i)
        {
            UIUnitGrowthStatus statusLable = _growthStatusList[i];
            statusLable.gameObject.SetActive(false);
            _deactiveStatusQueue.Enqueue(statusLable);
        }
        _growthStatusList.Clear();
	}

	public void ClearGradeFX()
	{
		if (objectFXNormal.activeSelf)
		{
            objectFXNormal.SetActive(false);
		}
		if (objectFXRare.activeSelf)
		{
            objectFXRare.SetActive(false);
		}
		if (objectFXLegendary.activeSelf)
		{
            objectFXLegendary.SetActive(false);
		}
	}

	/// <summary>
	/// Reuses a pooled icon when one is available; the buffData argument isn't read.
	/// </summary>
	public UIUnitSkillIcon FindSkillLabel(DefUnitBuffData buffData)
	{
		if (_deactiveQueue.Count > 0)
		{
			return _deactiveQueue.Dequeue();
		}

		UIUnitSkillIcon skillLabel = GameObject.Instantiate(prefabSkill) as UIUnitSkillIcon;
		skillLabel.transform.SetParent(learnSkillGrid.transform);
		// The scale is reset after SetParent, which keeps the world transform by default and could
		// otherwise change the icon's scale.
		skillLabel.transform.localScale = Vector3.one;

		return skillLabel;
	}
    
    /// <summary>
    /// Shows attack, HP and soldier rows, chosen by unit type, comparing the starting level's data
    /// with the final level's.
    /// </summary>
    public void PrintStatus(int beginLevel, int finalLevel)
	{
        if (_playStatusInfo)
		{
			return;
		}
		_playStatusInfo = true;
        _state = UnitGrowthState.PrintStatus;

        DefUnitLevelData beginData = Singleton<GameDataManager>.Instance.DefUnitLevelDataHandler.GetDataByCharIDLevel(_currentGrowthInfo.unitNo, beginLevel);

		DefUnitLevelData finalData = Singleton<GameDataManager>.Instance.DefUnitLevelDataHandler.GetDataByCharIDLevel(_currentGrowthInfo.unitNo, finalLevel);
		if (finalData == null)
		{
			return;
		}
        
		if (IsPrintAtk((eCastleDefenseUnitType)_currentGrowthInfo.unitType))
		{
			PrintStatus(10023, colorATK, statusIconNameAtk, beginData.atk, finalData.atk);
		}

		if (IsPrintHP((eCastleDefenseUnitType)_currentGrowthInfo.unitType))
		{
			PrintStatus(10024, colorHp, statusIconNameHp, beginData.hp, finalData.hp);
		}

		if (IsPrintSoldier((eCastleDefenseUnitType)_currentGrowthInfo.unitType))
		{
			PrintStatus(10025, colorSoldier, statusIconNameSoldier, beginData.soldier, finalData.soldier);
		}

        appendStatusGrid.Reposition();
	}

    /// <summary>
    /// Skips stats whose new value is 0. With 120 before and 150 after, the row shows 150 and a +30
    /// line through text entry 10026; with no increase, that line is blank.
    /// </summary>
    public void PrintStatus(int localizeID, Color color, string iconName, int orgValue, int newValue)
	{
		if (newValue == 0)
		{
			return;
		}

        UIUnitGrowthStatus statusLabel = CreateStatus();
        if (null == statusLabel)
		{
			return;
		}

        statusLabel.transform.localPosition = Vector3.zero;
		statusLabel.transform.SetAsLastSibling();

		if (!statusLabel.gameObject.activeSelf)
		{
            statusLabel.gameObject.SetActive(true);
		}

		statusLabel.labelStatusName.color = color;
        statusLabel.labelStatusName.text = Singleton<GameDataManager>.Instance.textDataHandler.GetText(localizeID);

		statusLabel.labelStatusValue.color = color;
		statusLabel.labelStatusValue.text = newValue.ToString();

		statusLabel.spriteStatusIcon.color = color;
		statusLabel.spriteStatusIcon.spriteName = iconName;

		int incValue = (newValue - orgValue);
		if (incValue > 0)
		{
            statusLabel.labelStatusAddValue.color = color;
            statusLabel.labelStatusAddValue.text = Singleton<GameDataManager>.Instance.textDataHandler.GetText(10026, incValue);
		}
		else
		{
            statusLabel.labelStatusAddValue.text = string.Empty;
		}

		_growthStatusList.Add(statusLabel);
	}

	/// <summary>
	/// True only when this screen was opened for a level-up and the manager accepts the final unit
	/// for another level.
	/// </summary>
	public bool IsValidLevelUp()
	{
		if (!_reasonLevelUp)
		{
			return false;
		}

		return Singleton<CastleDefenseManager>.Instance.IsValidLevelUp(_currentGrowthInfo.finalUnit);
	}

    /// <summary>
    /// limitValue is what the player holds and value is the cost of the next level; for a final
    /// level of 10, both costs are for level 11.
    /// </summary>
    public void UpdateLevelUpButton()
    {
        objLevelUpButton_Stone.SetActive(true);
        objLevelUpButton_Ruby.SetActive(true);
        objCloseButton.SetActive(true);

        labelLevelUpStone.limitValue = Singleton<PlayDataManager>.Instance.UserData.GetScenarioItemCount(ItemDataHandler.levelUpStoneGuid);
		labelLevelUpStone.value = Singleton<GameDataManager>.Instance.DefUnitLevelUpDataHandler.FindCost_Stone(_currentGrowthInfo.finalUnit.level + 1);
		labelLevelUpRuby.limitValue = (int)Singleton<PlayDataManager>.Instance.UserData.ruby;
		labelLevelUpRuby.value = Singleton<GameDataManager>.Instance.DefUnitLevelUpDataHandler.FindCost_Ruby(_currentGrowthInfo.finalUnit.level + 1);
	}

	/// <summary>
	/// Hero, Gate and Archer show attack, Hero and Gate show HP, and only Hero shows soldiers.
	/// </summary>
	public bool IsPrintAtk(eCastleDefenseUnitType unitType)
	{
		switch (unitType)
		{
		    case eCastleDefenseUnitType.eCastleDefenseUnitType_Hero:
		    case eCastleDefenseUnitType.eCastleDefenseUnitType_Gate:
		    case eCastleDefenseUnitType.eCastleDefenseUnitType_Archer:
			    return true;
		}
		return false;
	}

	public bool IsPrintHP(eCastleDefenseUnitType unitType)
	{
		switch (unitType)
		{
		    case eCastleDefenseUnitType.eCastleDefenseUnitType_Hero:
		    case eCastleDefenseUnitType.eCastleDefenseUnitType_Gate:
			    return true;
		}
		return false;
	}

	public bool IsPrintSoldier(eCastleDefenseUnitType unitType)
	{
		switch (unitType)
		{
		    case eCastleDefenseUnitType.eCastleDefenseUnitType_Hero:
			    return true;
		}
		return false;
	}

    /// <summary>
    /// Same pooling as FindSkillLabel, for status rows under appendStatusGrid.
    /// </summary>
    public UIUnitGrowthStatus CreateStatus()
    {
        if (_deactiveStatusQueue.Count > 0)
		{
            return _deactiveStatusQueue.Dequeue();
		}

        UIUnitGrowthStatus statsLabel = GameObject.Instantiate(prefabStatus) as UIUnitGrowthStatus;
        statsLabel.transform.SetParent(appendStatusGrid.transform);
        statsLabel.transform.localScale = Vector3.one;

        return statsLabel;
    }

	/// <summary>
	/// Moves one stage ahead per call. A skip during GainExp jumps the exp to its end, and Update's
	/// next frame then picks the level-up or next-unit path. None and the other End states are
	/// ignored.
	/// </summary>
	public void OnNotify_Skip()
	{
        switch (_state)
		{
		    case UnitGrowthState.Appear:
		    {
                _state = UnitGrowthState.AppearEnd;
		    	UpdateState_AppearToGainExp();
			    break;
		    }
            case UnitGrowthState.GainExp:
		    {
		        UpdateState_GainExpToWaitNext();
                _state = UnitGrowthState.GainExpEnd;
			    break;
		    }
            case UnitGrowthState.PrintLevelUpInfo:
            case UnitGrowthState.PrintSkill:
		    {
				UpdateState_PrintSkill();
			    break;
		    }
            case UnitGrowthState.PrintSkillEnd:
            case UnitGrowthState.PrintStatus:
		    {
		    	UpdateState_PrintStatus();
			    break;
		    }
            case UnitGrowthState.PrintStatusEnd:
            case UnitGrowthState.WaitNext:
		    {
                _state = UnitGrowthState.WaitNextEnd;
		    	UpdateState_WaitNextToAppear();
			    break;
		    }
		}
	}

	/// <summary>
	/// Sets the state and skips again; the guard returns early when the state is already the
	/// target, so the same skip doesn't run twice.
	/// </summary>
	public void ForceSkipSate(UnitGrowthState state)
	{
		if (_state == state) //재진입 방지
		{
			return;
		}

		_state = state;
		OnNotify_Skip();
	}

	void UpdateState_AppearToGainExp()
	{
		if (IsInvoking("PlayGainExp"))
		{
			CancelInvoke("PlayGainExp");
		}

		// The card animation is sped up so that it ends almost at once.
		heroSlot.heroCard.animator.speed = 1000.0f;
		PlayGainExp();
	}

	void UpdateState_GainExpToWaitNext()
	{
		if(_currentGrowthInfo != null)
		{
			_currentGrowthInfo.Finished();
		}
	}

    /// <summary>
    /// Stops the coroutine, makes sure the skill icons exist, and finishes their running tweens.
    /// When no tween was running, it skips straight on to the status step; otherwise it restarts
    /// the coroutine from PrintSkillEnd, which leads to the status rows after statusAnimDelay.
    /// </summary>
    void UpdateState_PrintSkill()
	{
		StopCoroutine("PrintLevelUpInfos");
		PrintLearnSkill(_currentGrowthInfo.beginLevel, _currentGrowthInfo.finalLevel);

		bool activeTween = false;
		Dictionary<string, UIUnitSkillIcon>.Enumerator e = _learnSkillDict.GetEnumerator();
		while (e.MoveNext())
		{
			UIUnitSkillIcon skillLabel = e.Current.Value;
			if ((null == skillLabel) ||
                (skillLabel.gameObject.activeSelf == false))
			{
				continue;
			}

			UITweener[] tweeners = skillLabel.GetComponents<UITweener>();
			for (int i = 0; i < tweeners.Length; ++i)
			{
				UITweener tweener = tweeners[i];
				if ((null == tweener) || (false == tweener.enabled))
				{
					continue;
				}

				activeTween = true;
				tweener.NowFinish(1f);
            }
		}

		if (false == activeTween) //닫을 트위너가 없다면
		{
			ForceSkipSate(UnitGrowthState.PrintStatus);
			return;
		}

        _state = UnitGrowthState.PrintSkillEnd;
		StartCoroutine("PrintLevelUpInfos");
	}

	/// <summary>
	/// Does the same for the status rows; with no running tween it skips on to WaitNext, which
	/// shows the next unit or the buttons.
	/// </summary>
	void UpdateState_PrintStatus()
	{
		StopCoroutine("PrintLevelUpInfos");

		bool activeTween = false;
        PrintStatus(_currentGrowthInfo.beginLevel, _currentGrowthInfo.finalLevel);
        for (int i = 0; i < _growthStatusList.Count; ++i)
		{
            UIUnitGrowthStatus statLabel = _growthStatusList[i];
            if ((null == statLabel) ||
                (statLabel.gameObject.activeSelf == false))
			{
				continue;
			}

            UITweener[] tweeners = statLabel.GetComponents<UITweener>();
			for (int t = 0; t < tweeners.Length; ++t)
			{
				UITweener tweener = tweeners[t];
				if ((null == tweener) || (false == tweener.enabled))
				{
					continue;
				}

				activeTween = true;
				tweener.NowFinish(1f);
            }
		}

		if (false == activeTween) //닫을 트위너가 없다면
		{
			ForceSkipSate(UnitGrowthState.WaitNext);
			return;
		}

		_state = UnitGrowthState.PrintStatusEnd;
		StartCoroutine("PrintLevelUpInfos");
	}

	/// <summary>
	/// Cancels the coroutine and any pending next-unit timer, so the next unit isn't started twice.
	/// </summary>
	void UpdateState_WaitNextToAppear()
	{
		StopCoroutine("PrintLevelUpInfos");
	   
		if (IsInvoking("NextUnitGrowth"))
		{
			CancelInvoke("NextUnitGrowth");
		}

		if (IsValidLevelUp())
		{
            UpdateLevelUpButton();
		}
		else
		{
            NextUnitGrowth();
		}
	}


	void DestorySelf()
	{
        Singleton<UIManager>.Instance.DestroyUI("CastleDefenseUnitGrowth");
	}

	/// <summary>
	/// The card camera is turned off only when no other growth UI with this name exists.
	/// </summary>
	protected override void OnDestroy()
	{
		base.OnDestroy();

		if (Singleton<UIManager>.IsExistInstance())
		{
			UnityEngine.Object unitGrowth = Singleton<UIManager>.Instance.GetUI("CastleDefenseUnitGrowth");
			if (null == unitGrowth) //성장UI에서 다른 성장을 보여줄수도잇으미...
			{
				Singleton<UIManager>.Instance.heroCardCamera.gameObject.SetActive(false);
			}
			
			UI_HeroDetailInfo ui = Singleton<UIManager>.Instance.GetUI<UI_HeroDetailInfo>();
			if(null != ui)
			{
				ui.SetvisibleUI(true);
			}

			if (OnCloseEventListener != null)
			{
				// 구독 리스트의 메소드들을 실행한다.
                OnCloseEventListener();
			}
		}
	}


	/// <summary>
	/// Restarts a named timer instead of stacking a second call.
	/// </summary>
	void CustomInvoke(string methodName, float time)
	{
		if (IsInvoking(methodName))
		{
			CancelInvoke(methodName);
		}

		Invoke(methodName, time);
	}
	

	/// <summary>
	/// Hides this UI and asks the manager for a level-up; the second argument is false here and
	/// true in the ruby handler.
	/// </summary>
	public void OnNotify_LevelUpStone()
	{
        base.gameObject.SetActive(false);
        Singleton<CastleDefenseManager>.Instance.UnitLevelUp(_currentGrowthInfo.finalUnit, false);
	}

    public void OnNotify_LevelUpRuby()
	{
        base.gameObject.SetActive(false);
        Singleton<CastleDefenseManager>.Instance.UnitLevelUp(_currentGrowthInfo.finalUnit, true);
	}

    public void OnNotify_Close()
	{
        DestorySelf();
	}

	/// <summary>
	/// Back closes the screen in WaitNextEnd and skips a stage otherwise; it always reports the
	/// input as handled.
	/// </summary>
	public override bool AndroidBackButton()
	{
		if (_state == UnitGrowthState.WaitNextEnd)
		{
			OnNotify_Close();
		}
		else
		{
			OnNotify_Skip();
		}

		return true;
	}

    /// <summary>
    /// The End states mark a stage finished by a skip, which keeps the same skip from repeating it.
    /// </summary>
    public enum UnitGrowthState
	{
		None,
		Appear,
		AppearEnd,
		GainExp,
		GainExpEnd,
		PrintLevelUpInfo,
		PrintLevelUpInfoEnd,
		PrintSkill,
		PrintSkillEnd,
		PrintStatus,
		PrintStatusEnd,
		WaitNext,
		WaitNextEnd,
	}

    /// <summary>
    /// Holds one unit's before and after values and steps the displayed exp and level between them.
    /// </summary>
    public class UnitGrowthInfo
    {
        public int unitNo = 0;
        public int unitType = 0;
        public int slot = 0;
        public bool newUnit = false;

        public int finalExp = 0;
        public int finalLevel = 0;

        public int beginExp = 0;
        public int beginOverExp = 0;
        public int beginLevel = 0;

        public DefUnitData defUnitData = null;
        public DefUnitLevelData defGrowthUnitLevelData = null;
        public cCastleDefenseUnit beginUnit = null;
        public cCastleDefenseUnit finalUnit = null;

        public float exp = 0;
        public int level = 0;

        public float levelExpLimit = 0.0f;
        public float goalExp = 0.0f;
        public bool isFinihis = false;

        public float fillAmount = 0;

        public float totalGainExp = 0;
        public float addGainExp = 0;

		/// <summary>
		/// Reports finalLevel once the fill has finished, which lets Update catch the last level
		/// change after a skip.
		/// </summary>
		public int currentLevel
		{
			get { return (isFinihis) ? finalLevel : level; }
		}

        /// <summary>
        /// Total exp to animate: CalcTotalExp over beginLevel to finalLevel - 1, plus finalExp,
        /// minus beginExp, clamped at 0. Without a level-up, beginOverExp is taken off too.
        /// </summary>
        public void Init()
        {
            totalGainExp = Singleton<GameDataManager>.Instance.DefUnitLevelDataHandler.CalcTotalExp(this.unitNo, beginLevel, finalLevel - 1);
            totalGainExp = Util.MinusToZero(totalGainExp + finalExp - beginExp);

            if (!IsLevelUp())
            {
                totalGainExp = Util.MinusToZero(totalGainExp - beginOverExp);
            }

            InitLevel(beginLevel);
        }

        /// <summary>
        /// Each call either crosses to the next level or adds one slice of the total. With a total
        /// of 550 and a slice of 0.1, exp grows by 55, capped at goalExp. Crossing past finalLevel
        /// sets isFinihis, and only the following call returns false.
        /// </summary>
        public bool UpdateExp(float deltaTime)
        {
            if (isFinihis)
            {
                return false;
            }

            if (exp >= goalExp)
            {
                isFinihis = !InitLevel(level + 1);
                if (!isFinihis)
                {
                    // exp is counted within the current level, so it starts again from 0.
                    exp = 0;
                    level++;
                }
            }
            else
            {
                float prevExp = exp;
                exp += totalGainExp * deltaTime;
                //level 2마지막에 1000경험치에서 550경험치를 획득한 다음 550/100이 뜨고있었다. 이걸 수정
                exp = Util.ClampMax(exp, goalExp);

				addGainExp += exp - prevExp;
            }

            fillAmount = exp / levelExpLimit;
            return true;
        }

        /// <summary>
        /// Returns false beyond finalLevel. Levels below the final one fill up to their limit and
        /// the final level stops at finalExp; from level 3 to 5, levels 3 and 4 fill completely.
        /// </summary>
        public bool InitLevel(int nextLevel)
        {
            if (nextLevel > finalLevel)
            {
				return false;
            }

            levelExpLimit = Singleton<GameDataManager>.Instance.DefUnitLevelDataHandler.GetExp(unitNo, nextLevel);
            goalExp = (nextLevel == finalLevel) ? finalExp : levelExpLimit;
            fillAmount = beginExp / levelExpLimit;
            return true;
        }

        public bool IsLevelUp()
        {
            return (finalLevel > beginLevel);
        }

        /// <summary>
        /// Jumps straight to the end state. addGainExp equals the total, so the remaining counter
        /// shows 0.
        /// </summary>
        public void Finished()
        {
            levelExpLimit = Singleton<GameDataManager>.Instance.DefUnitLevelDataHandler.GetExp(this.unitNo, finalLevel);
            exp = finalExp;
			addGainExp = totalGainExp;
            fillAmount = exp / levelExpLimit;

            isFinihis = true;
        }
    }

    #region 개발자 테스트

	/// <summary>
	/// Opens a fresh growth UI showing a new level 10 unit with 1500 exp and no level-up buttons.
	/// </summary>
	public static void DevTest_UnitGrowth(int id, int unitType)
	{
		Singleton<UIManager>.Instance.DestroyUI("CastleDefenseUnitGrowth");
        UI_CastleDefenseUnitGrowth ui = Singleton<UIManager>.Instance.CreateUI<UI_CastleDefenseUnitGrowth>("CastleDefenseUnitGrowth", false, true, null, true);


        cCastleDefenseUnit orgUnit = new cCastleDefenseUnit();
		orgUnit.unitNo = id;
		orgUnit.unitType = unitType;
		orgUnit.level = 10;
		orgUnit.exp = 1500;
		orgUnit.slot = 0;
		ui.Init(null, orgUnit, 0.0f);
		ui.StartUnitGrowth(false);
	}

	#endregion
}
