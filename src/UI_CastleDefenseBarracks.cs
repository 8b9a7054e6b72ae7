/*
 * Runs the castle defense barracks screen, whose hero, archer and gate tabs are separate UIs
 * created on demand. A snapshot of the equipped units is taken on creation. When a tab opens or
 * the screen closes, the live equipped data is compared with that snapshot; on a difference, the
 * whole slot list is sent to the server, and on tab changes the snapshot is retaken. Tabs report
 * card selection here, which opens or closes the simple unit info view and slides every open part.
 * It also shows the item count and the open tab's combat power, and it handles the back button.
 */
using UnityEngine;

public class UI_CastleDefenseBarracks : UIBase
{
	public TweensPlayer tweensPlayer_UnitInfo;
	public Vector3 barracksContentPos;
	public UILabelNumeric labelInvenItemCount;
	public UIButtonTab buttonTab;
	public GameObject objNew_Hero;
	public GameObject objNew_Archer;
	public GameObject objNew_Gate;
	public UICastleDefensePlayerInfo playerInfo;
	public UICastleDefensePlayerInfo simplePlayerInfo;
	public UIToggle toggleStatus;
	public UIToggle toggleStatus2;
	public UILabel labelSelectTitle;
	public UILabel labelCombatPower;
	private UI_UnitPageView _pageVIew;
	private UI_CastleDefenseHeroes _heroes;
	private UI_CastleDefenseArchers _archers;
	private UI_CastleDefenseGates _gates;
	/// <summary>
	/// Equipped heroes as of the last sync; CheckUnitSlotChanged compares them by unit number only.
	/// </summary>
	private cCastleDefenseUnit[] _compareEquippedHeroArray;
	/// <summary>
	/// Equipped archers as of the last sync, compared by unit number and slot. Null when the live
	/// archer array was null when the snapshot was taken.
	/// </summary>
	private cCastleDefenseUnit[] _compareEquippedArcherArray;
	/// <summary>
	/// Equipped gate as of the last sync, or null when none was equipped.
	/// </summary>
	private cCastleDefenseUnit _compareEquippedGate;

	private void Awake()
	{
		// The snapshot must exist before OnHeroes runs, because its CheckUnitSlotChanged reads the
		// hero snapshot's length.
		CreateCompareData();
		OnHeroes();
		CastleDefenseInfo castleDefense = Singleton<NetDataManager>.Instance.CastleDefense;
		castleDefense.OnChangeInvenItemCountListener += OnNotify_ChangeItemCount;
		castleDefense.OnChangeCombatPower += OnNotify_ChangeCombatPower;
		Singleton<PlayDataManager>.Instance.OnTutorialModeChanged += OnTutorialModeChanged;
		// Fills the label with the current count now instead of waiting for the first change
		// event.
		OnNotify_ChangeItemCount(castleDefense.itemTotalCount);
	}

	private void Start()
	{
		base.transform.localPosition = barracksContentPos;
	}

	/// <summary>
	/// Copies each live equipped unit into a fresh object, so the snapshot is a separate instance
	/// from the live data. A null archer array or a null gate gives a null snapshot.
	/// </summary>
	private void CreateCompareData()
	{
		_compareEquippedHeroArray = new cCastleDefenseUnit[Singleton<NetDataManager>.Instance.CastleDefense.equippedHeroArray.Length];
		for (int i = 0; i < _compareEquippedHeroArray.Length; i++)
		{
			_compareEquippedHeroArray[i] = new cCastleDefenseUnit();
			_compareEquippedHeroArray[i].CopyFrom(Singleton<NetDataManager>.Instance.CastleDefense.equippedHeroArray[i]);
		}
		if (Singleton<NetDataManager>.Instance.CastleDefense.equippedArcherArray != null)
		{
			_compareEquippedArcherArray = new cCastleDefenseUnit[Singleton<NetDataManager>.Instance.CastleDefense.equippedArcherArray.Length];
			for (int j = 0; j < _compareEquippedArcherArray.Length; j++)
			{
				_compareEquippedArcherArray[j] = new cCastleDefenseUnit();
				_compareEquippedArcherArray[j].CopyFrom(Singleton<NetDataManager>.Instance.CastleDefense.equippedArcherArray[j]);
			}
		}
		else
		{
			_compareEquippedArcherArray = null;
		}
		if (Singleton<NetDataManager>.Instance.CastleDefense.equippedGate != null)
		{
			_compareEquippedGate = new cCastleDefenseUnit();
			_compareEquippedGate.CopyFrom(Singleton<NetDataManager>.Instance.CastleDefense.equippedGate);
		}
		else
		{
			_compareEquippedGate = null;
		}
	}

	public void OnHeroes()
	{
		// Acts only when the hero tab is not already open, so clicking the active tab does not
		// rebuild it.
		if (!(null != _heroes))
		{
			// Destroys whichever tab and page view are open, so at most one tab is alive at a
			// time.
			CloseTabs();
			_pageVIew = Singleton<UIManager>.Instance.CreateUI<UI_UnitPageView>("UnitPageView", true);
			_heroes = Singleton<UIManager>.Instance.CreateUI<UI_CastleDefenseHeroes>("CastleDefenseHeroes", true);
			_heroes.transform.localPosition = barracksContentPos;
			// The tab's Start reads barracks and unitPageView. They are set right after creation,
			// in the same call, so they are in place before Unity runs Start.
			_heroes.barracks = this;
			_heroes.unitPageView = _pageVIew;
			toggleStatus.value = false;
			toggleStatus2.value = false;
			// Opening the tab clears its new badge and tells the manager the category is no longer
			// new.
			if (objNew_Hero.activeSelf)
			{
				objNew_Hero.SetActive(value: false);
				Singleton<CastleDefenseManager>.Instance.SetUnitCategory(eCastleDefenseUnitType.eCastleDefenseUnitType_Hero, isNew: false, false);
			}
			// Commits any slot edits made in the previous tab. When something was sent, the
			// snapshot is retaken so the same edit is not sent again.
			if (CheckUnitSlotChanged())
			{
				CreateCompareData();
			}
			labelSelectTitle.text = Singleton<GameDataManager>.Instance.textDataHandler.GetText(5196);
			OnNotify_ChangeCombatPower();
		}
	}

	/// <summary>
	/// Same steps as OnHeroes, using the archer tab, badge and category.
	/// </summary>
	public void OnArchers()
	{
		if (!(null != _archers))
		{
			CloseTabs();
			_pageVIew = Singleton<UIManager>.Instance.CreateUI<UI_UnitPageView>("UnitPageView", true);
			_archers = Singleton<UIManager>.Instance.CreateUI<UI_CastleDefenseArchers>("CastleDefenseArchers", true);
			_archers.transform.localPosition = barracksContentPos;
			_archers.barracks = this;
			_archers.unitPageView = _pageVIew;
			toggleStatus.value = false;
			toggleStatus2.value = false;
			if (objNew_Archer.activeSelf)
			{
				objNew_Archer.SetActive(value: false);
				Singleton<CastleDefenseManager>.Instance.SetUnitCategory(eCastleDefenseUnitType.eCastleDefenseUnitType_Archer, isNew: false, false);
			}
			if (CheckUnitSlotChanged())
			{
				CreateCompareData();
			}
			labelSelectTitle.text = Singleton<GameDataManager>.Instance.textDataHandler.GetText(5197);
			OnNotify_ChangeCombatPower();
		}
	}

	/// <summary>
	/// Same steps as OnHeroes, using the gate tab, badge and category.
	/// </summary>
	public void OnGates()
	{
		if (!(null != _gates))
		{
			CloseTabs();
			_pageVIew = Singleton<UIManager>.Instance.CreateUI<UI_UnitPageView>("UnitPageView", true);
			_gates = Singleton<UIManager>.Instance.CreateUI<UI_CastleDefenseGates>("CastleDefenseGates", true);
			_gates.transform.localPosition = barracksContentPos;
			_gates.barracks = this;
			_gates.unitPageView = _pageVIew;
			toggleStatus.value = false;
			toggleStatus2.value = false;
			if (objNew_Gate.activeSelf)
			{
				objNew_Gate.SetActive(value: false);
				Singleton<CastleDefenseManager>.Instance.SetUnitCategory(eCastleDefenseUnitType.eCastleDefenseUnitType_Gate, isNew: false, false);
			}
			if (CheckUnitSlotChanged())
			{
				CreateCompareData();
			}
			labelSelectTitle.text = Singleton<GameDataManager>.Instance.textDataHandler.GetText(5198);
			OnNotify_ChangeCombatPower();
		}
	}

	/// <summary>
	/// Lets each open tab flag its category and pushes any unsent slot changes. It then destroys
	/// this screen and re-enables the lobby's castle defense UI when the current game mode is the
	/// lobby.
	/// </summary>
	public void OnClose()
	{
		if (null != _heroes)
		{
			_heroes.UpdateUnitNew();
		}
		if (null != _archers)
		{
			_archers.UpdateUnitNew();
		}
		if (null != _gates)
		{
			_gates.UpdateUnitNew();
		}
		// The result is ignored and the snapshot is not retaken, since the screen is destroyed
		// next.
		CheckUnitSlotChanged();
		Singleton<UIManager>.Instance.DestroyUI("CastleDefenseBarracks");
		GameModeLobby gameModeLobby = Singleton<GameFramework>.Instance.GetGameMode() as GameModeLobby;
		if ((bool)gameModeLobby)
		{
			gameModeLobby.SetEnableUI(GameModeLobby.LobbyMode.CastleDefenseLobby, true);
		}
	}

	/// <summary>
	/// Skipped entirely when the UI manager instance does not exist. Each destroyed part's field is
	/// nulled so the tab methods treat that tab as closed.
	/// </summary>
	private void CloseTabs()
	{
		if (Singleton<UIManager>.IsExistInstance())
		{
			if (null != _heroes)
			{
				Singleton<UIManager>.Instance.DestroyUI("CastleDefenseHeroes");
				_heroes = null;
			}
			if (null != _archers)
			{
				Singleton<UIManager>.Instance.DestroyUI("CastleDefenseArchers");
				_archers = null;
			}
			if (null != _gates)
			{
				Singleton<UIManager>.Instance.DestroyUI("CastleDefenseGates");
				_gates = null;
			}
			if (null != _pageVIew)
			{
				Singleton<UIManager>.Instance.DestroyUI("UnitPageView");
				_pageVIew = null;
			}
		}
	}

	/// <summary>
	/// Checks heroes, then archers, then the gate, and stops at the first difference, sending the
	/// full slot list and returning true. When everything matches it sends nothing and returns
	/// false. A length change in either array counts as a difference.
	/// </summary>
	private bool CheckUnitSlotChanged()
	{
		if (_compareEquippedHeroArray.Length != Singleton<NetDataManager>.Instance.CastleDefense.equippedHeroArray.Length)
		{
			SendUnitSlots();
			return true;
		}
		for (int i = 0; i < _compareEquippedHeroArray.Length; i++)
		{
			if (_compareEquippedHeroArray[i].unitNo != Singleton<NetDataManager>.Instance.CastleDefense.equippedHeroArray[i].unitNo)
			{
				SendUnitSlots();
				return true;
			}
		}
		if (_compareEquippedArcherArray != null)
		{
			if (_compareEquippedArcherArray.Length != Singleton<NetDataManager>.Instance.CastleDefense.equippedArcherArray.Length)
			{
				SendUnitSlots();
				return true;
			}
			for (int j = 0; j < _compareEquippedArcherArray.Length; j++)
			{
				if (_compareEquippedArcherArray[j].unitNo != Singleton<NetDataManager>.Instance.CastleDefense.equippedArcherArray[j].unitNo || _compareEquippedArcherArray[j].slot != Singleton<NetDataManager>.Instance.CastleDefense.equippedArcherArray[j].slot)
				{
					SendUnitSlots();
					return true;
				}
			}
		}
		else if (Singleton<NetDataManager>.Instance.CastleDefense.equippedArcherArray != null && Singleton<NetDataManager>.Instance.CastleDefense.equippedArcherArray.Length > 0)
		{
			// An archer array that appears after a null snapshot counts as a change only if it has
			// entries.
			SendUnitSlots();
			return true;
		}
		// Equipping a gate from none, or removing one, also counts as a change.
		cCastleDefenseUnit equippedGate = Singleton<NetDataManager>.Instance.CastleDefense.equippedGate;
		if ((_compareEquippedGate == null) != (equippedGate == null) || (_compareEquippedGate != null && _compareEquippedGate.unitNo != equippedGate.unitNo))
		{
			SendUnitSlots();
			return true;
		}
		return false;
	}

	/// <summary>
	/// Builds one request holding every equipped unit, with heroes first, archers next and the gate
	/// last. With 3 heroes, 5 archers and a gate, the list has 9 entries: archers at 3 to 7 and the
	/// gate at 8.
	/// </summary>
	private void SendUnitSlots()
	{
		cCG_CASTLE_DEFENSE_UPDATE_UNIT_REQ cCG_CASTLE_DEFENSE_UPDATE_UNIT_REQ = new cCG_CASTLE_DEFENSE_UPDATE_UNIT_REQ();
		int heroCount = Singleton<NetDataManager>.Instance.CastleDefense.equippedHeroArray.Length;
		int archerCount = ((Singleton<NetDataManager>.Instance.CastleDefense.equippedArcherArray != null) ? Singleton<NetDataManager>.Instance.CastleDefense.equippedArcherArray.Length : 0);
		int gateCount = ((Singleton<NetDataManager>.Instance.CastleDefense.equippedGate != null) ? 1 : 0);
		cCG_CASTLE_DEFENSE_UPDATE_UNIT_REQ.unitSlotList = new cCastleDefenseUnitSlot[heroCount + archerCount + gateCount];
		for (int i = 0; i < heroCount; i++)
		{
			cCG_CASTLE_DEFENSE_UPDATE_UNIT_REQ.unitSlotList[i] = new cCastleDefenseUnitSlot();
			cCG_CASTLE_DEFENSE_UPDATE_UNIT_REQ.unitSlotList[i].slot = Singleton<NetDataManager>.Instance.CastleDefense.equippedHeroArray[i].slot;
			cCG_CASTLE_DEFENSE_UPDATE_UNIT_REQ.unitSlotList[i].unitNo = Singleton<NetDataManager>.Instance.CastleDefense.equippedHeroArray[i].unitNo;
		}
		for (int j = 0; j < archerCount; j++)
		{
			cCG_CASTLE_DEFENSE_UPDATE_UNIT_REQ.unitSlotList[j + heroCount] = new cCastleDefenseUnitSlot();
			cCG_CASTLE_DEFENSE_UPDATE_UNIT_REQ.unitSlotList[j + heroCount].slot = Singleton<NetDataManager>.Instance.CastleDefense.equippedArcherArray[j].slot;
			cCG_CASTLE_DEFENSE_UPDATE_UNIT_REQ.unitSlotList[j + heroCount].unitNo = Singleton<NetDataManager>.Instance.CastleDefense.equippedArcherArray[j].unitNo;
		}
		if (gateCount == 1)
		{
			cCG_CASTLE_DEFENSE_UPDATE_UNIT_REQ.unitSlotList[heroCount + archerCount] = new cCastleDefenseUnitSlot();
			cCG_CASTLE_DEFENSE_UPDATE_UNIT_REQ.unitSlotList[heroCount + archerCount].slot = Singleton<NetDataManager>.Instance.CastleDefense.equippedGate.slot;
			cCG_CASTLE_DEFENSE_UPDATE_UNIT_REQ.unitSlotList[heroCount + archerCount].unitNo = Singleton<NetDataManager>.Instance.CastleDefense.equippedGate.unitNo;
		}
		Singleton<NetManager>.Instance.SendPacket(ePacketOpcode.CG_CASTLE_DEFENSE_UPDATE_UNIT_REQ, ePacketOpcode.GC_CASTLE_DEFENSE_UPDATE_UNIT_RES, cCG_CASTLE_DEFENSE_UPDATE_UNIT_REQ);
	}

	/// <summary>
	/// Accepts every condition regardless of its data.
	/// </summary>
	private bool CheckCondition(IBuffConditionValueData conditionData)
	{
		return true;
	}

	/// <summary>
	/// Shows the combat power of whichever tab is open, grouped and with no decimals (12345 becomes
	/// 12,345 under a comma-grouping culture). With no tab open, the label keeps its text.
	/// </summary>
	private void OnNotify_ChangeCombatPower()
	{
		if (null != _heroes)
		{
			labelCombatPower.text = Singleton<NetDataManager>.Instance.CastleDefense.combatPowerHero.ToString("n0");
		}
		else if (null != _archers)
		{
			labelCombatPower.text = Singleton<NetDataManager>.Instance.CastleDefense.combatPowerArcher.ToString("n0");
		}
		else if (null != _gates)
		{
			labelCombatPower.text = Singleton<NetDataManager>.Instance.CastleDefense.combatPowerGate.ToString("n0");
		}
	}

	/// <summary>
	/// Skips the update when the label is not assigned.
	/// </summary>
	private void OnNotify_ChangeItemCount(int value)
	{
		if (!(null == labelInvenItemCount))
		{
			labelInvenItemCount.value = value;
		}
	}

	/// <summary>
	/// Copies the clicked toggle's value onto both status toggles so they agree, then passes it to
	/// every open tab and the page view.
	/// </summary>
	public void OnNotify_ToggleStatus(UIToggle toggle)
	{
		bool value = toggle.value;
		toggleStatus.value = value;
		toggleStatus2.value = value;
		if (null != _heroes)
		{
			_heroes.OnNotify_ToggleStatus(value);
		}
		if (null != _archers)
		{
			_archers.OnNotify_ToggleStatus(value);
		}
		if (null != _gates)
		{
			_gates.OnNotify_ToggleStatus(value);
		}
		if (null != _pageVIew)
		{
			_pageVIew.OnNotify_ToggleStatus(value);
		}
	}

	/// <summary>
	/// Also destroys the open tab and page view through CloseTabs. It drops the tutorial and item
	/// count listeners, each only if its manager still exists.
	/// </summary>
	protected override void OnDestroy()
	{
		base.OnDestroy();
		CloseTabs();
		if (Singleton<PlayDataManager>.IsExistInstance())
		{
			Singleton<PlayDataManager>.Instance.OnTutorialModeChanged -= OnTutorialModeChanged;
		}
		if (Singleton<NetDataManager>.IsExistInstance())
		{
			Singleton<NetDataManager>.Instance.CastleDefense.OnChangeInvenItemCountListener -= OnNotify_ChangeItemCount;
		}
	}

	/// <summary>
	/// An empty card opens nothing. On the first open, it hides the global menu, slides the parts
	/// forward and creates the view with a close callback; a view already open is reused without
	/// replaying the tween. The view is filled from the card's unit data, or from its level script
	/// when the card holds no unit.
	/// </summary>
	public void OpenUnitSimpleView(UI_UnitCard selectCard)
	{
		if (selectCard.IsEmptyCard)
		{
			return;
		}
		UI_UnitInfoSimpleView uI = Singleton<UIManager>.Instance.GetUI<UI_UnitInfoSimpleView>("UnitInfoSimpleView");
		if (null == uI)
		{
			UIBase uI2 = Singleton<UIManager>.Instance.GetUI("GlobalMenu");
			if (null != uI2)
			{
				uI2.gameObject.SetActive(value: false);
			}
			PlayTweenUnitSimpleView(reverse: false);
			uI = Singleton<UIManager>.Instance.CreateUI<UI_UnitInfoSimpleView>("UnitInfoSimpleView", false, true, null, true);
			uI.OnCloseEventListener = OnNotify_CloseUnitSimpleView;
		}
		if (selectCard.unitInfo != null)
		{
			uI.Init(selectCard.unitInfo);
		}
		else
		{
			uI.Init(selectCard.defUnitLevelScript);
		}
	}

	/// <summary>
	/// Undoes OpenUnitSimpleView: shows the global menu again and plays the tweens backward.
	/// </summary>
	public void OnNotify_CloseUnitSimpleView()
	{
		UIBase uI = Singleton<UIManager>.Instance.GetUI("GlobalMenu");
		if (null != uI)
		{
			uI.gameObject.SetActive(value: true);
		}
		PlayTweenUnitSimpleView(reverse: true);
	}

	/// <summary>
	/// A selected card opens the simple view through the barracks registered under its UI name.
	/// Deselecting a card closes the view if it is open.
	/// </summary>
	public void OnNotify_SelectCard(UI_UnitCard unitCard)
	{
		if (unitCard.selected)
		{
			UI_CastleDefenseBarracks uI = Singleton<UIManager>.Instance.GetUI<UI_CastleDefenseBarracks>("CastleDefenseBarracks");
			if (null != uI)
			{
				uI.OpenUnitSimpleView(unitCard);
			}
			return;
		}
		UI_UnitInfoSimpleView uI2 = Singleton<UIManager>.Instance.GetUI<UI_UnitInfoSimpleView>("UnitInfoSimpleView");
		if (null != uI2)
		{
			uI2.OnNotify_Close();
		}
	}

	/// <summary>
	/// Plays the same direction on this screen's tween and on each open part's tween, skipping
	/// parts without a tween player.
	/// </summary>
	public void PlayTweenUnitSimpleView(bool reverse)
	{
		UITweener.ActionType actionType = (reverse ? UITweener.ActionType.Backward : UITweener.ActionType.Forward);
		tweensPlayer_UnitInfo.PlayTween_ChildrenByAction(actionType, false);
		if (null != _heroes && null != _heroes.tweensPlayer_UnitInfo)
		{
			_heroes.tweensPlayer_UnitInfo.PlayTween_ChildrenByAction(actionType, false);
		}
		if (null != _archers && null != _archers.tweensPlayer_UnitInfo)
		{
			_archers.tweensPlayer_UnitInfo.PlayTween_ChildrenByAction(actionType, false);
		}
		if (null != _gates && null != _gates.tweensPlayer_UnitInfo)
		{
			_gates.tweensPlayer_UnitInfo.PlayTween_ChildrenByAction(actionType, false);
		}
		if (null != _pageVIew && null != _pageVIew.tweensPlayer_UnitInfo)
		{
			_pageVIew.tweensPlayer_UnitInfo.PlayTween_ChildrenByAction(actionType, false);
		}
	}

	/// <summary>
	/// The button index becomes both defaultTab and the shown tab before the tab opens: 0 is
	/// heroes, 1 is archers and 2 is gates.
	/// </summary>
	public void ClickHeroButton()
	{
		buttonTab.defaultTab = 0;
		buttonTab.SetTab(0);
		OnHeroes();
	}

	public void ClickArcherButton()
	{
		buttonTab.defaultTab = 1;
		buttonTab.SetTab(1);
		OnArchers();
	}

	public void ClickGateButton()
	{
		buttonTab.defaultTab = 2;
		buttonTab.SetTab(2);
		OnGates();
	}

	/// <summary>
	/// Sets removeNoFixedUIWhenABB to the opposite of tutorial mode.
	/// </summary>
	private void OnTutorialModeChanged()
	{
		removeNoFixedUIWhenABB = !Singleton<PlayDataManager>.Instance.IsTutorialMode;
	}

	/// <summary>
	/// Always reports the back button as handled. In tutorial mode it terminates the application.
	/// Otherwise an open unit filter on the hero tab is closed first, and only a further press
	/// closes the barracks.
	/// </summary>
	public override bool AndroidBackButton()
	{
		if (Singleton<PlayDataManager>.Instance.IsTutorialMode)
		{
			Singleton<UIManager>.Instance.TerminateApplication();
			return true;
		}
		if (null != _heroes && _heroes.unitPageView.unitFilter.gameObject.activeSelf)
		{
			_heroes.unitPageView.unitFilter.OnNotify_Close();
			return true;
		}
		OnClose();
		return true;
	}
}
