/*
 * Drives the castle defense lobby screen. Each enable clears generated objects and rebuilds the
 * pre-start check list. Only when the active scene matches the scene being loaded does it go on to
 * fill the week buff icons, the weekly reward bar, the sword label, the unit slots and the league
 * buttons from CastleDefense network data, then subscribe to manager change events. Pressing start
 * needs at least one sword; then every enabled check runs in order, failures are queued, and
 * requestCastleDefense shows one failure per call until the queue is empty and the begin request
 * is sent. Touch gestures show or hide the three info panels through tween pairs, and tooltip
 * handlers build text from data tables.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class UI_CastleDefenseLobby : UIBase
{
	/// <summary>
	/// One pre-start check: ConditionChecker returns false when the check fails, and the other
	/// fields choose the message and the action names handed to the message box.
	/// </summary>
	private class startConditionCheckData
	{
		public System.Func<bool> ConditionChecker = null;
		/// <summary>
		/// Action names are passed as strings together with this object; a null or empty
		/// CancelAction selects the single-button message box variants in requestCastleDefense.
		/// </summary>
		public string			ConfirmAction;
		public string			CancelAction;
		/// <summary>
		/// Looked up through messageDataHandler.GetMessage when the failure is shown.
		/// </summary>
		public int 				MassegeID = 0;
		/// <summary>
		/// None means the check has no "never show again" option and is always evaluated; any other
		/// value is also the PlayerPrefs key read by checkMessageBoxShow.
		/// </summary>
		public EMessageBoxToggleType ToggleType = EMessageBoxToggleType.None;

		public startConditionCheckData(System.Func<bool> conditionChecker, string confirmAction,
										string cancelAction, int massegeID, EMessageBoxToggleType toggleType = EMessageBoxToggleType.None)
		{
			ConditionChecker = conditionChecker;
			ConfirmAction = confirmAction;
			CancelAction = cancelAction;
			MassegeID = massegeID;
			ToggleType = toggleType;
		}
	}

	/// <summary>
	/// Applied to x and y of every card created for a slot; z stays 1 in CreateUnitCard.
	/// </summary>
	public float cardScale = 0.9f;
	public string _EnterSoundName;

	// 전투력 UILable
	public UILabel labelCombatPower;

	// 참가비용 UILable
	public UILabelNumeric labelCostSword;

	/// <summary>
	/// Holds only the clones of _OriginWeekBuff; the original is not in the list, so cleanup keeps
	/// it for reuse.
	/// </summary>
	public List<UnityEngine.GameObject> _WeekBuffList = new List<UnityEngine.GameObject>();
	public UnityEngine.GameObject   _OriginWeekBuff;
	public List<UnityEngine.GameObject> _WeekRewardList = new List<UnityEngine.GameObject>();
	/// <summary>
	/// Gap in local units added after each icon's back sprite width when laying out week buff
	/// icons.
	/// </summary>
	public float _WeekBuffSpace = 5.0f;

	public UnityEngine.GameObject	_PanelMyInfo = null;
	public UnityEngine.GameObject	_PanelUnitInfo = null;
	public UnityEngine.GameObject	_PanelLeagueInfo = null;

	public UnityEngine.GameObject	_ObjGateLocation = null;
	/// <summary>
	/// True from the moment SetVisibleSubUI(false) starts the hide tweens until onFinishedHidePanel
	/// or a show clears it; gesture handlers use it to treat a half-hidden panel as hidden.
	/// </summary>
	public bool						_playHideLobby = false;

	// 주간 랭킹 보상 목록 연출용
	public TweensPlayer		tweensPlayer_WeeklyReward;

	public UIButton _EnterButton;
	public UIButton _ResultButton;
	public UIButton _CalcButton;

	public UI_Tooltip _Tooltip;
	public UnityEngine.Vector2 _HeroTooltipOffset = UnityEngine.Vector2.zero;
	public UnityEngine.Vector2 _ArcherTooltipOffset = UnityEngine.Vector2.zero;
	public UnityEngine.Vector2 _GateTooltipOffset = UnityEngine.Vector2.zero;
	public UnityEngine.Vector2 _ItemTooltipOffset = UnityEngine.Vector2.zero;
	public UnityEngine.Vector2 _BuffTooltipOffset = UnityEngine.Vector2.zero;

	/// <summary>
	/// Rebuilt by initStartConditionCheck on every Initialize; its order is the order failures are
	/// queued and shown.
	/// </summary>
	private List<startConditionCheckData> startConditionCheckDataList = new List<startConditionCheckData>();
	/// <summary>
	/// Filled by checkStartCondition and drained one entry per requestCastleDefense call.
	/// </summary>
	private Queue<startConditionCheckData> failedConditionQueue = new Queue<startConditionCheckData>();

	public TouchGesture			touchGesture;
	public UIDefWeeklyRewardView weeklyRewardView;

	public UI_UnitCard			prefabUnitCard = null;
	public List<UI_CastleDefenseLobbyUnitSlot> _HeroSlotList;
	public List<UI_CastleDefenseLobbyUnitSlot> _ArcherSlotList;

	public UI_CastleDefenseLobbyUnitSlot _GateSlot;
	/// <summary>
	/// Cached from the gate card for OnToolTip_Gate; reset in cleanup and set again only when a
	/// gate is equipped.
	/// </summary>
	public DefUnitData						_defUnitGateData = null;
	public DefUnitLevelData					defUnitLevelGateData = null;

	private StageData _stageData = null;


	/// <summary>
	/// Removes each entry before destroying it so the lists end empty; runs before every rebuild so
	/// re-enabling the lobby does not stack duplicate icons.
	/// </summary>
	void cleanup()
	{
		_defUnitGateData		= null;
		defUnitLevelGateData	= null;

		while (_WeekBuffList.Count > 0)
		{
			UnityEngine.GameObject go = _WeekBuffList[0];
			_WeekBuffList.RemoveAt(0);
			UnityEngine.GameObject.Destroy(go);
		}

		while (_WeekRewardList.Count > 0)
		{
			UnityEngine.GameObject go = _WeekRewardList[0];
			_WeekRewardList.RemoveAt(0);
			UnityEngine.GameObject.Destroy(go);
		}
	}

	public override void Awake()
	{
		base.Awake();
		// Subscribed once per instance, like the other touch views; left in OnDestroy.
		touchGesture.event_DragEnd += OnDragEnd;
		touchGesture.event_Click += OnClick;
	}

	private void OnEnable()
	{
		// Initialize runs on every activation, not only the first, so all displayed data is
		// rebuilt each time the lobby is shown.
		this.Initialize();
	}

	public void Initialize()
	{
		// Panels are shown and the check list is rebuilt before the scene test, so these hold even
		// when Initialize returns early during a scene change.
		SetVisibleSubUI(true);

		cleanup();
		initStartConditionCheck();

		// 씬 넘어가는 동안 enable되다보니, 씬 확인
		if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name != Singleton<SceneManager>.Instance.GetNextSceneName())
			return;

		_stageData = Singleton<GameDataManager>.Instance.StageTable.GetStageData(Singleton<NetDataManager>.Instance.CastleDefense.stageNo);

		initializeMyInfo();
		initializeButton();
		initializeRewardProgressBar();
		initializeUnitSlot();
		initializeWeekBuff();

		// 버젼 다를 때
		if ( Singleton<GameFramework>.Instance.GetDirtyVersion() != GameFramework.DirtyVersion.None )
		{
			// A dirty version shows message 3 with a single button whose action "OnRestartGame"
			// targets the UIManager object.
			Singleton<UIManager>.Instance.MessageBox( Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(3), Singleton<UIManager>.Instance.gameObject, "OnRestartGame", false);
		}

		// Listeners are added after the UI is filled; OnDisable removes them, so each enable and
		// disable pair subscribes and unsubscribes once.
		addEventListener();

		// Applies the current league state directly so the buttons are correct without waiting for
		// a change event.
		OnNotify_ChangeLeagueState(Singleton<CastleDefenseManager>.Instance.leagueState);

		// Records in PlayerPrefs that this content has been opened.
		PlayerPrefs.SetInt("SaveOpenContent_DefenseChallenge", 1);

	}

	/// <summary>
	/// Lays out icons left to right: the original shows the match buff, each clone shows one race
	/// icon. Example: origin at x=100, back width 40, space 5 puts the first clone at 145 and the
	/// next at 190. Both buff data lookups must return data, since their fields are read without
	/// checks.
	/// </summary>
	void initializeWeekBuff()
	{
		DefWeeklyBuffData buffData = Singleton<GameDataManager>.Instance.DefWeeklyBuffDataHandler.GetData(Singleton<NetDataManager>.Instance.CastleDefense.weekBuffID);
		DefWeeklyBuffRaceData buffRaceData = Singleton<GameDataManager>.Instance.DefWeeklyBuffRaceDataHandler.GetData(Singleton<NetDataManager>.Instance.CastleDefense.weekBuffRaceID);

		float posX = _OriginWeekBuff.transform.localPosition.x + setWeekBuffIcon(_OriginWeekBuff, false, buffData.icon) + _WeekBuffSpace;
		for (int i = 0; i < buffRaceData.icons.Length; i++)
		{
			// Clones are parented to the original's parent and given unit scale, keeping all icons
			// on one row at the original's y.
			UnityEngine.GameObject go = UnityEngine.GameObject.Instantiate(_OriginWeekBuff) as UnityEngine.GameObject;
			go.transform.SetParent(_OriginWeekBuff.transform.parent);
			go.transform.localScale = UnityEngine.Vector3.one;
			go.transform.localPosition = new UnityEngine.Vector3(posX, _OriginWeekBuff.transform.localPosition.y, 0.0f);
			_WeekBuffList.Add(go);
			posX += setWeekBuffIcon(go, true, buffRaceData.icons[i]) + _WeekBuffSpace;
		}
	}

	/// <summary>
	/// Shows either the "SpriteBuff" or "SpriteRace" child, sets its sprite, activates obj and
	/// picks the back sprite by kind; returns the back sprite's width for the caller's spacing, or
	/// 0 for a null obj. All three named children must exist.
	/// </summary>
	float setWeekBuffIcon(UnityEngine.GameObject obj, bool isRace, string spriteName)
	{
		if (obj == null)
			return 0.0f;

		UnityEngine.Transform matchTF = obj.transform.FindChild("SpriteBuff");
		UnityEngine.Transform raceTF = obj.transform.FindChild("SpriteRace");

		matchTF.gameObject.SetActive(!isRace);
		raceTF.gameObject.SetActive(isRace);

		UnityEngine.Transform targeTF = isRace ? raceTF : matchTF;
		UISprite sprite = targeTF.GetComponent<UISprite>();
		if (sprite != null)
		{
			sprite.spriteName = spriteName;
		}
		obj.SetActive(true);

		UnityEngine.Transform backTF = obj.transform.FindChild("Back");
		sprite = backTF.GetComponent<UISprite>();
		sprite.spriteName = isRace ? "status_back3" : "status_back2";

		return sprite.localSize.x;
	}

	void initializeMyInfo()
	{
	}

	private void DetailInfoShowFinished()
	{
	}

	/// <summary>
	/// Linked but not connected through the SDK: forces a disconnect and asks for a fresh
	/// connection. Linked and connected: requests the friend list. Not linked: shows text 14015
	/// whose confirm action "SnsConnect" targets the UIEventHandler object.
	/// </summary>
	public void OnClickSnsButton()
	{
		if( Singleton<PlayDataManager>.Instance.UserData.hasLinkedToFacebook )
		{
			if(!Singleton<BenzeneManager>.Instance.IsBenzeneFaceBookConnected())
			{
				//facebook을 BenzeneSDK를 이용해 강제연결해제
				Singleton<BenzeneManager>.Instance.BenzeneFaceBookSnsDisConnect();
				//facebook 자동으로 다시 페북 연결 요청
				Singleton<SnsConnectManager>.Instance.SnsConnect(null);
			}
			else
			{
				Singleton<SnsConnectManager>.Instance.ReqFriendList();
			}
		}
		else
		{
			UI_MessageBox uiMessageBox = Singleton<UIManager>.Instance.CreateUI<UI_MessageBox>("RewardMessageBox", true, false, null, true);
			uiMessageBox.Init(Singleton<GameDataManager>.Instance.textDataHandler.GetText(14015), Singleton<UIEventHandler>.Instance.gameObject, "SnsConnect", string.Empty, false);
			uiMessageBox.Show();
		}
	}
	
	void initializeRewardProgressBar()
	{
		CastleDefenseInfo info = Singleton<NetDataManager>.Instance.CastleDefense;
		// Cast to float makes this float division, e.g. 300 / 1200 gives 0.25; a zero base score
		// gives Infinity or NaN rather than an exception.
		weeklyRewardView.InitLocation((float)info.weekTotalScore / info.weekTotalBaseScore);
	}

	void initializeButton()
	{
		updateEnterButtonText(Singleton<CastleDefenseManager>.Instance.GetSword(), Singleton<CastleDefenseManager>.Instance.GetMaxSword());
	}

	/// <summary>
	/// Also registered as the sword change listener, so the cost label follows the current sword
	/// count after purchases or play.
	/// </summary>
	void updateEnterButtonText(int currentSoldier, int maxSoldier)
	{
		labelCostSword.limitValue = 1;
		labelCostSword.value = currentSoldier;
	}

	void updateWeekCloseTime(long closeTime)
	{
	}

	void OnNotify_ChangeLeagueState(LeagueState leagueState)
	{
		// None의 경우 InPlay와 동일 동작 (서버 요청이 실패한 경우)
		bool buttonInPlay = (LeagueState.InPlay == leagueState || LeagueState.None == leagueState) ? true : false;
		if ( _EnterButton.gameObject.activeSelf != buttonInPlay )
			_EnterButton.gameObject.SetActive(buttonInPlay);

		bool buttonCalcLeague = (LeagueState.Calculation == leagueState) ? true : false;
		if (_CalcButton.gameObject.activeSelf != buttonCalcLeague)
			_CalcButton.gameObject.SetActive(buttonCalcLeague);

		bool buttonResult = (LeagueState.Close == leagueState) ? true : false;
		if ( _ResultButton.gameObject.activeSelf != buttonResult )
			_ResultButton.gameObject.SetActive(buttonResult);
	}

	void OnNotify_CHangeCombatPower()
	{
		// "n0" gives group separators and no decimals, e.g. 12345 becomes "12,345" under an
		// English culture.
		labelCombatPower.text = Singleton<NetDataManager>.Instance.CastleDefense.combatPowerTotal.ToString("n0");
	}

	/// <summary>
	/// Hero slots map index to index; archer slots use a separate index z into the equipped archer
	/// array, which advances only when a card is placed.
	/// </summary>
	void initializeUnitSlot()
	{
		var unitArray = Singleton<NetDataManager>.Instance.CastleDefense.unitArray;

		for (int i = 0; i < _HeroSlotList.Count; ++i)
		{
			UI_CastleDefenseLobbyUnitSlot unitSlot = _HeroSlotList[i];
			// A missing hero at index i empties that slot; buff data for the skill tooltip is read
			// at the same index.
			cCastleDefenseUnit heroInfo = Singleton<NetDataManager>.Instance.CastleDefense.equippedHeroArray.FindItem_Index(i);
			if(heroInfo == null)
				unitSlot.EmptySlot();
			else
			{
				// 슬롯
				unitSlot.CreateCard(prefabUnitCard, cardScale);
				unitSlot.unitCard.cardFlag = (UnitCardFlag)(UnitCardFlag.Race | UnitCardFlag.Level | UnitCardFlag.Cost);
                unitSlot.unitCard.SetData(heroInfo);
                unitSlot.unitCard.Load();
				// 버프카드 스킬툴팁 추가
				BuffActiveData data = Singleton<NetDataManager>.Instance.CastleDefense.buffActiveData.FindItem_Index(i);
				if(data != null)
				{
					unitSlot.unitCard.UpdateSkill(data.buff1Condition, data.buff2Condition, data.buff3Condition, data.buff4Condition);
				}
			}
		}

		int z = 0;

		for (int i = 0; i < _ArcherSlotList.Count; ++i)
		{
			var unitSlot = _ArcherSlotList[i];
			var uinitInfo = Singleton<NetDataManager>.Instance.CastleDefense.equippedArcherArray.FindItem_Index(z);
			// An archer fills slot i only if its slot equals ArcherFirst + i. Example: archers in
			// ArcherFirst and ArcherThird: i=0 fills and z becomes 1; i=1 sees ArcherThird,
			// empties; i=2 matches and fills.
			if (uinitInfo == null || (int)uinitInfo.slot != (int)DefUnitSlotType.ArcherFirst + i)
			{
				unitSlot.EmptySlot();
			}
			else
			{
				unitSlot.CreateCard(prefabUnitCard, cardScale);
				unitSlot.unitCard.cardFlag = (UnitCardFlag)(UnitCardFlag.Race | UnitCardFlag.Cost);
				unitSlot.unitCard.SetData(uinitInfo);
				unitSlot.unitCard.Load();

				++z;
			}
		}

		// Without an equipped gate, _GateSlot is left unchanged and the cached gate data stays
		// null from cleanup, so OnToolTip_Gate does nothing.
		var gateInfo = Singleton<NetDataManager>.Instance.CastleDefense.equippedGate;
		if (gateInfo != null)
		{
			_GateSlot.CreateCard(prefabUnitCard, cardScale);
			_GateSlot.unitCard.cardFlag = (UnitCardFlag)(UnitCardFlag.Race | UnitCardFlag.Cost);
			_GateSlot.unitCard.SetData(gateInfo);
			_GateSlot.unitCard.Load();

			_defUnitGateData = _GateSlot.unitCard.defUnitScript;
			defUnitLevelGateData = _GateSlot.unitCard.defUnitLevelScript;
		}

		// combat power
		OnNotify_CHangeCombatPower();
	}

	/// <summary>
	/// Reuses the slot's existing card or instantiates one under the slot at cardScale; it does not
	/// set data, so the caller must. A null unitInfo empties the slot and returns null.
	/// </summary>
	public UI_UnitCard CreateUnitCard(UI_CastleDefenseLobbyUnitSlot unitSlot, cCastleDefenseUnit unitInfo)
	{
		// 슬랏 유닛 카드 초기화
		if (unitInfo == null)
		{
			unitSlot.EmptySlot();
			return null;
		}

		if (unitSlot.objEmptySlot.activeSelf)
		{
			unitSlot.objEmptySlot.SetActive(false);
		}

		if (null == unitSlot.unitCard)
		{
			UI_UnitCard cardNew = GameObject.Instantiate(prefabUnitCard);
			cardNew.transform.SetParent(unitSlot.transform);
			cardNew.transform.localScale = new Vector3(cardScale, cardScale, 1.0f);
			cardNew.transform.localPosition = Vector3.zero;
			unitSlot.unitCard = cardNew;
		}

		return unitSlot.unitCard;
	}

	public void OnStartCastleDefense()
	{
		// 용병이 1개도 없으면 용병 구입이라는 메세지 박스를 띄운다.
		if( 0 >= Singleton<CastleDefenseManager>.Instance.GetSword())
		{
			StoreData storeData = Singleton<GameDataManager>.Instance.storeDataHandler.FindFirstStoreDataByType(StoreItemType.DefenseSoldier);

			if ( storeData == null ) return;
			UI_GlobalMenu globalMenu = Singleton<UIManager>.Instance.GetUI<UI_GlobalMenu>();
			if ( globalMenu == null ) return;

			string message = Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(100);
			message =  string.Format( message, storeData.price);
			Singleton<UIManager>.Instance.MessageBox( message, globalMenu.gameObject, "buyCastleSoldier", "cancleCastleSoldier", false );		
			return;
		}

		// 출전 조건 체크
		checkStartCondition();
		requestCastleDefense();

	}

	/// <summary>
	/// Each call shows at most one queued failure and returns. Actions that name
	/// "requestCastleDefense" call back here to show the next failure without rerunning the checks;
	/// only an empty queue sends the begin request.
	/// </summary>
	private void requestCastleDefense()
	{
		if (failedConditionQueue.Count > 0)
		{
			startConditionCheckData resultData = failedConditionQueue.Dequeue();
			var message = Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(resultData.MassegeID);
			// Text 16045 is the toggle label, used only by the toggle variants below.
			var toggleMessage = Singleton<GameDataManager>.Instance.textDataHandler.GetText(16045);

			if (string.IsNullOrEmpty(resultData.CancelAction))
			{
				if (resultData.ToggleType == EMessageBoxToggleType.None)
				{
					Singleton<UIManager>.Instance.MessageBox(message, this.gameObject, resultData.ConfirmAction, false);
				}
				else
				{
					Singleton<UIManager>.Instance.MessageBox(message, this.gameObject, resultData.ConfirmAction, toggleMessage, resultData.ToggleType, false);
				}
			}
			else
			{
				if (resultData.ToggleType == EMessageBoxToggleType.None)
				{
					Singleton<UIManager>.Instance.MessageBox(message, this.gameObject, resultData.ConfirmAction, resultData.CancelAction, false);
				}
				else
				{
					Singleton<UIManager>.Instance.MessageBox(message, this.gameObject, resultData.ConfirmAction, resultData.CancelAction, toggleMessage, resultData.ToggleType, false);
				}
			}
			
			return;
		}

		Singleton<CastleDefenseManager>.Instance.Send_CastleDefenseBegin();
		// The enter button is disabled for five seconds after the begin request to block repeated
		// presses.
		StartCoroutine(onClickEnterButtonEvent());
	}

	private IEnumerator onClickEnterButtonEvent(float releaseTime = 5.0f)
	{
		if (null == _EnterButton)
			yield break;

		_EnterButton.isEnabled = false;

		yield return new WaitForSeconds(releaseTime);

		_EnterButton.isEnabled = true;
	}

	//스테이지 데이터의 sceneName 으로 바로 넘어감
	public void MoveToCastleDefenseScene()
	{
		Singleton<SoundManager>.Instance.PlaySE(this._EnterSoundName, 1.0f);

		// Looks the stage up again from the current stageNo; a missing entry returns after the
		// sound plays, without loading.
		StageData stageData = Singleton<GameDataManager>.Instance.StageTable.GetData(Singleton<NetDataManager>.Instance.CastleDefense.stageNo);
		if (stageData == null) return;

		// currentStageId is set before LoadStageSceneByName.
		Singleton<StageManager>.Instance.currentStageId = stageData.id;

		Singleton<SceneManager>.Instance.LoadStageSceneByName( stageData.sceneName, stageData.id, StageMode.CastleDefense );
	}

	void OnDisable()
	{
		subEventListener();
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		// Event listeners are removed in both OnDisable and OnDestroy; touch events are removed
		// only here because they are added in Awake.
		subEventListener();
		touchGesture.event_DragEnd -= OnDragEnd;
		touchGesture.event_Click -= OnClick;
	}

	void addEventListener()
	{
		// Each manager is touched only if its singleton already exists.
		if (Singleton<CastleDefenseManager>.IsExistInstance())
		{
			Singleton<CastleDefenseManager>.Instance.AddChangeSwordListener(this.updateEnterButtonText);
			Singleton<CastleDefenseManager>.Instance.AddUpdateWeekCloseTime(this.updateWeekCloseTime);
			Singleton<CastleDefenseManager>.Instance.AddChangeLeagueStateListener(this.OnNotify_ChangeLeagueState);
		}

		if (Singleton<NetDataManager>.IsExistInstance())
		{
			// Removing before adding keeps at most one combat power subscription from this object
			// even if addEventListener runs twice.
			Singleton<NetDataManager>.Instance.CastleDefense.OnChangeCombatPower -= this.OnNotify_CHangeCombatPower;
			Singleton<NetDataManager>.Instance.CastleDefense.OnChangeCombatPower += this.OnNotify_CHangeCombatPower;
		}
	}

	void subEventListener()
	{
		if (Singleton<CastleDefenseManager>.IsExistInstance())
		{
			Singleton<CastleDefenseManager>.Instance.SubChangeSwordListener(this.updateEnterButtonText);
			Singleton<CastleDefenseManager>.Instance.SubUpdateWeekCloseTime(this.updateWeekCloseTime);
			Singleton<CastleDefenseManager>.Instance.SubChangeLeagueStateListener(this.OnNotify_ChangeLeagueState);
		}

		if (Singleton<NetDataManager>.IsExistInstance())
		{
			Singleton<NetDataManager>.Instance.CastleDefense.OnChangeCombatPower -= this.OnNotify_CHangeCombatPower;
		}
	}

	public void OnClickBarracks()
	{
		// Opens the barracks and, when the current game mode is GameModeLobby, disables the castle
		// defense lobby UI; other modes leave it enabled.
		Singleton<UIManager>.Instance.CreateUI<UI_CastleDefenseBarracks>("CastleDefenseBarracks", false);
		//CDRefactoring barrack 들어갈 때 lobby ui false 처리
		GameModeLobby gameModelobby = Singleton<GameFramework>.Instance.GetGameMode() as GameModeLobby;
		if ( gameModelobby )
		{
			gameModelobby.SetEnableUI( GameModeLobby.LobbyMode.CastleDefenseLobby, false );
		}
	}

	public void OnClickRanking()
	{
		Singleton<UIManager>.Instance.CreateUI<UI_CastleDefenseRanking>("CastleDefenseRanking", true);
	}

	public void OnTooltip_Unit(UI_CastleDefenseLobbyUnitSlot unitSlot)
	{
		if (null == unitSlot || null == unitSlot.unitCard)
			return;

		DefUnitData defUnitData = unitSlot.unitCard.defUnitScript;
		if (defUnitData == null)
			return;

		System.Text.StringBuilder info = new System.Text.StringBuilder();

		// Gates and archers show their name only; heroes use text 10007 with race name and unit
		// name. The second line is text 2321 with the card's level.
		if (defUnitData.IsGateUnit() || defUnitData.IsArcher())
		{
			info.Append(defUnitData.name);
		}
		else
		{
			string formatText = Singleton<GameDataManager>.Instance.textDataHandler.GetText(10007);
			info.Append(string.Format(formatText, CastleDefenseUtil.GetUnitRaceName(defUnitData), defUnitData.name));
		}

		info.Append("\n");
		info.Append(Singleton<GameDataManager>.Instance.textDataHandler.GetText(2321, unitSlot.unitCard.defUnitLevelScript.level));

		// Unit types other than these three keep whatever offset the tooltip last had.
		switch (defUnitData.unitType)
		{
		case DefUnitType.Hero: _Tooltip.tooltipOffset = _HeroTooltipOffset; break;
		case DefUnitType.Archer: _Tooltip.tooltipOffset = _ArcherTooltipOffset; break;
		case DefUnitType.Gate: _Tooltip.tooltipOffset = _GateTooltipOffset; break;
		}

		_Tooltip.SetText(unitSlot.gameObject, info.ToString());
	}

	public void OnToolTip_Gate()
	{
		if (null == _defUnitGateData || null == defUnitLevelGateData)
			return;

		string info = string.Format("{0}\n{1}",
			_defUnitGateData.name,
			Singleton<GameDataManager>.Instance.textDataHandler.GetText(2321, defUnitLevelGateData.level));

		_Tooltip.tooltipOffset = _GateTooltipOffset;
		_Tooltip.SetText(_GateSlot.gameObject, info);
	}

	public void OnTooltip_WeekBuff()
	{
		// Anchored to the grandparent of the original buff icon so the tooltip covers the whole
		// buff row.
		UnityEngine.GameObject obj = this._OriginWeekBuff.transform.parent.transform.parent.gameObject;

		string result;

		DefWeeklyBuffData buffData = Singleton<GameDataManager>.Instance.DefWeeklyBuffDataHandler.GetData(Singleton<NetDataManager>.Instance.CastleDefense.weekBuffID);
		DefWeeklyBuffRaceData buffRaceData = Singleton<GameDataManager>.Instance.DefWeeklyBuffRaceDataHandler.GetData(Singleton<NetDataManager>.Instance.CastleDefense.weekBuffRaceID);

		// RANDOMDAMAGEALL passes buffVal2 and half of it, e.g. 40 and 20. Float-valued types
		// divide all three values by 100, e.g. 150 becomes 1.5; others pass them unchanged.
		if (buffData.buffType == BuffType.RANDOMDAMAGEALL)
		{
			result = string.Format(buffData.explanation, buffData.buffVal1, buffData.buffVal2, buffData.buffVal2 * 0.5f);
		}
		else if (CastleDefenseManager.isBuffdataValueToFloat(buffData.buffType))
		{
			result = string.Format(buffData.explanation, buffData.buffVal1 * 0.01f, buffData.buffVal2 * 0.01f, buffData.buffVal3 * 0.01f);
		}
		else
		{
			result = string.Format(buffData.explanation, buffData.buffVal1, buffData.buffVal2, buffData.buffVal3);
		}

		result += "\n";

		// Text 10062 or 10063 is chosen for one or two races; any other count uses 10064 and reads
		// the first three races.
		if (buffRaceData.races.Length == 1)
		{
			result += Singleton<GameDataManager>.Instance.textDataHandler.GetText(10062, Singleton<CastleDefenseManager>.Instance.GetRaceText(buffRaceData.races[0]));
		}
		else if (buffRaceData.races.Length == 2)
		{
			result += Singleton<GameDataManager>.Instance.textDataHandler.GetText(10063, Singleton<CastleDefenseManager>.Instance.GetRaceText(buffRaceData.races[0]), Singleton<CastleDefenseManager>.Instance.GetRaceText(buffRaceData.races[1]));
		}
		else
		{
			result += Singleton<GameDataManager>.Instance.textDataHandler.GetText(10064, Singleton<CastleDefenseManager>.Instance.GetRaceText(buffRaceData.races[0]), Singleton<CastleDefenseManager>.Instance.GetRaceText(buffRaceData.races[1]), Singleton<CastleDefenseManager>.Instance.GetRaceText(buffRaceData.races[2]));
		}

		_Tooltip.tooltipOffset = _BuffTooltipOffset;
		_Tooltip.SetText(obj, result);
	}

	public void OnTooltip_Item(UIDefWeeklyRewardSlot weeklyReward)
	{
		_Tooltip.tooltipOffset = _ItemTooltipOffset;
		_Tooltip.SetText(weeklyReward.gameObject, weeklyReward.weeklyData.desc);
	}

	public void OnTooltipHide()
	{
		_Tooltip.Hide();
	}

	public void OnDragEnd()
	{
		//로비 무빙 중에는 동작되지 않는다.
		GameModeLobby gameMode = Singleton<GameFramework>.Instance.GetGameMode() as GameModeLobby;

		// Gestures are ignored while the lobby is moving or in another lobby mode.
		if ( gameMode.IsMoving || (gameMode.CurrentMode != GameModeLobby.LobbyMode.CastleDefenseLobby) )
			return;

		// Only touches shorter than 0.4 seconds toggle the panels, so long presses and drags do
		// nothing.
		if (touchGesture.touchTotalTime >= 0.4f)
			return;

		// Hides when the panel is visible and not already hiding; otherwise shows, so a tap during
		// a hide tween reverses it.
		if (_PanelMyInfo.activeSelf && !_playHideLobby)
		{
			SetVisibleSubUI(false);
		}
		else
		{
			SetVisibleSubUI(true);
		}

		OnTooltipHide();
	}

	public void OnClick()
	{
		//로비 무빙 중에는 동작되지 않는다.
		GameModeLobby gameMode = Singleton<GameFramework>.Instance.GetGameMode() as GameModeLobby;

		if ( gameMode.IsMoving || (gameMode.CurrentMode != GameModeLobby.LobbyMode.CastleDefenseLobby) )
			return;

		// Click only shows the panels, never hides them.
		if (!_PanelMyInfo.activeSelf || _playHideLobby)
		{
			SetVisibleSubUI(true);
		}
	}

    /// <summary>
    /// Hiding plays Type4 tweens in reverse and disables Type5; showing first reactivates the two
    /// panels that onFinishedHidePanel deactivates, then plays Type5 and disables Type4. The league
    /// panel is only tweened, never deactivated.
    /// </summary>
    public void SetVisibleSubUI(bool visible)
	{
		if (visible == false) {
			_playHideLobby = true;
			PlayTweens(_PanelMyInfo, UITweener.ActionType.Type4, UITweener.ActionType.Type5, true);
			PlayTweens(_PanelUnitInfo, UITweener.ActionType.Type4, UITweener.ActionType.Type5, true);
			PlayTweens(_PanelLeagueInfo, UITweener.ActionType.Type4, UITweener.ActionType.Type5, true);
		}
		else {
			_playHideLobby = false;
			_PanelMyInfo.SetActive (true);
			_PanelUnitInfo.SetActive (true);
			PlayTweens(_PanelMyInfo, UITweener.ActionType.Type5, UITweener.ActionType.Type4, false);
			PlayTweens(_PanelUnitInfo, UITweener.ActionType.Type5, UITweener.ActionType.Type4, false);
			PlayTweens(_PanelLeagueInfo, UITweener.ActionType.Type5, UITweener.ActionType.Type4, false);
		}
	}

	/// <summary>
	/// For each UITweener on target: the skip type is disabled, the play type restarts forward from
	/// its beginning, and every other tween plays forward or in reverse depending on reverse.
	/// </summary>
	public static void PlayTweens(GameObject target, UITweener.ActionType play, UITweener.ActionType skip, bool reverse)
	{
		UITweener[] tweens = target.GetComponents<UITweener>();
		for (int i = 0; i < tweens.Length; i++)
		{
			if (tweens[i].actionType == skip)
			{
				tweens[i].enabled = false;
			}
			else if (tweens[i].actionType == play)
			{
				tweens[i].SetValidActionType(true);
				tweens[i].ResetToBeginning();
				tweens[i].PlayForward();
			}
			else if (reverse == true)
			{
				tweens[i].PlayReverse();
			}
			else
			{
				tweens[i].PlayForward();
			}
		}
	}

	public void onFinishedHidePanel()
	{
		// Deactivating the panels makes activeSelf false, which the gesture handlers read as
		// hidden once _playHideLobby is cleared.
		_PanelMyInfo.SetActive(false);
		_PanelUnitInfo.SetActive(false);
		_playHideLobby = false;
	}

	public void onFinishedShowPanel()
	{
	}

	/// <summary>
	/// Order is cost, minimum heroes, empty hero slot, empty archer slot, default gate, hero level
	/// up. The first two only offer a move to the barracks; the others confirm to continue through
	/// requestCastleDefense or cancel to the matching barracks tab.
	/// </summary>
	void initStartConditionCheck()
	{
		startConditionCheckDataList = new List<startConditionCheckData>();

		// 금화 체크
		startConditionCheckDataList.Add(new startConditionCheckData(checkCostOver, "OnMoveBarrack", null, 117));

		// 용병 수 체크
		startConditionCheckDataList.Add(new startConditionCheckData(checkMinHeroCount, "OnMoveBarrack", null, 122));

		// 빈 슬롯 체크
		startConditionCheckDataList.Add(new startConditionCheckData(checkEmptyHeroSlot , "requestCastleDefense", "OnMoveBarrack", 118));
		startConditionCheckDataList.Add(new startConditionCheckData(checkEmptyArcherSlot, "requestCastleDefense", "OnMoveArcher", 131));

		// 기본 성문 체크
		startConditionCheckDataList.Add(new startConditionCheckData(checkDefaultGate	 , "requestCastleDefense", "OnMoveGate"	 , 132, EMessageBoxToggleType.CastleDefense_EnterGateNeverShow));
		
		// 영웅 레벨업 체크
		startConditionCheckDataList.Add(new startConditionCheckData(checkHeroLevelUp	 , "requestCastleDefense", "OnMoveBarrack", 133, EMessageBoxToggleType.CastleDefense_EnterLevelUpNeverShow));
	}

	/// <summary>
	/// 방어전 출전 전, 체크해햐하는 사항들을 체크해서 리스트에 넣는다.
	/// </summary>
	void checkStartCondition()
	{
		// Clearing drops failures left from an earlier press.
		failedConditionQueue.Clear();

		for (int i = 0; i < startConditionCheckDataList.Count; i++)
		{
			startConditionCheckData data = startConditionCheckDataList[i];

			if (data == null) continue;

			// Checks the user chose never to show are skipped without calling their predicate.
			if(!checkMessageBoxShow(data.ToggleType)) continue;

			// 조건에 맞지 않는 경우
			if (!data.ConditionChecker())
			{
				failedConditionQueue.Enqueue(data);
			}
		}
	}

	/// <summary>
	/// 또 표시하지 않기 상태를 체크한다.
	/// </summary>
	bool checkMessageBoxShow(EMessageBoxToggleType type)
	{
		// 또 표시하지 않기가 없는 경우 무조건 표시한다.
		if (type == EMessageBoxToggleType.None) return true;

		// 표시하는지 체크
		int isShow = PlayerPrefs.GetInt(type.ToString(), 0);
		// A stored value of 0, or no stored value, means the message is still shown.
		if (isShow == 0) return true;

		// 표시하지 않는다.
		return false;
	}

	/// <summary>
	/// 참여 비용이 충분한 체크한다.
	/// </summary>
	/// <returns></returns>
	private bool checkCostOver()
	{
		return Singleton<NetDataManager>.Instance.CastleDefense.IsValidCost();
	}

	/// <summary>
	/// 최소 배치 용병이 1명 이상인지 체크한다.
	/// </summary>
	/// <returns></returns>
	private bool checkMinHeroCount()
	{
		return Singleton<CastleDefenseManager>.Instance.GetMountingHeroCount() > 0;
	}

	/// <summary>
	/// 용병의 빈 슬롯 체크
	/// 용병의 현재 비용 이하의 용병이 존재하고, 빈슬롯이 있으면 걸리도록
	/// 장착된 용병이 10명 이상이면 체크하지 않는다.
	/// </summary>
	/// <returns></returns>
	private bool checkEmptyHeroSlot()
	{
		// empty_slot counts heroes with an assigned slot. The check fails when fewer than 10 are
		// assigned and some unassigned hero costs at most the remaining cost. Example: max cost
		// 50, current cost 42 gives 8, and an unassigned hero of cost 6 fails it.
		var flag_exist_low_cost_hero						= false;
		var remained_cost = Singleton<NetDataManager>.Instance.CastleDefense.GetMaxCost() - Singleton<NetDataManager>.Instance.CastleDefense.GetCost();

		var empty_slot = 0;

		foreach (var item in Singleton<NetDataManager>.Instance.CastleDefense.unitArray)
		{
			if( item == null ) continue;
			if( item.unitType != (int)DefUnitType.Hero ) continue;

			if( item.slot == DefUnitSlotType.NotAssigned ) // 미장착 캐릭터인 경우 강화 비용 체크를 함: 장착중인 캐릭터는 우측으로 올라와있기에 이 체크 사항에 신경쓰지 않음
			{
				DefUnitData item_def = Singleton<GameDataManager>.Instance.DefUnitDataHandler.GetData(item.unitNo);
				if(item_def == null) continue;
				
				if(item_def.cost <= remained_cost)
					flag_exist_low_cost_hero = true;
			}
			else
			{
				++empty_slot;
				
				// Stopping at 10 is enough because 10 assigned heroes pass regardless of costs.
				if(empty_slot >= 10 ) break;
			}
		}
		
		return empty_slot > 10 - 1 || !flag_exist_low_cost_hero;
	}

	/// <summary>
	/// 궁수 빈슬롯 체크
	/// 궁수의 3개가 모두 찼으면 체크하지 않는다.
	/// </summary>
	private bool checkEmptyArcherSlot()
	{
		// Passes as soon as three archers in ArcherFirst through ArcherThird are counted; fails
		// when an unassigned archer exists and fewer than three are mounted, e.g. one mounted and
		// one spare.
		var bLow	= false;
		var mountedCount		= 0;

		foreach (var item in Singleton<NetDataManager>.Instance.CastleDefense.unitArray)
		{
			if( item == null ) continue;
			if( item.unitType != (int)DefUnitType.Archer ) continue;

			if(item.slot == DefUnitSlotType.NotAssigned)
			{
				bLow = true;
			}
			else if ( DefUnitSlotType.ArcherFirst <= item.slot && 
						DefUnitSlotType.ArcherThird >= item.slot)
			{
				mountedCount++;
			}

			if(mountedCount >= 3)
				return true;
		}

		return (bLow && mountedCount < 3) ? false : true;
	}

	/// <summary>
	/// 기본 성문 체크
	/// 기본 성문을 보유하고 있고, 장착 중인 성문이 기본 성문이 아닐 경우 체크
	/// 기본 성문을 보유하고 있지 않거나, 보유하고 있어도 기본 성문을 장착중이면 체크하지 않는다.
	/// </summary>
	/// <returns></returns>
	private bool checkDefaultGate()
	{
		// bDefaultGateExist is set when the default gate number is in a slot; the check fails when
		// that is so and more than one gate is owned, e.g. two gates with the default equipped.
		int defaultGateNo					= Singleton<GameDataManager>.Instance.ClientConstant.constantData.CastleDefense.DefaultGate;
		var bDefaultGateExist				= false;
		var gateCount						= 0;

		foreach (var item in Singleton<NetDataManager>.Instance.CastleDefense.unitArray)
		{
			if( item == null ) continue;
			if( item.unitType != (int)DefUnitType.Gate ) continue;
			
			++gateCount;

			if( item.slot != DefUnitSlotType.NotAssigned && item.unitNo == defaultGateNo)
				bDefaultGateExist = true;
		}
		
		return bDefaultGateExist && gateCount > 1 ? false : true;
	}

	/// <summary>
	/// 영웅 레벨업 체크
	/// 장착 중인 영웅 중 레벨업이 가능한 영웅이 있는 경우
	/// </summary>
	private bool checkHeroLevelUp()
	{
		foreach (var item in Singleton<NetDataManager>.Instance.CastleDefense.unitArray)
		{
			if( item == null ) continue;
			if( item.unitType != (int)DefUnitType.Hero ) continue;
			if( item.slot == DefUnitSlotType.NotAssigned ) continue;

			if(item.level < item.levelMax - 1)
				continue;

			DefUnitLevelData defUnitLevelMaxData = DefUnitLevelDataHandlerExtention.GetDataByCharIDLevel(
				Singleton<GameDataManager>.Instance.DefUnitLevelDataHandler, item.unitNo, item.level);

			if(defUnitLevelMaxData.exp <= item.exp) 
				return false;
		}

		return true;
	}

	/// <summary>
	/// 영웅 상자 체크
	/// 보유중인 영웅 상자가 있는 경우
	/// </summary>
	private bool checkHeroBox()
	{
		// Fails when any scenario inventory item resolves to an item with Defense mode; null
		// entries and unknown items are skipped.
		for (int i = 0; i < Singleton<PlayDataManager>.Instance.UserData.scenarioInventoryInfo.scenarioItemInfoList.Length; i++)
		{
			cItemInfo itemData = Singleton<PlayDataManager>.Instance.UserData.scenarioInventoryInfo.scenarioItemInfoList[i];

			if (itemData == null)
				continue;

			ItemData item = Singleton<GameDataManager>.Instance.itemDataHandler.GetData(itemData.itemGuid);
			if (item == null) continue;

			if (item.mode == ItemModeType.Defense)
				return false;
		}

		return true;
	}

	// 영웅 보유중인 보유중인 경우
	private void OnMoveBarrack()
	{
		// Opening the barracks first ensures GetUI can find it before the hero tab is selected.
		this.OnClickBarracks();

		UI_CastleDefenseBarracks barrack = Singleton<UIManager>.Instance.GetUI<UI_CastleDefenseBarracks>();
		if (barrack != null)
			barrack.ClickHeroButton();
	}

	// 궁수 보유중인 보유중인 경우
	private void OnMoveArcher()
	{
		this.OnClickBarracks();

		UI_CastleDefenseBarracks barrack = Singleton<UIManager>.Instance.GetUI<UI_CastleDefenseBarracks>();
		if (barrack != null)
			barrack.ClickArcherButton();
	}

	// 성문 보유중인 보유중인 경우
	private void OnMoveGate()
	{
		this.OnClickBarracks();

		UI_CastleDefenseBarracks barrack = Singleton<UIManager>.Instance.GetUI<UI_CastleDefenseBarracks>();
		if (barrack != null)
			barrack.ClickGateButton();
	}

	public void OnLeagueCalculation()
	{
		// Message 201 as an instant message with a 0.0f second argument.
		Singleton<UIManager>.Instance.AddInstantMessage( Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(201), 0.0f );
	}

	public void OnLeagueResult()
	{
		// 주간 보상 버튼 활성화 상태 변경 요청 하지 않은 경우, 가져오기
		if (Singleton<CastleDefenseManager>.Instance.refreshListAfterLeagueClose == false)
		{
			Singleton<CastleDefenseManager>.Instance.showRankingListUI = true;
			cCG_CASTLE_DEFENSE_TOTAL_RANKING_INFO_REQ playDataReq = new cCG_CASTLE_DEFENSE_TOTAL_RANKING_INFO_REQ();
			Singleton<NetManager>.Instance.SendPacket(ePacketOpcode.CG_CASTLE_DEFENSE_TOTAL_RANKING_INFO_REQ, ePacketOpcode.GC_CASTLE_DEFENSE_TOTAL_RANKING_INFO_RES, playDataReq, true);
		}
		else
		{
			Singleton<UIManager>.Instance.CreateUI<UI_CastleDefenseRanking>("CastleDefenseRanking", true);
		}
	}

	private void OnCancel()
	{
	}
}
