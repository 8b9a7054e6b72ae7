/*
 * Drives the stage-entry popup. Init takes a StageData and the context that opened the popup, then
 * fills labels, stars, the thumbnail and the stage-type badge, opens the StageRanking UI,
 * subscribes to scroll changes and builds reward slots. The stored open context decides time and
 * screen handling on open, such as freezing time from the pause menu or fading the defeat screen.
 * It also decides the restore path in OnClose. OnEnterStage stores the begin-stage request in
 * NetDataManager, flags restarts and sends the request, locking the enter button for up to five
 * seconds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UI_StageEnter : UIBase
{
    private const int RegistedItemCount = 4;       // 키오스크 등록 가능숫자

	[System.Serializable]
	public class LockEffect
	{
		public GameObject objectRoot;
		public GameObject objectImage;
		public GameObject objectFxEffect;
		public GameObject objectHide1;
		public GameObject objectPriceHide;
	}

	

	public UIPanel panelBackGround;
	public UILabel labelStageName;
	public UILabel labelChapterName;
	public UILabel labelBestScore;
	public UITexture textureMapThumbnail;
	public UISprite spriteBlackAlphaBG;
	public GameObject groupItem;
	public UILabel labelHaveScrollCount;
	public UILabel labelEnterSoldierCount;
	public UILabel labelFreeItemUnlockMsg;

    public UIButton buttonEnter;
	public UISprite[] spriteStarArray;
	public string itemSizeString;
	public UISprite selectHaveItem;


	public Vector3 cameraTargetPos;

	public LockEffect[] objectLockEffects;

	
	public UnityEngine.Color colorScrollHave = Color.white;
	public UnityEngine.Color colorScrollZero = Color.red;

	public GameObject heroGainedObj;

	public UIFreeItemGroup freeItemGroup;
	public UI_Tooltip tooltip;
	public int[] itemTooltipTextIdArray;

	public UIRewardItemSlot prefabRewardItemSlot;
	public System.Action<int> registerItemEvent;
	/// <summary>
	/// Seconds waited between successive lock effects in PlayUnLockAnimation_Cor.
	/// </summary>
	public float unLockDelay = 0.2f;
	/// <summary>
	/// Invoked after all effects in range have played plus half a second, before their roots are
	/// hidden.
	/// </summary>
	public System.Action unlockedCompleteListenter;

	/// <summary>
	/// Horizontal spacing for reward slots: slot n is placed n * slotWidth to the right of the
	/// prefab.
	/// </summary>
	public int slotWidth;
	
	[SerializeField]
    private KioskData[] _itemSlots = new KioskData[7];
	private StageData _stageData;
	private cUnlockedStageInfo _unlockedStageInfo;
    public GameObject _StageType_Hard;
    public GameObject _StageType_Boss;
    public GameObject _StageType_Bonus;

	/// <summary>
	/// Instantiated reward slots; they are destroyed and the list is cleared at the start of each
	/// InitRewardItem, so repeated Init calls don't stack slots.
	/// </summary>
	private List<UIRewardItemSlot> _rewardItemSlotList = new List<UIRewardItemSlot>();
	/// <summary>
	/// Zero means no time-scale hold was taken; a nonzero id from SetTimeScale is released in
	/// OnClose.
	/// </summary>
	private int _timerID = 0;
	private StageEnterOpenType _stageEnterOpenType = StageEnterOpenType.NONE;
	/// <summary>
	/// Init
	/// </summary>
	public void Init(StageData stageData, StageEnterOpenType stageEnterOpenType)
	{
		// 스테이지 정보가 null인 경우 초기화만 함
		if (stageData == null)
		{
			// Only _stageData is cleared here; labels, the scroll listener and reward slots from
			// an earlier Init stay as they were.
			_stageData = null;
			return;
		}

		_stageData = stageData;

		_unlockedStageInfo = Singleton<PlayDataManager>.Instance.GetUnlockedStageInfo(_stageData.id);
		_stageEnterOpenType = stageEnterOpenType;

		// 스테이지 입장에 따른 시간 처리
		if(_stageEnterOpenType == StageEnterOpenType.PauseMenu)
		{
			// Opening from the pause menu sets the time scale to 0; the returned id is what
			// OnClose later releases.
			_timerID = Singleton<TimeManager>.Instance.SetTimeScale(0f);
		}
		else if(_stageEnterOpenType == StageEnterOpenType.Defeat)
		{
			UI_Defeat defeat = Singleton<UIManager>.Instance.GetUI<UI_Defeat>();
			if(null != defeat)
			{
				UIPanel panel = defeat.GetComponent<UIPanel>();
				if(null != panel)
				{
					// Clears any alpha work queued on the defeat panel, then adds new work with
					// 1.0 and 0.0, the reverse of OnClose's Defeat case.
					Singleton<UIAlphaProcessor>.Instance.Remove(panel.gameObject);
					Singleton<UIAlphaProcessor>.Instance.AddUI(panel, 1.0f, 0.0f, 2.0f, null);
				}
			}
		}
		// Soldier count comes straight from the stage data.
		labelEnterSoldierCount.text = stageData.playerSoldier.ToString();

		labelHaveScrollCount.text = "1"; // 입장가능 유무는 버튼으로 체크함.
		labelStageName.text = stageData.name;
		// The label's own text id supplies the format string, and the stage orderId fills it.
		labelChapterName.text = string.Format(Singleton<GameDataManager>.Instance.textDataHandler.GetText(labelChapterName.GetTextId()), stageData.orderId);
		// Formats the free-item unlock text with the configured unlock stage order number.
		labelFreeItemUnlockMsg.text = string.Format(Singleton<GameDataManager>.Instance.textDataHandler.GetText(labelFreeItemUnlockMsg.GetTextId(), Singleton<GameDataManager>.Instance.GameConstant.constantData.Scenario.FreeItemUnlockStageOrderNumber));

		if (_unlockedStageInfo != null)
		{
			// Score with group separators, e.g. 12345 shows as 12,345 under a comma-grouping
			// culture.
			labelBestScore.text = string.Format("{0:n0}", _unlockedStageInfo.highestScore);
			for (int i = 0; i < spriteStarArray.Length; i++)
			{
				// Shows the first bestClearingTypeEver stars: a value of 2 shows stars 0 and 1 and
				// hides the rest.
				spriteStarArray[i].gameObject.SetActive(i < _unlockedStageInfo.bestClearingTypeEver);
			}
		}
		else
		{
			// A stage with no unlock info shows a score of 0 and no stars.
			labelBestScore.text = "0";
			for (int i = 0; i < spriteStarArray.Length; i++)
			{
				spriteStarArray[i].gameObject.SetActive(false);
			}
		}

		// An empty thumbnail name leaves the texture as it was; otherwise the texture is loaded
		// from the scenario thumbnail folder.
		if (_stageData.mapThumbnail.Length != 0)
		{
			textureMapThumbnail.mainTexture = ProjectA.Util.ResourceLoad<Texture>(Singleton<GameFramework>.Instance.GetResourceType(), "5.Textures/3.UI/Scenario/Background/Thumbnail/" + _stageData.mapThumbnail);
		}

		setStageTypeImage((StageType)_stageData.stageType);

		freeItemGroup.itemTooltipArray = itemTooltipTextIdArray;
		freeItemGroup.Init(_stageData, _unlockedStageInfo, false);
		
		// The free-item group is hidden when its contents are not opened yet.
		if(!freeItemGroup.IsContentsOpened())
		{
			freeItemGroup.gameObject.SetActive(false);
		}
		
		// Reuses an existing StageRanking UI or creates one; OnClose and OnDestroy destroy it
		// again.
		UI_StageRanking ui = Singleton<UIManager>.Instance.GetUI<UI_StageRanking>("StageRanking");
		if (null == ui)
		{
			ui = Singleton<UIManager>.Instance.CreateUI<UI_StageRanking>("StageRanking", false);
		}
		ui.Init(stageData.id);

		if (Singleton<PlayDataManager>.Instance.IsTutorialMode)
		{
			// This inherited flag is cleared in tutorial mode.
			removeNoFixedUIWhenABB = false;
		}

		// Added on every Init with a non-null stage; any earlier subscription is removed first.
		Singleton<ScrollManager>.Instance.updateScrollListener -= OnScrollChanged;
		Singleton<ScrollManager>.Instance.updateScrollListener += OnScrollChanged;

		// The label always shows 1 whatever ScrollManager.scroll holds; only its color follows the
		// real count, through SetScrollColor.
		int curScroll = 1;
		labelHaveScrollCount.text = curScroll.ToString();
		SetScrollColor();

        // In the SCN_Battle, Bonus and Stage game modes, an InGameShopHUD is created under
        // topStageWindowUI if none exists.
        if (( Singleton<GameFramework>.Instance.GetGameModeType() == GameModeType.SCN_Battle )
            ||(Singleton<GameFramework>.Instance.GetGameModeType() == GameModeType.Bonus)
            || (Singleton<GameFramework>.Instance.GetGameModeType() == GameModeType.Stage))
        {
            if (Singleton<UIManager>.Instance.GetUI("InGameShopHUD") == null)
            {
                Singleton<UIManager>.Instance.CreateUI("InGameShopHUD", true, true, Singleton<UIManager>.Instance.topStageWindowUI.transform);
            }
        }
	
		InitRewardItem(stageData);
    }


	private void InitRewardItem(StageData stageData)
	{
		// Removes slots from any earlier Init before new ones are laid out from offset 0.
		ClearRewardItemSlotList();
		
		// The first new-hero item's typeVal2Array[0] is looked up as a unit id. The hero slot is
		// added first, so it sits at offset 0. It is shown only while the stage has never been
		// cleared (no info, or bestClearingTypeEver 0).
		if (_stageData.newHeroOpenArray != null && _stageData.newHeroOpenArray.Length != 0)
		{
			ItemData itemData = Singleton<GameDataManager>.Instance.itemDataHandler.GetData(_stageData.newHeroOpenArray[0]);
		
			if (itemData != null)
			{
				DefUnitData unitdata = Singleton<GameDataManager>.Instance.DefUnitDataHandler.GetData(itemData.typeVal2Array[0]);
				
				if (unitdata != null)
				{
					if (_unlockedStageInfo == null || (_unlockedStageInfo != null && _unlockedStageInfo.bestClearingTypeEver == 0))
					{
						AddDefUnitSlot(unitdata.id, 1);
					}
				}
			}
		}

		// Arrays are walked from last to first, so entries appear left to right in reverse order.
		for (int i = stageData.rewardOnOffArray.Length - 1; i > -1; --i)
		{
			AddItemSlot(stageData.rewardOnOffArray[i]);
		}

		// First-clear rewards by default; once bestClearingTypeEver is nonzero, the reward2ndArray
		// entries are shown instead.
		StageData.RewardData[] rewardAraay = stageData.reward1stArray;
		if (_unlockedStageInfo != null && _unlockedStageInfo.bestClearingTypeEver != 0)
		{
			rewardAraay = stageData.reward2ndArray;
		}

		for (int i = rewardAraay.Length - 1; i > -1; --i)
		{
			AddItemSlot(rewardAraay[i]);
		}
	}


	private void AddItemSlot(StageData.RewardData rewardData)
	{
		// An itemId of 0 marks an empty reward entry and takes no slot position.
		if (rewardData.itemId == 0)
		{
			return;
		}
	 
		// Each slot is a clone of the prefab placed under the prefab's own parent.
		UIRewardItemSlot slot = GameObject.Instantiate(prefabRewardItemSlot) as UIRewardItemSlot;
		RewardItemData rewardItemData = new RewardItemData();
		rewardItemData.itemID = rewardData.itemId;
		rewardItemData.count = rewardData.itemCount;
		rewardItemData.type = RewardType.Item;
		rewardItemData.reason = RewardItemType.None;
		rewardItemData.itemData = Singleton<GameDataManager>.Instance.itemDataHandler.GetData(rewardData.itemId);

		slot.gameObject.SetActive(true);
		slot.transform.parent = prefabRewardItemSlot.transform.parent;
		// Position uses the list count before adding, e.g. the third slot (count 2) sits 2 *
		// slotWidth right of the prefab.
		slot.transform.localPosition = prefabRewardItemSlot.transform.localPosition + new Vector3(_rewardItemSlotList.Count * slotWidth, 0f, 0f);
		slot.transform.localScale = Vector3.one;
		slot.SetData(rewardItemData);
		
		_rewardItemSlotList.Add(slot);
	}


	private void AddDefUnitSlot(int charID, int count)
	{
		// Same layout as AddItemSlot, but typed DefUnit and filled with unit data instead of item
		// data.
		UIRewardItemSlot slot = GameObject.Instantiate(prefabRewardItemSlot) as UIRewardItemSlot;
		RewardItemData rewardItemData = new RewardItemData();
		rewardItemData.itemID = charID;
		rewardItemData.count = count;
		rewardItemData.type = RewardType.DefUnit;
		rewardItemData.reason = RewardItemType.None;
		rewardItemData.defUnitData = Singleton<GameDataManager>.Instance.DefUnitDataHandler.GetData(charID);
		
		slot.gameObject.SetActive(true);
		slot.transform.parent = prefabRewardItemSlot.transform.parent;
		slot.transform.localPosition = prefabRewardItemSlot.transform.localPosition + new Vector3(_rewardItemSlotList.Count * slotWidth, 0f, 0f);
		slot.transform.localScale = Vector3.one;
		slot.SetData(rewardItemData);
		_rewardItemSlotList.Add(slot);
	}


	private void ClearRewardItemSlotList()
	{
		for (int i = 0; i < _rewardItemSlotList.Count; ++i)
		{
			GameObject.Destroy(_rewardItemSlotList[i].gameObject);
		}
		
		_rewardItemSlotList.Clear();
	}

    private void setStageTypeImage(StageType stageType)
    {
        // One badge is shown for Bonus, Boss or Hard; any other stage type hides all three.
        _StageType_Bonus.SetActive(stageType == StageType.Bonus);
        _StageType_Boss.SetActive(stageType == StageType.Boss);
        _StageType_Hard.SetActive(stageType == StageType.Hard);
    }
	

	public void ResetItemSlot()
	{
		freeItemGroup.ResetItemSlot();
	}

	
	protected override void OnDestroy()
	{
		// Destroying the popup also removes StageRanking and the scroll listener, each only if its
		// singleton instance exists.
		base.OnDestroy();
		
		if(Singleton<UIManager>.IsExistInstance())
			Singleton<UIManager>.Instance.DestroyUI("StageRanking");

		if(Singleton<ScrollManager>.IsExistInstance())
			Singleton<ScrollManager>.Instance.updateScrollListener -= OnScrollChanged;
	}
	
	public void OnClose()
	{
		// Closes this popup and StageRanking, then restores the screen that opened it according to
		// _stageEnterOpenType.
		Singleton<UIManager>.Instance.DestroyUI("StageEnter");
		Singleton<UIManager>.Instance.DestroyUI("StageRanking");

		// 스테이지 입장에 따른 처리
		switch(_stageEnterOpenType)
		{
		// 입장 전 상태로 복구
		case StageEnterOpenType.PauseMenu:
			// Brings the pause menu back, while time stays held until the release at the end.
			Singleton<UIManager>.Instance.ShowPauseMenu();
			break;

		// 입장 전 상태로 복구
		case StageEnterOpenType.Defeat:
			UI_Defeat defeat = Singleton<UIManager>.Instance.GetUI<UI_Defeat>();
			if (null != defeat)
			{
				UIPanel panel = defeat.GetComponent<UIPanel>();
				if (null != panel)
				{
					Singleton<UIAlphaProcessor>.Instance.Remove(panel.gameObject);
					// Adds alpha work with 0.0 and 1.0, the reverse of the work Init added for the
					// defeat panel.
					Singleton<UIAlphaProcessor>.Instance.AddUI(panel, 0.0f, 1.0f, 2.0f, null);
				}
			}
			break;

		// 승리 화면을 보여주는 처리
		case StageEnterOpenType.PlayAgain:
			UI_Victory victory = Singleton<UIManager>.Instance.GetUI<UI_Victory>();
			if(null != victory)
			{
				// Re-enables the top stage UI and the victory screen, then queues alpha work on
				// victory.panel with 0, 1 and 5.
				Singleton<UIManager>.Instance.topStageUI.gameObject.SetActive(true);
				victory.gameObject.SetActive(true);
				Singleton<UIAlphaProcessor>.Instance.Remove(victory.panel.gameObject);
				Singleton<UIAlphaProcessor>.Instance.AddUI(victory.panel, 0f, 1f, 5f, null);
			}
			break;

		// 갱신된 마지막 스테이지 데이터 전송 요청
		case StageEnterOpenType.PlayNext:
			// Requests scenario user data, sets the lobby to open in scenario mode and loads the
			// lobby scene.
			Singleton<NetManager>.Instance.SendPacket(ePacketOpcode.CG_USER_GAME_DATA_SCENARIO_MODE_REQ, ePacketOpcode.GC_USER_GAME_DATA_SCENARIO_MODE_RES, new cCG_USER_GAME_DATA_SCENARIO_MODE_REQ());
			GameModeLobby._InitLobbyMode = GameModeLobby.LobbyMode.ScenarioLobby;
			Singleton<SceneManager>.Instance.LoadSceneByName(Singleton<SceneManager>.Instance.settingVariable.lobbySceneName);
			break;

		default:
			break;
		}

		// Releases the hold taken in Init for the pause-menu case; the other cases leave _timerID
		// at 0.
		if(0 != _timerID)
		{
			Singleton<TimeManager>.Instance.ReleaseTimeScale(_timerID);
		}
	}

	public void OnEnterStage()
	{
		// The request object is kept in NetDataManager.Scenario, and that same instance is what
		// gets sent below.
		Singleton<NetDataManager>.Instance.Scenario.scenarioBeginStageReq = new cCG_SCENARIO_BEGIN_STAGE_REQ();
		Singleton<NetDataManager>.Instance.Scenario.scenarioBeginStageReq.stageGuid = _stageData.id;
        
        // Reset to false first; only the pause-menu, defeat and play-again entries set it to true
        // below.
        Singleton<NetDataManager>.Instance.restartStage = false;

		// These lists are not filled here, so registerKioskList and playStartItemList become empty
		// arrays.
		List<int> itemIDList = new List<int>();
		List<int> regiItemList = new List<int>();
		List<int> isItemList = new List<int>(); // 아이템 판매 사용 안함 처리
		List<int> itemCount = new List<int>(); //개수 빼가기

		// With no scroll left, nothing is sent; the purchase popup for the first Heart store item
		// opens instead, if one exists.
		if (Singleton<ScrollManager>.Instance.scroll < 1)
		{
			StoreData storeHeart = Singleton<GameDataManager>.Instance.storeDataHandler.FindFirstStoreDataByType(StoreItemType.Heart);
			if(null != storeHeart)
            {
                UI_CommonItemPurchase _CommonItemPurchase = Singleton<UIManager>.Instance.CreateCommonItemPurchase();
                _CommonItemPurchase.Initialize(storeHeart);
			}
			return;
		}

        bool ignoreBuyCheck = false;

        if (Singleton<TutorialManager>.Instance.TutorialInventoryEnable && Singleton<GameDataManager>.Instance.ClientConstant.constantData.Tutorial.IgnorScenarioItemPurchasePrice)
        {
            ignoreBuyCheck = true;
        }

		// Star count and friend ranking are updated before the begin request goes out.
		Singleton<PlayDataManager>.Instance.UpdateThemeStarCount(_stageData.id);
		Singleton<PlayDataManager>.Instance.CurrentStageRanking = Singleton<PlayDataManager>.Instance.GetFriendStageRanking(_stageData.id);

        Singleton<NetDataManager>.Instance.Scenario.registerKioskList = regiItemList.ToArray();
        Singleton<NetDataManager>.Instance.Scenario.playStartItemList = itemIDList.ToArray();

        //재시작의 경우는 구분이 필요하다. 
        switch (_stageEnterOpenType)
        {
            case StageEnterOpenType.PauseMenu:
            case StageEnterOpenType.Defeat:
            case StageEnterOpenType.PlayAgain:
                Singleton<NetDataManager>.Instance.restartStage = true; // restart 여부 체크
                break;
        }

        // Tutorial에서 나갈 때 Ancient7으로 나가지 않도록 수정
        Singleton<PlayDataManager>.Instance.StartScenarioByLobby = (StageEnterOpenType.Lobby == _stageEnterOpenType) ? true : false;

		Singleton<NetManager>.Instance.SendPacket(ePacketOpcode.CG_SCENARIO_BEGIN_STAGE_REQ, 
		                                          ePacketOpcode.GC_SCENARIO_BEGIN_STAGE_RES, 
		                                          Singleton<NetDataManager>.Instance.Scenario.scenarioBeginStageReq,
		                                          true);
		// Disabled to block repeated sends; ReleaseButton enables it again after 5 seconds of
		// unscaled time, even without a response.
		buttonEnter.isEnabled = false;
        StartCoroutine(ReleaseButton(5.0f));
    }
    // 타임아웃 처리
    public IEnumerator ReleaseButton(float time)
    {
        float sumTime = 0f;
        // Adds unscaled frame time, so the timeout still runs while the time scale is 0 after a
        // pause-menu open.
        while (sumTime < time)
        {
            yield return null;
            sumTime += TimeManager.GetUnscaledDeltaTime();
        }
        buttonEnter.isEnabled = true;
    }

    public void OnScrollYes(UI_MessageBox msgBox)
    {
        StoreData storeData = Singleton<GameDataManager>.Instance.storeDataHandler.FindFirstStoreDataByType(StoreItemType.Heart);

        if (storeData == null)
        {
            return;
        }

        // Not enough ruby opens message 14 with goRubyShop named as its callback; otherwise a
        // purchase request for the Heart store item is sent.
        if (storeData.price > Singleton<PlayDataManager>.Instance.UserData.ruby)
        {
            Singleton<UIManager>.Instance.MessageBox(Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(14), 
				gameObject, "goRubyShop", null, false);
        }
        else
        {
            cCG_PURCHASE_STORE_ITEM_REQ packet = new cCG_PURCHASE_STORE_ITEM_REQ();
            packet.storeGuid = storeData.id;

            Singleton<NetManager>.Instance.SendPacket(ePacketOpcode.CG_PURCHASE_STORE_ITEM_REQ, ePacketOpcode.GC_PURCHASE_STORE_ITEM_RES, packet);
        }
    }
    /// <summary>
    /// Reached only through the message box callback name.
    /// </summary>
    private void goRubyShop()
    {
        Singleton<UIManager>.Instance.CreateShop(EShopType.Ruby);
    }

    public void OnScrollCancel(UI_MessageBox msgBox)
    {
        if (null != msgBox)
        {
		    msgBox.Hide();
        }
    }
	
	public void SetItemLockActive(int lockIdx)
	{
		// Indices outside objectLockEffects are ignored.
		if(objectLockEffects.Length <= lockIdx || 0 > lockIdx)
		{
			return;
		}

		LockEffect effect = objectLockEffects[lockIdx];
		// Puts the slot in its locked look: root and lock image on, effect off, objectHide1 off
		// and price children hidden.
		effect.objectRoot.SetActive(true);
		effect.objectImage.SetActive(true);
		effect.objectFxEffect.SetActive(false);
		if(null != effect.objectHide1)
		{
			effect.objectHide1.SetActive(false);
		}

		if(null != effect.objectPriceHide)
		{
			NGUITools.SetActiveChildren(effect.objectPriceHide, false);
		}
	}

	public void OnBuyItem(UITexture textureItem)
	{
		// Looks for the free-item slot whose texture matches the clicked one; its index i also
		// selects ItemTutorialStageOrderNumber[i].
		for (int i = 0; i < freeItemGroup.itemSlotCount; ++i)
		{
			UIStageEnterItemSlot itemSlot = freeItemGroup.GetItemSlot(i);

			if (null == itemSlot || textureItem != itemSlot.textureItem)
			{
				continue;
			}

			// With no unlocked stage yet, text 319 is formatted with slot i's tutorial stage order
			// number, passed to ShowTooltip, and the search stops.
			if (Singleton<PlayDataManager>.Instance.LatestUnlockedStage == null
				|| Singleton<PlayDataManager>.Instance.LatestUnlockedStage.stageGuid == 0)
			{
				ShowTooltip(string.Format(Singleton<GameDataManager>.Instance.textDataHandler.GetText(319), Singleton<GameDataManager>.Instance.GameConstant.constantData.Scenario.ItemTutorialStageOrderNumber[i]));
				break;
			}

			StageData latestUnlockedStage = Singleton<GameDataManager>.Instance.StageTable.GetData(Singleton<PlayDataManager>.Instance.LatestUnlockedStage.stageGuid);
			
			// OpenShopUI runs when the latest unlocked stage's orderId is at least slot i's
			// tutorial order number.
			if (latestUnlockedStage.orderId >= Singleton<GameDataManager>.Instance.GameConstant.constantData.Scenario.ItemTutorialStageOrderNumber[i])
			{
				OpenShopUI();
			}
		}

	}
	
	private void ShowTooltip(string text)
	{
		UI_Tooltip tooltip = Singleton<UIManager>.Instance.CreateUI<UI_Tooltip>("Tooltip", false);
	}
	
	private void OpenShopUI()
	{
	}
	

	public void PlayUnLockAnimation(bool extendSlot = false)
	{
		StartCoroutine(PlayUnLockAnimation_Cor(extendSlot));
	}
	
	private IEnumerator PlayUnLockAnimation_Cor(bool extendSlot)
	{
		// The default range is indices 0 to Length-2, and extendSlot plays only index Length-1;
		// with 4 effects the default plays 0 to 2 and extendSlot plays 3.
		int startIdx = 0;
		int lastIdx = objectLockEffects.Length - 1;
		if(extendSlot)
		{
			startIdx = objectLockEffects.Length - 1;
			lastIdx = objectLockEffects.Length;
		}

		for(int i = startIdx; i < lastIdx; ++i)
		{
			LockEffect effect = objectLockEffects[i];
			// Swaps the lock image for the effect and reveals the hidden objects and price
			// children.
			effect.objectImage.SetActive(false);
			effect.objectFxEffect.SetActive(true);

			if(null != effect.objectHide1)
			{
				effect.objectHide1.SetActive(true);
			}
			if(null != effect.objectPriceHide)
			{
				NGUITools.SetActiveChildren(effect.objectPriceHide, true);
			}

			// WaitForSeconds uses scaled time, so the delay between effects stretches or stops
			// with Time.timeScale.
			yield return new WaitForSeconds(unLockDelay);
		}

		yield return new WaitForSeconds(0.5f);
		if(null != unlockedCompleteListenter)
		{
			unlockedCompleteListenter();
		}

		// Roots in the same range are hidden only after the listener has run.
		for(int i = startIdx; i < lastIdx; ++i)
		{
			objectLockEffects[i].objectRoot.SetActive(false);
		}
	}

	public void BuyExtendSlotYes(UI_MessageBox msgBox)
	{
		// Same ruby check as OnScrollYes, but for the SupportItemSlot store item; the box is
		// hidden afterwards unless no store item exists and the method returns early.
		StoreData storeData = Singleton<GameDataManager>.Instance.storeDataHandler.FindFirstStoreDataByType(StoreItemType.SupportItemSlot);

		if (storeData == null)
		{
			return;
		}
		
		if (storeData.price > Singleton<PlayDataManager>.Instance.UserData.ruby)
		{
            Singleton<UIManager>.Instance.MessageBox(Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(14),
				gameObject, "goRubyShop", null, false);
		}
		else
		{
			cCG_PURCHASE_STORE_ITEM_REQ packet = new cCG_PURCHASE_STORE_ITEM_REQ();
			packet.storeGuid = storeData.id;
			
			Singleton<NetManager>.Instance.SendPacket(ePacketOpcode.CG_PURCHASE_STORE_ITEM_REQ, ePacketOpcode.GC_PURCHASE_STORE_ITEM_RES, packet);
		}

		msgBox.Hide();
	}
	
	public void BuyExtendSlotNo(UI_MessageBox msgBox)
	{
		msgBox.Hide();
	}


	/// <summary>
	/// In tutorial mode the back button does nothing and returns false; otherwise it runs OnClose
	/// and returns true.
	/// </summary>
	public override bool AndroidBackButton()
	{
		if (Singleton<PlayDataManager>.Instance.IsTutorialMode)
		{
            return false;
		}

        OnClose();
        return true;
    }

	/// <summary>
	/// Heart 아이템 정보 수정시, 호출
	/// </summary>
	private void OnScrollChanged()
	{
		// Hooked to ScrollManager.updateScrollListener in Init, so the label color tracks scroll
		// changes.
		SetScrollColor();
	}


	/// <summary>
	/// 체력에 따른, 색상 셋팅
	/// </summary>
	private void SetScrollColor()
	{
		// A scroll below 1 shows the count in colorScrollZero, otherwise in colorScrollHave.
		if(1 > Singleton<ScrollManager>.Instance.scroll)
		{
			labelHaveScrollCount.color = colorScrollZero;
		}
		else
		{
			labelHaveScrollCount.color = colorScrollHave;
		}
	}


    [System.Serializable]
    public class ClearReward
    {
        public GameObject rewardGroup;
        public UITexture textureHeroPortrait;
        public UILabel labelHeroName;
        public UILabel labelHeroRace;
        public UITexture textureHeroRace;
        public GameObject heroGainedObj;
    }
}
