/*
 * Runs the boss-challenge hero formation screen: a row of slot cards mirrors the Boss
 * equippedHeroArray, and a separate unit page view lists heroes that are not equipped. Drag
 * results arrive as UnitCardDragManager events, subscribed in Awake and removed in OnDestroy. Each
 * handler changes the Boss data first, then redraws the affected cards, the page view and the stat
 * labels through RefreshEquippedHero. During a drag, Update turns the dragged card's position into
 * a fractional slot index and an overlap type, and SetInsertCard moves a shadow placeholder among
 * the slot cards. Awake keeps a copy of the equipped heroes so that OnClose sends the deck to the
 * server only when the slot count or a unit number differs.
 */
using UnityEngine;
using System.Collections.Generic;

// 보스 영웅 편성 화면
public class UI_BossHeroes : UIBase
{
	/// <summary>
	/// Half-width of the middle zone around a slot centre that counts as Overlap in
	/// CalcOverlapType; outside it, a position counts as Front or Back.
	/// </summary>
	public float						bound = 0.3f;			// 카드 간격
	public float						cardScale = 1f;			// 카드 크기
	/// <summary>
	/// FindIndex divides positions by this unscaled width plus offsetWidth, so a cardScale other
	/// than 1 does not change how slots are measured.
	/// </summary>
	public float						cardWidth = 195f;		// 카드 너비( cardScale을 곱하지 않은 값 )
	public float						cardHeight = 245f;		// 카드 높이( cardScale을 곱하지 않은 값 )
	/// <summary>
	/// Gap added to cardWidth when FindIndex converts a horizontal position into slot units.
	/// </summary>
	public float						offsetWidth;			// 너비 비율
	/// <summary>
	/// Gap added to cardHeight when FindIndex converts a vertical position into rows.
	/// </summary>
	public float						offsetHeight;			// 높이 비율
	/// <summary>
	/// Placed by SetInsertCard at the target sibling index, so the grid makes room where the
	/// dragged card would be inserted.
	/// </summary>
	public GameObject					shadowObject;			// 드래그 그림자 ( 드래그하여 소환시 그림자 역할 )
	public UI_UnitCard					prefabUnitCard;			// 유닛카드 프리팹
	public UIGrid						gridActiveCard;			// 편성 카드 부모 UIGrid
	public Transform					transActiveRoot;		// 편성 카드 부모
	public TweensPlayer					tweensPlayer_UnitInfo;	// 유닛 슬롯 클릭시 유닛정보창 전환 애니메이션
	// Status
	public UILabel						lbStatusAtk;			// 유닛 평균 공격력
	public UILabel						lbStatusSoldierCount;	// 유닛 수호병 마릿수
	public UILabel						lbStatusHp;				// 유내 평균 체력	

	private UI_UnitPageView				_unitPageView;			// 유닛창
	/// <summary>
	/// Kept in sibling order by UpdateActiveListIndex, so each card's index matches its position in
	/// the grid.
	/// </summary>
	public List<UI_UnitCard>			activeCardList = new List<UI_UnitCard>();	// 출진중인 카드 리스트
	private CardOverlapType				_overlapType;
	private bool						_frontToBack;
	private bool						_insertCard;			// 카드 삽입을 위한 카드 드래그중인지에 대한것
	/// <summary>
	/// -1 means no insert target; IsInsertCard also rejects any value outside activeCardList.
	/// </summary>
	private int							_insertIndex = -1;		// 카드 삽입에 들어갈 인덱스
	
	/// <summary>
	/// Separate cCastleDefenseUnit objects filled in Awake; CheckUnitSlotChanged compares their
	/// unitNo values with the live array.
	/// </summary>
	private cCastleDefenseUnit[]		_compareEquippedHeroArray;		// 변경됬는지 비교용

	
	/// <summary>
	/// True only while an insert is pending and its index points at an existing slot card.
	/// </summary>
	public bool IsInsertCard
	{ 
		get { return _insertCard && _insertIndex >= 0 && _insertIndex < activeCardList.Count; } 
	}

	void Awake()
	{
		OnHeroes();
		Singleton<UnitCardDragManager>.Instance.OnDragFinishListener += OnNotify_DragFinish;
		Singleton<UnitCardDragManager>.Instance.OnEmptyDragCardListener += OnNotify_EmptyDragCard;
		// 유닛을 출진시키는 이벤트
		Singleton<UnitCardDragManager>.Instance.OnUnEquipCardListener += OnNotify_UnEquipCard;
		// 유닛을 출진을 시킬때 빈 카드위에 장착이 됬을때 호출
		Singleton<UnitCardDragManager>.Instance.OnEquipCardListener += OnNotify_EquipCard;
		// 유닛을 출진중인 유닛에 넣는 이벤트
		Singleton<UnitCardDragManager>.Instance.OnSwitchCardListener += OnNotify_SwitchCard;
		// 이미 장착~ 한 카드위에 장착을 하는 경우
		Singleton<UnitCardDragManager>.Instance.OnSwitchEquipCardListener += OnNotify_SwitchEquipCard;
		
		// Runs in Awake, before Start calls InitBossUnitArray and UpdateEquippedUnitsByUnitArray.
		CreateCompareData();
	}

	void Start()
	{
		Singleton<NetDataManager>.Instance.Boss.InitBossUnitArray();
		Singleton<NetDataManager>.Instance.Boss.UpdateEquippedUnitsByUnitArray();

		// 출진카드 생성
		for(int i = 0; i < Singleton<GameDataManager>.Instance.ClientConstant.constantData.BossChallenge.MaxHeroSlot; i++)
		{
			// One card is created per MaxHeroSlot; a card with no hero at index i becomes an empty
			// Frame card.
			var unitCard = CreateUnitCard(transActiveRoot, Vector3.zero);
			cCastleDefenseUnit findData = Singleton<NetDataManager>.Instance.Boss.equippedHeroArray.FindItem_Index(i);
			if(null != findData)
			{
				unitCard.cardFlag = UnitCardFlag.BossBarracks_Hero;
				unitCard.SetData(findData);
				unitCard.Load();
			}
			else
			{
				unitCard.cardFlag = UnitCardFlag.Frame;
				unitCard.Load();
			}
			unitCard.index = i;
			unitCard.dragEnable = true;
			// Names run from Active_1 upward, because Count grows by one on each pass.
			unitCard.name = string.Format("Active_{0}", activeCardList.Count + 1);
			unitCard.OnSelectEventListener = OnNotify_SelectCard;
			activeCardList.Add(unitCard);
		}

		// Smooth animation is switched off for this first Reposition so the cards snap into place,
		// then switched back on for later moves.
		gridActiveCard.animateSmoothly = false;
		gridActiveCard.Reposition();
		gridActiveCard.animateSmoothly = true;

		// 유닛카드 리스트 생성
		_unitPageView = Singleton<UIManager>.Instance.CreateUI<UI_UnitPageView>("UnitPageView", true, true, null, true);
		_unitPageView.unitFilter.AddFlag(UnitFilter.Hero);
		_unitPageView.OnUpdateCardEventListener = OnNotify_UpdateCard;
		_unitPageView.OnSelectCardEventListener = OnNotify_SelectCard;
		_unitPageView.InitUnitList(UnitPageViewOpenType.Boss);

		RefreshEquippedHero();

		if( Singleton<TutorialManager>.Instance.IsTutorialComplete_Boss(TutorialState_Boss.Barrack) == false )
		{
			Singleton<TutorialManager>.Instance.PlayTutorial("Tutorial_BossBarrack", false);
		}
	}
	
	/// <summary>
	/// Counts the slot cards that hold an equipped hero, skipping null entries.
	/// </summary>
	private int GetEquipCount()
	{
		int cnt = 0;
		for(int i = 0; i < activeCardList.Count; i++)
		{
			if(null == activeCardList[i])
				continue;
			
			if(activeCardList[i].IsEquipCard == true)
				cnt++;
		}
		return cnt;
	}
	
	private void CreateCompareData()
	{
		_compareEquippedHeroArray = new cCastleDefenseUnit[Singleton<NetDataManager>.Instance.Boss.equippedHeroArray.Length];
		for(int i = 0; i < _compareEquippedHeroArray.Length; i++)
		{
			_compareEquippedHeroArray[i] = new cCastleDefenseUnit();
			_compareEquippedHeroArray[i].CopyFrom(Singleton<NetDataManager>.Instance.Boss.equippedHeroArray[i]);
		}
	}
	
	public void OnHeroes()
	{
	}
	
	/// <summary>
	/// Returns the dragged card's position in slot units, with five slots per row. Example with
	/// cardWidth 195, offsetWidth 0 and the card at the root's local origin: x becomes 195, row =
	/// 1, col = 0.5, (int)col = 0, so the result is 1 - 0.5 = 0.5.
	/// </summary>
	float FindIndex(UIDragCard dragCard, out float row, out float col)
	{
		Vector3 pos = transActiveRoot.InverseTransformPoint(dragCard.transform.position);
		pos.x += cardWidth;
		// The y axis is flipped so that rows lower on screen give a larger col.
		pos.y = -pos.y;
		
		row = pos.x / (cardWidth + offsetWidth);
		col = pos.y / (cardHeight + offsetHeight) + 0.5f;
		return row + (int)col * 5 - 0.5f;
	}

	/// <summary>
	/// Splits slot index into three zones by location. With bound 0.3 and index 0, the zones are
	/// below 0.2 (Front), above 0.8 (Back) and 0.2 to 0.8 (Overlap). The 0.5 from the FindIndex
	/// example therefore gives Overlap.
	/// </summary>
	CardOverlapType CalcOverlapType(int index, float location)
	{
		float topBound		= index + 0.5f - bound;
		float bottomBound	= index + 0.5f + bound;
		
		if(topBound > location)
			return CardOverlapType.Front;
		if(bottomBound < location)
			return CardOverlapType.Back;
		return CardOverlapType.Overlap;
	}

	public void Update()
	{
		if(false == Singleton<UnitCardDragManager>.Instance.IsDragging)
			return;
		
		float row, col;
		float findIndex	= FindIndex(Singleton<UnitCardDragManager>.Instance.dragCard, out row, out col);
		// The cast truncates toward zero, so a location of -0.3 also yields index 0;
		// CalcOverlapType then returns Front because 0.2 > -0.3.
		int index		= (int)findIndex;
		int swap		= index;
		_overlapType	= CalcOverlapType(index, findIndex);
		
		bool isSetInsertCard = _overlapType == CardOverlapType.Front || _overlapType == CardOverlapType.Back;
		_frontToBack = false;
		
		int equipCount = GetEquipCount();
		
		// 중복카드에 위치하거나 자기자리에 위치하면 넣지 않음
		UI_UnitCard pressCard = Singleton<UnitCardDragManager>.Instance.pressCard;
		// For an equipped card, a position on the card's own slot, or on the neighbouring edge
		// that touches it, counts as no insert. _frontToBack records that the card is being moved
		// to a later slot.
		if(pressCard.IsEquipCard)
		{
			int diff = index - pressCard.index;
			if(diff == -1 && _overlapType == CardOverlapType.Back) isSetInsertCard = false;
			else if(diff == 1 &&  _overlapType == CardOverlapType.Front) isSetInsertCard = false;
			else if(diff == 0) isSetInsertCard = false;
			
			if(pressCard.index < index) _frontToBack = true;
		}
		else if(pressCard.IsUnEquipCard)
		{
			// For an unequipped card, the Back edge of the last filled slot and the Front edge of
			// the first empty slot both count as no insert.
			if(equipCount - 1 == index &&  _overlapType == CardOverlapType.Back) isSetInsertCard = false;
			else if(equipCount == index && _overlapType == CardOverlapType.Front) isSetInsertCard = false;
		}
		if((int)col == 0)
		{
			// On the first row, the Back edge of the fifth slot and any index past it count as no
			// insert.
			if((index == 4 && _overlapType == CardOverlapType.Back) || index > 4) isSetInsertCard = false;
		}
		if(_insertIndex > equipCount) isSetInsertCard = false;
		
		if(_overlapType == CardOverlapType.Back) index += 1;
		
		isSetInsertCard = false;
	}
	
	/// <summary>
	/// Builds one deck entry per equippedHeroArray element, holding its slot and unitNo, and sends
	/// it as a single request.
	/// </summary>
	void SendUnitSlots()
	{
		var msg = new cCG_BOSS_UPDATE_DECK_REQ();
		
		int count = Singleton<NetDataManager>.Instance.Boss.equippedHeroArray.Length;
		msg.deckUnitInfoList = new cBossDeckUnitInfo[count];
		for(int i = 0; i < count; i++)
		{
			msg.deckUnitInfoList[i] = new cBossDeckUnitInfo();
			msg.deckUnitInfoList[i].slot = Singleton<NetDataManager>.Instance.Boss.equippedHeroArray[i].slot;
			msg.deckUnitInfoList[i].unitNo = Singleton<NetDataManager>.Instance.Boss.equippedHeroArray[i].unitNo;
		}
		Singleton<NetManager>.Instance.SendPacket
			(ePacketOpcode.CG_BOSS_UPDATE_DECK_REQ, ePacketOpcode.GC_BOSS_UPDATE_DECK_RES, msg, false);
		
	}
	
	/// <summary>
	/// Sends the deck at most once. A differing length triggers the send straight away; otherwise
	/// the first unitNo mismatch does. It returns whether anything was sent.
	/// </summary>
	private bool CheckUnitSlotChanged()
	{
		if(_compareEquippedHeroArray.Length != Singleton<NetDataManager>.Instance.Boss.equippedHeroArray.Length)
		{
			SendUnitSlots();
			return true;
		}
		
		for(int i = 0; i < _compareEquippedHeroArray.Length; i++)
		{
			if(_compareEquippedHeroArray[i].unitNo != Singleton<NetDataManager>.Instance.Boss.equippedHeroArray[i].unitNo)
			{
				SendUnitSlots();
				return true;
			}
		}
		return false;
	}
	
	public void OnNotify_DragFinish()
	{
		// Hides the shadow and repositions the grid only if an insert preview was showing.
		if(shadowObject.activeSelf == true)
		{
			shadowObject.SetActive(false);
			transActiveRoot.GetComponent<UIGrid>().Reposition();
		}
	}

	public void OnNotify_UpdateCard(UI_UnitCard unitCard)
	{
		unitCard.cardFlag = UnitCardFlag.BossBarracks_Hero;
	}

	// 유닛카드를 드래그하여 출진시키는 함수
	// from : 장착하는 유닛카드
	// to : 장착되는 유닛카드
	public void OnNotify_EquipCard(UI_UnitCard from, UI_UnitCard to)
	{
		Singleton<NetDataManager>.Instance.Boss.EquipHero(from.unitInfo.unitNo);
		
		// equipCard
		to = activeCardList.FindItem_Index(from.unitInfo.slot - 1);
		if(null != to)
		{
			to.cardFlag = from.cardFlag;
			to.SetData(from.unitInfo);
			to.Load();
		}
		
		// 유닛카드를 출진중인유닛에 셋해줬으니 지운다
		_unitPageView.RemoveUnit(from.index);
		
		// 그리고 지운거 만큼 빈슬롯 추가
		_unitPageView.UpdateList();

		RefreshEquippedHero();
	}

	// UI_UnitCard.OnDragArriveAnywhere함수에서 호출됨
	public void OnNotify_SwitchCard(UI_UnitCard from, UI_UnitCard to)
	{
		// A drop on an empty card is ignored here; a pending insert takes priority over swapping.
		if(to.IsEmptyCard)
			return;

		if(IsInsertCard)
			OnNotify_InsertCard(from);
		else
		{	
			Singleton<NetDataManager>.Instance.Boss.SwitchHeroSlots(from.unitInfo.unitNo, to.unitInfo.unitNo);
			
			// The flag and data of to are saved before to is overwritten, so that from can take
			// them afterwards.
			UnitCardFlag oldFlag			= to.cardFlag;
			cCastleDefenseUnit oldUnitInfo		= to.unitInfo;
			
			to.cardFlag = from.cardFlag;
			to.SetData(from.unitInfo);
			to.Load();
			
			from.cardFlag = oldFlag;
			from.SetData(oldUnitInfo);
			from.Load();
		}
		RefreshEquippedHero();
	}
	
	public void OnNotify_SwitchEquipCard(UI_UnitCard from, UI_UnitCard to)
	{
		Singleton<NetDataManager>.Instance.Boss.SwitchActiveHero(from.unitInfo.unitNo, to.unitInfo.unitNo);
		_unitPageView.RemoveUnit(from.index);
		// AddUnit receives to while it still holds the displaced hero; to is overwritten only
		// after that.
		_unitPageView.AddUnit(to);
		
		to.cardFlag = from.cardFlag;
		to.SetData(from.unitInfo);
		to.Load();

		_unitPageView.UpdateList();
		
		RefreshEquippedHero();
	}
	
	// 편성되있는 리스트의 인덱스를 게임오브젝트의 형재순위에 따라 인덱스 재정렬
	public void UpdateActiveListIndex()
	{
		// Sorting by sibling index and then renumbering makes each card's index follow its visual
		// position after cards are moved.
		activeCardList.Sort(SortingList);
		for(int i = 0; i < activeCardList.Count; i++)
		{
			activeCardList[i].index = i;
		}
	}
	
	// 유닛카드 드래그가 끝났을때
	public void OnNotify_EmptyDragCard(UI_UnitCard from)
	{
		// A drop on empty space inserts the card if an insert is pending. Otherwise it unequips
		// the card, but only if the card was equipped; a dropped page-view card does nothing.
		if(IsInsertCard)
			OnNotify_InsertCard(from);
		else if(from.IsEquipCard)
			OnNotify_UnEquipCard(from);
	}

	// 출진카드에 유닛을 출진을 시키는 함수
	public void OnNotify_UnEquipCard(UI_UnitCard from)
	{
		Singleton<NetDataManager>.Instance.Boss.RemoveHeroFromSlot(from.unitInfo);
		
		// 유닛탭으로 출진중인 유닛 도로 넣기		
		_unitPageView.AddUnit(from);
		_unitPageView.UpdateList();

		from.cardFlag = UnitCardFlag.Frame;
		from.ClearData();
		from.Load();
		// Moving the cleared card to the last sibling gathers the empty frames at the end of the
		// row before the list is renumbered.
		from.transform.SetAsLastSibling();

		// 출진중인유닛카드 벡터 갱신
		UpdateActiveListIndex();

		// 출진중인 유닛카드 위치 조정
		transActiveRoot.GetComponent<UIGrid>().Reposition();

		RefreshEquippedHero();
	}
	
	public void RefreshEquippedHero()
	{
		// Attack and HP are summed over heroes that have level data, then divided by the full
		// array length. Example: three slots with atk 100, 200 and one hero without data give 300
		// / 3 = 100.
		int avgAtk = 0;
		int avgHp = 0;
		int count = 0;

		for(int i = 0; i < Singleton<NetDataManager>.Instance.Boss.equippedHeroArray.Length; i++)
		{
			cCastleDefenseUnit hero = Singleton<NetDataManager>.Instance.Boss.equippedHeroArray[i];
			DefUnitLevelData data = Singleton<GameDataManager>.Instance.DefUnitLevelDataHandler.GetDataByCharIDLevel(hero.unitNo, hero.level);
			if(null != data)
			{
				avgAtk += data.atk;
				avgHp += data.hp;
				// The soldier count is a plain total, not an average.
				count += data.soldier;
			}
		}

		// This guard skips the division when no slots exist, so the labels show 0.
		if(Singleton<NetDataManager>.Instance.Boss.equippedHeroArray.Length != 0)
		{
			avgAtk /= Singleton<NetDataManager>.Instance.Boss.equippedHeroArray.Length;
			avgHp /= Singleton<NetDataManager>.Instance.Boss.equippedHeroArray.Length;
		}

		lbStatusAtk.text = avgAtk.ToString();
		lbStatusSoldierCount.text = count.ToString();
		lbStatusHp.text = avgHp.ToString();
	}

	// 드래그 놨을 때 인덱스 재정렬시 쓰는 함수
	int SortingList(UI_UnitCard card1, UI_UnitCard card2)
	{
		return card1.transform.GetSiblingIndex().CompareTo(card2.transform.GetSiblingIndex());
	}
	
	// 유닛카드를 생성하기 위한 함수
	public UI_UnitCard CreateUnitCard(Transform parent, Vector3 location)
	{
		// Returns null if the instantiated object is not a UI_UnitCard.
		UI_UnitCard unitCard = GameObject.Instantiate(prefabUnitCard) as UI_UnitCard;
		if(null == unitCard)
			return null;
		unitCard.transform.SetParent(parent);
		unitCard.transform.localScale = new Vector3(cardScale, cardScale, 1f);
		unitCard.transform.localPosition = location;
		unitCard.gameObject.SetActive(true);
		return unitCard;
	}

	public UI_UnitCard FindActiveEmptyCard()
	{
		// Searches from the end, so the last empty slot card is returned; returns null when every
		// slot is filled.
		for(int i = activeCardList.Count - 1; i >= 0; i--)
		{
			UI_UnitCard unitCard = activeCardList[i];
			if(null == unitCard)
				continue;
			if(unitCard.IsEmptyCard == true)
				return unitCard;
		}
		return null;
	}

	// 드래그하여 카드를 가운데에 삽입했을 때의 함수
	public void OnNotify_InsertCard(UI_UnitCard from)
	{
		bool isEquipCard = from.IsEquipCard;
		bool isUnEquipCard = from.IsUnEquipCard;
		
		// The target index is lowered by one when the dragged card was moving to a later slot, as
		// recorded in Update.
		if(_frontToBack)
			_insertIndex--;
		
		// The Boss data chooses the final index, and the sibling moves below use that value.
		_insertIndex = Singleton<NetDataManager>.Instance.Boss.InsertActiveHero(from.unitInfo.unitNo, _insertIndex);
		// 출진->출진 일때
		if(isEquipCard)
		{
			from.transform.SetSiblingIndex(_insertIndex);
		}
		else if(isUnEquipCard)
		{
			UI_UnitCard emptyCard = FindActiveEmptyCard();
			// With no free slot card, the insert stops here, and nothing is repositioned or
			// refreshed.
			if(null == emptyCard)
				return;
			
			emptyCard.SetData(from);
			emptyCard.transform.SetSiblingIndex(_insertIndex);
			_unitPageView.RemoveUnit(from.index);
			_unitPageView.UpdateList();
		}
		
		UpdateActiveListIndex();
		shadowObject.SetActive(false);
		transActiveRoot.GetComponent<UIGrid>().Reposition();
		RefreshEquippedHero();
	}
	
	public void OnNotify_SelectCard(UI_UnitCard unitCard)
	{
		// Empty cards open no info view. An info view that is already open is reused and only
		// re-initialised with the new card.
		if(unitCard.IsEmptyCard)
			return;
		
		// 유닛 정보창
		UI_UnitInfoSimpleView ui = Singleton<UIManager>.Instance.GetUI<UI_UnitInfoSimpleView>("UnitInfoSimpleView");
		if(null == ui)
		{
			UIBase uiGlobalMenu = Singleton<UIManager>.Instance.GetUI("GlobalMenu");
			if(null != uiGlobalMenu)
			{
				uiGlobalMenu.gameObject.SetActive(false);
			}

			PlayTweenUnitSimpleView(false);
			ui = Singleton<UIManager>.Instance.CreateUI<UI_UnitInfoSimpleView>("UnitInfoSimpleView", false, true, null, true);
			ui.OnCloseEventListener = OnNotify_CloseUnitSimpleView;
		}
		
		// A card with no unitInfo is shown from its defUnitLevelScript instead.
		if(null != unitCard.unitInfo)
			ui.Init(unitCard.unitInfo, false);
		else
			ui.Init(unitCard.defUnitLevelScript);
	}
	
	public void OpenUnitSimpleView(cCastleDefenseUnit unitInfo)
	{
		UI_UnitInfoSimpleView ui = Singleton<UIManager>.Instance.GetUI<UI_UnitInfoSimpleView>("UnitInfoSimpleView");
		// Does nothing if the info view is already open; unlike OnNotify_SelectCard, it does not
		// re-initialise the open view.
		if(null != ui)
			return;
		
		UIBase uiGlobalMenu = Singleton<UIManager>.Instance.GetUI("GlobalMenu");
		if(null != uiGlobalMenu)
		{
			uiGlobalMenu.gameObject.SetActive(false);
		}
		
		PlayTweenUnitSimpleView(false);
		ui = Singleton<UIManager>.Instance.CreateUI<UI_UnitInfoSimpleView>("UnitInfoSimpleView", false, true, null, true);
		ui.Init(unitInfo, false);
		ui.OnCloseEventListener = OnNotify_CloseUnitSimpleView;
	}
	
	public void OnNotify_CloseUnitSimpleView()
	{
		UIBase uiGlobalMenu = Singleton<UIManager>.Instance.GetUI("GlobalMenu");
		if(null != uiGlobalMenu)
		{
			uiGlobalMenu.gameObject.SetActive(true);
		}
		
		// Plays the tweens backward to undo the forward transition from opening the info view.
		PlayTweenUnitSimpleView(true);
	}
	
	public void PlayTweenUnitSimpleView(bool reverse)
	{
		// 1. 기지 방어 정보 UI
		// 2. 중앙 유닛카드 UI
		UITweener.ActionType action = reverse ? UITweener.ActionType.BackwardEnable : UITweener.ActionType.ForwardEnable;
		{
			tweensPlayer_UnitInfo.PlayTween_ChildrenByAction(action, false);
		}
		// The page view's tweens are played only if the page view and its tween player exist.
		if(null != _unitPageView && null != _unitPageView.tweensPlayer_UnitInfo)
		{
			_unitPageView.tweensPlayer_UnitInfo.PlayTween_ChildrenByAction(action, false);
		}
	}
	
	public void SetInsertCard(bool insertCard, int targetIndex)
	{
		// Repeated calls with the same state are ignored, so the grid is not repositioned on every
		// frame.
		if(_insertCard == insertCard && _insertIndex == targetIndex)
			return;
		
		_insertCard		= insertCard;
		_insertIndex	= targetIndex;
		
		if(shadowObject.activeSelf != insertCard)
			shadowObject.SetActive(insertCard);
		
		shadowObject.transform.SetSiblingIndex(_insertIndex);
		transActiveRoot.GetComponent<UIGrid>().Reposition();
	}

	public void OnClose()
	{
		// Sends the deck before the UI is destroyed.
		CheckUnitSlotChanged();
				
		Singleton<UIManager>.Instance.DestroyUI("BossHeroes");
		if(null != _unitPageView)
		{
			Singleton<UIManager>.Instance.DestroyUI("UnitPageView");
			_unitPageView = null;
		}
		GameModeLobby mode = Singleton<GameFramework>.Instance.GetGameMode() as GameModeLobby;
		if(mode != null)
		{
			// Re-enables the boss lobby UI when the current game mode is the lobby mode.
			mode.SetEnableUI( GameModeLobby.LobbyMode.BossLobby, true );
		}		
	}
	
	protected override void OnDestroy()
	{
		base.OnDestroy();
		
		// Handlers are removed only when a manager instance already exists.
		if (Singleton<UnitCardDragManager>.IsExistInstance()) {
			Singleton<UnitCardDragManager>.Instance.OnDragFinishListener -= OnNotify_DragFinish;
			Singleton<UnitCardDragManager>.Instance.OnEmptyDragCardListener -= OnNotify_EmptyDragCard;
			// 유닛을 출진시키는 이벤트
			Singleton<UnitCardDragManager>.Instance.OnUnEquipCardListener -= OnNotify_UnEquipCard;
			// 유닛을 출진을 시킬때 빈 카드위에 장착이 됬을때 호출
			Singleton<UnitCardDragManager>.Instance.OnEquipCardListener -= OnNotify_EquipCard;
			// 유닛을 출진중인 유닛에 넣는 이벤트
			Singleton<UnitCardDragManager>.Instance.OnSwitchCardListener -= OnNotify_SwitchCard;
			// 이미 장착~ 한 카드위에 장착을 하는 경우
			Singleton<UnitCardDragManager>.Instance.OnSwitchEquipCardListener -= OnNotify_SwitchEquipCard;
		}
	}

	public override bool AndroidBackButton()
	{
		// In tutorial mode the back press is consumed without closing the screen; both paths
		// return true.
		if( Singleton<PlayDataManager>.Instance.IsTutorialMode )
		{
			return true;
		}

		OnClose();
		return true;
	}
	
}
