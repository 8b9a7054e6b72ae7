/*
 * Runs the castle-defense hero deck: a row of active slot cards built from the server's
 * equipped-hero data, plus a page view of heroes that are not equipped, and it reacts to drag
 * events raised by UnitCardDragManager. Awake subscribes the handlers and OnDestroy removes them.
 * While a drag is in progress, Update maps the dragged card to a fractional slot position,
 * classifies it as the front, back or overlap of a card, checks whether an insert is allowed and
 * has the grid open a gap. The drop handlers update NetDataManager first, then the card objects,
 * re-sort activeCardList by sibling order, reposition the grid and reapply buff states, spawning
 * FX one at a time from a coroutine. _insertIndex, _insertLine, _frontToBack and _overlapType are
 * shared between the per-frame preview and the drop handlers.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UI_CastleDefenseHeroes : UIBase
{
    /// <summary>
    /// Half-width of the overlap zone around a card centre, in slot units: with 0.3, a location in
    /// [i+0.2, i+0.8] overlaps card i, below is Front and above is Back.
    /// </summary>
    public float bound = 0.3f;

    // 캐릭터 카드 크기
    public float cardWidth = 134f;
    public float cardHeight = 172f;

    // 카드 삽입 표시 간격
    public float insertCardInterval = 50f;

    public UILabel labelDevelop;
    public UI_UnitCard prefabUnitCard;

    public UI_UnitPageView unitPageView;
    public UI_CastleDefenseBarracks barracks;

    public List<UI_UnitCard> activeCardList = new List<UI_UnitCard>();

    public TweensPlayer tweensPlayer_UnitInfo;

    /// <summary>
    /// Gaps added to the card size to give the slot pitch that FindIndex divides by.
    /// </summary>
    public float offsetWidth;   // Offset
    public float offsetHeight;  // Offset

    public Transform transActiveRoot;

    public UIUnitDeckGrid unitDeckGrid;

    private CardOverlapType _overlapType;

    /// <summary>
    /// -1 means no target; IsValidInsertCard may decrement it, and OnNotify_InsertCard replaces it
    /// with the index returned by the server.
    /// </summary>
    private int _insertIndex = -1;
    /// <summary>
    /// Set by the preview when an equipped card is dragged to a later index; it drives the -1 at
    /// drop time and the +1 after the server insert.
    /// </summary>
    private bool _frontToBack = false;

    private bool _insertCard = false;
    private int _insertLine = 0;

    /// <summary>
    /// Makes UpdateUnitNew run the manager refresh at most once per instance.
    /// </summary>
    private bool _updateUnitNew = false;

    private Coroutine buffActiveCoroutine;
    /// <summary>
    /// Filled by ApplyBuffFX and read by ShowBuffActiveFx; cleared at the start of every
    /// ApplyBuffFX call.
    /// </summary>
    private List<BuffCreateData> _buffCreateDataList = new List<BuffCreateData>();
    public float buffActiveFxInterval = 0.1f;

    // 카드 삽입 미리보기가 적용된 위치인지 체크합니다.
    public bool IsInsertCard
    {
        // 미리보기가 처리되었고 인덱스 범위 안에 들어있을 상황
        get { return _insertCard && _insertIndex >= 0 && _insertIndex < activeCardList.Count; }
    }

    void Awake()
    {
        // Each subscription is undone in OnDestroy; the handlers assume the grid, page view and
        // barracks references are set.
        UnitCardDragManager.Instance.OnDragFinishListener += OnNotify_DragFinish;
        UnitCardDragManager.Instance.OnEmptyDragCardListener += OnNotify_EmptyDragCard;
        UnitCardDragManager.Instance.OnUnEquipCardListener += OnNotify_UnEquipCard;
        UnitCardDragManager.Instance.OnEquipCardListener += OnNotify_EquipCard;
        UnitCardDragManager.Instance.OnSwitchCardListener += OnNotify_SwitchCard;
        UnitCardDragManager.Instance.OnSwitchEquipCardListener += OnNotify_SwitchEquipCard;

        // Makes the gap the grid opens during an insert preview match insertCardInterval.
        unitDeckGrid.InsertMoveWidth = insertCardInterval;
    }

    /// <summary>
    /// The number of equipped, non-null active cards; insert validation uses it as the boundary
    /// past which a card may not go.
    /// </summary>
    int GetEquipCount()
    {
        var count = 0;
        for (int i = 0; i < activeCardList.Count; i++)
        {
            if (null == activeCardList[i])
            {
                continue;
            }

            if (activeCardList[i].IsEquipCard)
            {
                count++;
            }
        }

        return count;
    }

    void Start()
    {
        //장착 영웅 UI
        for (var i = 0; i < Singleton<GameDataManager>.Instance.ClientConstant.constantData.CastleDefense.MaxHeroSlot; i++)
        {
            // Builds one card per MaxHeroSlot; a slot with server data becomes a hero card and any
            // other slot becomes an empty Frame card, with index set to the slot number and the
            // name numbered from 1.
            var card = CreateUnitCard(transActiveRoot, Vector3.zero);
            var slotData = NetDataManager.Instance.CastleDefense.equippedHeroArray.FindItem_Index(i);
            if (null != slotData)
            {
                card.cardFlag = UnitCardFlag.DefBarracks_Hero;
                card.SetData(slotData);
                card.Load();
            }
            else
            {
                card.cardFlag = UnitCardFlag.Frame;
                card.Load();
            }
            card.index = i;
            card.dragEnable = true;
            card.name = string.Format("Active_{0}", activeCardList.Count + 1);
            card.OnSelectEventListener = barracks.OnNotify_SelectCard;
            activeCardList.Add(card);
        }

        // sorting
        unitDeckGrid.animateSmoothly = false;
        // Snaps the initial layout without animation, then turns animation back on for later
        // moves.
        unitDeckGrid.Reposition();
        unitDeckGrid.animateSmoothly = true;

        // Sets the initial buff states without FX.
        ApplyBuffActive();

        unitPageView.unitFilter.AddFlag(UnitFilter.Hero);
        unitPageView.OnUpdateCardEventListener = OnNotify_UpdateCard;
        unitPageView.OnSelectCardEventListener = barracks.OnNotify_SelectCard;
        unitPageView.InitUnitList(UnitPageViewOpenType.CastleDefence);
        
        if (false == TutorialManager.Instance.IsTutorialComplete_CastleDefense(TutorialState_CastleDefense.Barrack))
        {
            TutorialManager.Instance.PlayTutorial_CastleDefenseBarrack();
        }
    }

    float FindIndex(UIDragCard dragCard, out float row, out float col)
    {
        var pos = transActiveRoot.InverseTransformPoint(dragCard.transform.position);
        pos.x += cardWidth;     // offset
        pos.y = -pos.y;         // inverseTransform 명시적 1회 Y 반전

        row = pos.x / (cardWidth + offsetWidth) - 0.5f;     // 시작점 중앙 offset
        col = pos.y / (cardHeight + offsetHeight) + 0.5f;   // 시작점 중앙 offset
        if (row < 0 || row > 5)
        {
            row = -1;
            return -1f;
        }

        if (col < 0 || col > 2)
        {
            col = -1;
            return -1f;
        }
        else
        {
            return row + (int)col * 5; // deckSlotCount
        }
    }

    /// <summary>
    /// For index 2, a location of 2.1 is below l1 = 2.2 and gives Front, 2.9 is above l2 = 2.8 and
    /// gives Back, and 2.5 gives Overlap.
    /// </summary>
    CardOverlapType CalcOverlapType(int index, float location)
    {
        var l1 = index + 0.5f - bound;
        var l2 = index + 0.5f + bound;
        if (l1 > location)
        {
            return CardOverlapType.Front;
        }
        else if (l2 < location)
        {
            return CardOverlapType.Back;
        }
        else
        {
            return CardOverlapType.Overlap;
        }
    }

    public void Update()
    {
        // The preview only runs while a drag is active.
        if (false == UnitCardDragManager.Instance.IsDragging)
        {
            return;
        }

        float row = 0f;
        float col = 0f;

        var index = FindIndex(UnitCardDragManager.Instance.dragCard, out row, out col);
        var targetIndex = (int)index;
        _insertLine = (int)col;
        // FindIndex only goes negative as -1, which becomes -2 here, so the bounds check in
        // IsValidInsertCard_Preview always rejects it.
        if (index < 0)
        {
            targetIndex += -1;
        }

        // Reset every frame so that only this frame's preview can set it.
        _frontToBack = false;

        // Classified on the unrounded location, before any Back increment.
        _overlapType = CalcOverlapType(targetIndex, index);

        var dragEnable = IsValidInsertCard_Preview(targetIndex, _insertLine);
        // Dropping on the back half of a card targets the slot after it.
        if (dragEnable && _overlapType == CardOverlapType.Back)
        {
            targetIndex++;
        }

        // Does nothing if the preview state is unchanged, so an unchanged position does not
        // reposition or replay the sound each frame.
        SetInsertCard(dragEnable, targetIndex, index);

        UpdateDragCardColor();
    }

    // 드래그 중인 카드의 상태에 따라 유효하게 카드가 삽입되는 형태인지 표시합니다.
    public void UpdateDragCardColor()
    {
        // For an equipped drag card, true is passed when no insert preview is active and
        // _insertIndex is outside the list. For an unequipped one, the last active card is marked
        // while a preview is active and that card is equipped; OnNotify_InsertCard unequips that
        // card when every slot is filled.
        var pressCard = UnitCardDragManager.Instance.pressCard;
        if (pressCard.IsEquipCard)
        {
            if (false == _insertCard
                && (_insertIndex < 0 || _insertIndex >= activeCardList.Count))
            {
                UnitCardDragManager.Instance.dragCard.SetColor(true);
            }
            else
            {
                UnitCardDragManager.Instance.dragCard.SetColor(false);
            }
        }
        else if (pressCard.IsUnEquipCard)
        {
            var card = activeCardList.Last();
            if (null != card)
            {
                if (_insertCard && card.IsEquipCard)
                {
                    card.SetColor(true);
                }
                else
                {
                    card.SetColor(false);
                }
            }
        }
    }

    /// <summary>
    /// 카드를 삽입할 수 있는 상태인지 체크합니다. (카드의 드래그가 끝나기 이전에 호출되는 형태)
    /// </summary>
    /// <param name="index">드래그 중인 카드가 이동하는 [index]</param>
    /// <param name="col">드래그 중인 카드가 이동하는 열(card row)</param>
    /// <returns></returns>
    bool IsValidInsertCard_Preview(int index, int col)
    {
        // Only Front or Back can be an insert; Overlap is left to the switch handlers. The checks
        // below can only turn it off.
        var dragCard = UnitCardDragManager.Instance.pressCard;
        var equipCount = GetEquipCount();
        var insertEnable = _overlapType == CardOverlapType.Front || _overlapType == CardOverlapType.Back;
        if (dragCard.IsEquipCard)
        {
            // For example, a card at index 3 over the back half of card 2 has a gap of -1;
            // dropping it there would leave it where it is.
            var gap = index - dragCard.index;
            if (gap == -1 && _overlapType == CardOverlapType.Back)
            {
                insertEnable = false;   // 자기 바로 왼쪽 카드의 오른쪽 영역에 위치시 아무일도 일어나지 않게..
            }
            else if (gap == 1 && _overlapType == CardOverlapType.Front)
            {
                insertEnable = false;   // 자기 바로 오른쪽 카드의 왼쪽 영역에 위치시 아무일도 일어나지 않게..
            }
            else if (gap == 0)
            {
                insertEnable = false;   // 드래그 중 아무것도 하지 않는 위치일때(카드의 왼쪽 / 오른쪽 레이어)
            }

            // Set even when the insert is refused, so IsValidInsertCard and OnNotify_InsertCard
            // see it.
            if (dragCard.index < index)
            {
                _frontToBack = true;    // 맨앞에서 뒤로 미리보는 형태(frontToBack)
            }
        }
        else if (dragCard.IsUnEquipCard)
        {
            // With 3 equipped cards, index 2 with Back is refused and so is any index from 3 up.
            if (equipCount - 1 == index && _overlapType == CardOverlapType.Back)
            {
                insertEnable = false;   // 맨 마지막 카드보다 뒤를 차지하면 동작 불능.
            }
            else if (equipCount <= index)
            {
                insertEnable = false;   // 장착 슬롯보다 큰 위치로 삽입시 동작 불능.
            }
        }

        // With 3 equipped, index 4 is refused and so is index 3 with Back; index 3 with Front is
        // still allowed for an equipped card.
        if (index > equipCount || (index >= equipCount && _overlapType == CardOverlapType.Back))
        {
            insertEnable = false;   // 줄 넘기는 예외 처리
        }

        if (index < 0 || index >= activeCardList.Count)
        {
            insertEnable = false;
        }
        return insertEnable;
    }

    /// <summary>
    /// 드래그를 완료하여 카드가 삽입될 수 있는 상태인지 체크합니다. (카드의 드래그가 끝난 시점에 호출되는 형태)
    /// 하는 이유는 index 를 순수 index가 아닌 카드 이동 형태에 따라 변화가 생기기 때문에.. ITEM + 1 현상?)
    /// </summary>
    /// <returns></returns>
    public bool IsValidInsertCard()
    {
        // Each call with _frontToBack set lowers _insertIndex again, so it must run once per drop.
        // The drop handlers call it before OnNotify_InsertCard, which adds the one back after the
        // server insert.
        if (false == _insertCard)
        {
            return false;
        }

        if (_frontToBack)
        {
            _insertIndex--;
        }

        return (_insertIndex >= 0 && _insertIndex < activeCardList.Count);
    }

    /// <summary>
    /// For each server-equipped hero, looks up its card by unitNo and records the four current buff
    /// flags before UpdateSkill overwrites them; ApplyBuffFX compares against these, so FX play
    /// only for buffs that were just turned on. Buff data is looked up by the same position i as
    /// the hero array, and a missing entry turns all four buffs off.
    /// </summary>
    public void ApplyBuffActive(bool showFx = false)
    {
        var unitInfoView = Singleton<UIManager>.Instance.GetUI<UI_UnitInfoSimpleView>("UnitInfoSimpleView");
        var buffData = NetDataManager.Instance.CastleDefense.buffActiveData;
        var heroArray = NetDataManager.Instance.CastleDefense.equippedHeroArray;
        var refDefUnitData = Singleton<GameDataManager>.Instance.DefUnitDataHandler;

        for (int i = 0; i < heroArray.Length; i++)
        {
            var unitCard = FindUnitCard(heroArray[i].unitNo);
            if (null == unitCard)
            {
                continue;
            }

            //currentActive 버프 파악.
            bool prevActive1 = IsApplyBuff(unitCard, 0);
            bool prevActive2 = IsApplyBuff(unitCard, 1);
            bool prevActive3 = IsApplyBuff(unitCard, 2);
            bool prevActive4 = IsApplyBuff(unitCard, 3);

            var buffActive = buffData.FindItem_Index(i);
            if (null != buffActive)
            {
                var buff1 = buffActive.buff1Condition;
                var buff2 = buffActive.buff2Condition;
                var buff3 = buffActive.buff3Condition;
                var buff4 = buffActive.buff4Condition;

                unitCard.UpdateSkill(buff1, buff2, buff3, buff4);
            }
            else
            {
                unitCard.UpdateSkill(false, false, false, false);
            }

            // 만약에 이 사용자가 UI 슬롯에 있는 영웅 정보창이라면 업데이트 시켜준다.
            if (null != unitInfoView &&
                unitInfoView.currrentCharID == unitCard.defUnitScript.id)
            {
                unitInfoView.Init(unitCard.unitInfo, true);
            }

            // Start passes showFx as false; the drop handlers pass true.
            if (showFx && null != buffActive)
            {
                ApplyBuffFX(buffActive, unitCard.defUnitLevelScript, i, prevActive1, prevActive2, prevActive3, prevActive4);
            }
        }
    }

    /// <summary>
    /// A missing skill slot counts as inactive.
    /// </summary>
    private bool IsApplyBuff(UI_UnitCard unitCard, int buffIndex)
    {
        var skillSlot = unitCard.objSkillList.FindItem_Index(buffIndex);
        if (skillSlot == null)
            return false;
        return skillSlot.IsApplyBuff;
    }

    /// <summary>
    /// Queues the FX of a buff only when its type is not None, its condition is now true, it was
    /// not active before, and its buff data has a non-empty onFx name.
    /// </summary>
    public void ApplyBuffFX(BuffActiveData buffActiveData, DefUnitLevelData unitData, int index,
        bool prevActive1, bool prevActive2, bool prevActive3, bool prevActive4)
    {
        _buffCreateDataList.Clear();

        if (buffActiveData.buffType1 != BuffType.None && buffActiveData.buff1Condition && !prevActive1)
        {
            BuffData buffSkill = Singleton<GameDataManager>.Instance.DefUnitBuffDataHandler.GetData(unitData.buffData1.buffId);            
            if (buffSkill != null && buffSkill.onFxInfo != null && !string.IsNullOrEmpty(buffSkill.onFxInfo.name))
            {
                BuffCreateData buffCreateData = new BuffCreateData();
                buffCreateData.buffFileName = buffSkill.onFxInfo.name;
                buffCreateData.heroIndex = index;
                _buffCreateDataList.Add(buffCreateData);
            }
        }

        if (buffActiveData.buffType2 != BuffType.None && buffActiveData.buff2Condition && !prevActive2)
        {
            BuffData buffSkill = Singleton<GameDataManager>.Instance.DefUnitBuffDataHandler.GetData(unitData.buffData2.buffId);
            if (buffSkill != null && buffSkill.onFxInfo != null && !string.IsNullOrEmpty(buffSkill.onFxInfo.name))
            {
                BuffCreateData buffCreateData = new BuffCreateData();
                buffCreateData.buffFileName = buffSkill.onFxInfo.name;
                buffCreateData.heroIndex = index;
                _buffCreateDataList.Add(buffCreateData);
            }
        }

        if (buffActiveData.buffType3 != BuffType.None && buffActiveData.buff3Condition && !prevActive3)
        {
            BuffData buffSkill = Singleton<GameDataManager>.Instance.DefUnitBuffDataHandler.GetData(unitData.buffData3.buffId);
            if (buffSkill != null && buffSkill.onFxInfo != null && !string.IsNullOrEmpty(buffSkill.onFxInfo.name))
            {
                BuffCreateData buffCreateData = new BuffCreateData();
                buffCreateData.buffFileName = buffSkill.onFxInfo.name;
                buffCreateData.heroIndex = index;
                _buffCreateDataList.Add(buffCreateData);
            }
        }

        if (buffActiveData.buffType4 != BuffType.None && buffActiveData.buff4Condition && !prevActive4)
        {
            BuffData buffSkill = Singleton<GameDataManager>.Instance.DefUnitBuffDataHandler.GetData(unitData.buffData4.buffId);
            if (buffSkill != null && buffSkill.onFxInfo != null && !string.IsNullOrEmpty(buffSkill.onFxInfo.name))
            {
                BuffCreateData buffCreateData = new BuffCreateData();
                buffCreateData.buffFileName = buffSkill.onFxInfo.name;
                buffCreateData.heroIndex = index;
                _buffCreateDataList.Add(buffCreateData);
            }
        }

        // Any running sequence is stopped, and a new one starts over the rebuilt queue.
        if (buffActiveCoroutine != null)
        {
            StopCoroutine(buffActiveCoroutine);
        }
        buffActiveCoroutine = StartCoroutine(ShowBuffActiveFx());
    }

    /// <summary>
    /// Spawns the queued FX in order under the card at heroIndex, waiting buffActiveFxInterval
    /// between them, and clears the handle when it finishes.
    /// </summary>
    IEnumerator ShowBuffActiveFx()
    {
        for (int i = 0; i < _buffCreateDataList.Count; ++i)
        {           
            BuffCreateData data = _buffCreateDataList[i];

            // The folder path is built as "11.FX/1.Prefabs/9.Skill", and the file name comes from
            // the buff's onFx name.
            var fxPrefab = ProjectA.Util.ResourceLoad<GameObject>(Singleton<GameFramework>.Instance.GetResourceType(),
                    string.Format("{0}/9.Skill", "11.FX/1.Prefabs"), data.buffFileName);

            GameObject fx = UnityEngine.Object.Instantiate(fxPrefab) as GameObject;
            fx.AddComponent<GameObjectDestroy>();
            fx.transform.parent = activeCardList[data.heroIndex].objFxEffects.transform;
            // Scale and position are reset after parenting, because assigning transform.parent
            // keeps the world transform.
            fx.transform.localScale = Vector3.one;
            fx.transform.localPosition = Vector3.zero;

            yield return new WaitForSeconds(buffActiveFxInterval);
        }

        buffActiveCoroutine = null;
    }

    /// <summary>
    /// When insertCard is false the normal layout is restored; otherwise the grid opens a gap at
    /// the target index and line, and the sound plays only when Reposition_Insert returns true.
    /// </summary>
    public void SetInsertCard(bool insertCard, int targetIndex, float location)
    {
        if (_insertCard == insertCard && _insertIndex == targetIndex)
            return;

        _insertCard = insertCard;
        _insertIndex = targetIndex;
        if (_insertCard == false)
        {
            unitDeckGrid.Reposition();
        }
        else
        {
            unitDeckGrid.InsertTarget = _insertIndex;
            unitDeckGrid.InsertLine = _insertLine;
            if (unitDeckGrid.Reposition_Insert())
            {
                SoundManager.Instance.PlaySE(SoundName.SE_UnitCard_MoveGrid, 1f);
            }
        }
    }

    public void RefreshHeroes()
    {
    }


    /// <summary>
    /// Returns null if instantiation fails. SetParent keeps the world transform by default, so
    /// local scale and position are set again.
    /// </summary>
    public UI_UnitCard CreateUnitCard(Transform parent, Vector3 location)
    {
        var card = GameObject.Instantiate(prefabUnitCard);
        if (null == card)
        {
            return null;
        }
        card.transform.SetParent(parent);
        card.transform.localScale = Vector3.one;
        card.transform.localPosition = location;
        card.gameObject.SetActive(true);

        return card;
    }

    /// <summary>
    /// Searches from the end, so it returns the last empty card.
    /// </summary>
    public UI_UnitCard FindActiveEmptyCard()
    {
        for (int i = activeCardList.Count - 1; i >= 0; i--)
        {
            var card = activeCardList[i];
            if (null == card)
            {
                continue;
            }
            
            if (card.IsEmptyCard)
            {
                return card;
            }
        }

        return null;
    }

    /// <summary>
    /// Re-sorts by hierarchy sibling order so the list matches the changes made by SetSiblingIndex
    /// and SetAsLastSibling, then renumbers: cards at siblings 2, 0, 1 end up with indices 0, 1, 2
    /// in that sibling order.
    /// </summary>
    public void UpdateActiveListIndex()
    {
        activeCardList.Sort(SortingList);

        for (int i = 0; i < activeCardList.Count; i++)
        {
            activeCardList[i].index = i;
        }
    }

    public void UpdateUnitInfo(int charID)
    {
        var card = FindUnitCard(charID);
        if (null == card)
        {
            return;
        }

        card.UpdateData();
    }

    /// <summary>
    /// Cards without unitInfo, such as empty frames, are skipped; the first card with a matching
    /// unitNo wins.
    /// </summary>
    UI_UnitCard FindUnitCard(int charID)
    {
        for (var i = 0; i < activeCardList.Count; i++)
        {
            if (null == activeCardList[i]
                || null == activeCardList[i].unitInfo)
            {
                continue;
            }

            if (activeCardList[i].unitInfo.unitNo == charID)
            {
                return activeCardList[i];
            }
        }

        return null;
    }


    #region Notify
    public void OnNotify_DragFinish()
    {
        // Closes any preview gap left open when the drag ends.
        unitDeckGrid.Reposition();
    }

    /// <summary>
    /// 좌측의 유닛 리스트 중 선택된 카드를 SLOT 중 하나에 장착시킵니다.
    /// </summary>
    /// <param name="unitCard"></param>
    public void OnNotify_UpdateCard(UI_UnitCard unitCard)
    {
        unitCard.cardFlag = UnitCardFlag.DefBarracks_Hero;
    }

    /// <summary>
    /// 장착이 완료된 상태의 카드를 활성화된 유닛덱에 장착시킬 때 호출됩니다. (드래그)
    /// </summary>
    /// <param name="from"></param>
    /// <param name="to"></param>
    public void OnNotify_EquipCard(UI_UnitCard from, UI_UnitCard to)
    {
        // 실제 장착!
        NetDataManager.Instance.CastleDefense.EquipHero(from.unitInfo.unitNo);

        // To 의 노드는 신경쓰지 않는다.
        to = activeCardList.FindItem_Index(from.unitInfo.slot - 1);
        if (null != to)
        {
            to.cardFlag = from.cardFlag;
            to.SetData(from.unitInfo);
            to.Load();
        }

        unitPageView.RemoveUnit(from.index);
        unitPageView.UpdateList();

        // 스킬 적용.
        ApplyBuffActive(true);

        SoundManager.Instance.PlaySE(SoundName.SE_UnitCard_Equip, 1f);
    }

    public void OnNotify_SwitchCard(UI_UnitCard from, UI_UnitCard to)
    {
        // Dropping on an empty card does nothing; a valid insert preview takes precedence over a
        // switch.
        if (to.IsEmptyCard)
        {
            return;
        }

        if (IsValidInsertCard())
        {
            OnNotify_InsertCard(from);
        }
        else
        {
            // 교체!
            NetDataManager.Instance.CastleDefense.SwitchHeroSlots(from.unitInfo.unitNo, to.unitInfo.unitNo);

            var switchCardFlag = to.cardFlag;
            var switchData = to.unitInfo;

            // Each card's buff flags are read before the swap and given to the other card with its
            // hero, so ApplyBuffActive(true) compares each hero against its own earlier state and
            // only plays FX for buffs that are newly active.
            var prevActive1 = IsApplyBuff(to, 0);
            var prevActive2 = IsApplyBuff(to, 1);
            var prevActive3 = IsApplyBuff(to, 2);
            var prevActive4 = IsApplyBuff(to, 3);

            var prevFromActive1 = IsApplyBuff(from, 0);
            var prevFromActive2 = IsApplyBuff(from, 1);
            var prevFromActive3 = IsApplyBuff(from, 2);
            var prevFromActive4 = IsApplyBuff(from, 3);

            to.cardFlag = from.cardFlag;
            to.SetData(from.unitInfo);
            to.Load();
            to.UpdateSkill(prevFromActive1, prevFromActive2, prevFromActive3, prevFromActive4);

            from.cardFlag = switchCardFlag;
            from.SetData(switchData);
            from.Load();
            from.UpdateSkill(prevActive1, prevActive2, prevActive3, prevActive4);

            // 스킬 적용.
            ApplyBuffActive(true);

            SoundManager.Instance.PlaySE(SoundName.SE_UnitCard_Equip, 1f);
        }
    }

    public void OnNotify_SwitchEquipCard(UI_UnitCard from, UI_UnitCard to)
    {
        // The page view gets the active card to while it still holds the outgoing hero, before to
        // is overwritten with the incoming one.
        NetDataManager.Instance.CastleDefense.SwitchActiveHero(from.unitInfo.unitNo, to.unitInfo.unitNo);

        unitPageView.RemoveUnit(from.index);
        unitPageView.AddUnit(to);

        to.cardFlag = from.cardFlag;
        to.SetData(from.unitInfo);
        to.Load();

        unitPageView.UpdateList();

        // 스킬 적용.
        ApplyBuffActive(true);

        SoundManager.Instance.PlaySE(SoundName.SE_UnitCard_Equip, 1f);
    }

    public void OnNotify_EmptyDragCard(UI_UnitCard from)
    {
        // A drop on an empty area inserts if the preview allows it; otherwise an equipped card is
        // unequipped.
        if (IsValidInsertCard())
        {
            OnNotify_InsertCard(from);
        }
        else
        {
            // 탈착
            if (from.IsEquipCard)
            {
                OnNotify_UnEquipCard(from);
            }
        }
    }

    /// <summary>
    /// 장착된 카드를 탈착합니다.
    /// </summary>
    /// <param name="from"></param>
    public void OnNotify_UnEquipCard(UI_UnitCard from)
    {
        OnNotify_UnEquipCard(from, true);
    }

    /// <summary>
    /// With sorting false, the caller does the page refresh, re-sort, reposition and buff update
    /// itself, as OnNotify_InsertCard does.
    /// </summary>
    public void OnNotify_UnEquipCard(UI_UnitCard from, bool sorting)
    {
        // 실제 탈착!
        NetDataManager.Instance.CastleDefense.RemoveHeroFromSlot(from.unitInfo);

        unitPageView.AddUnit(from);

        if (sorting)
        {
            unitPageView.UpdateList();
        }

        from.cardFlag = UnitCardFlag.Frame;
        from.ClearData();
        from.Load();
        // Moving the cleared card to the last sibling sends it to the end of activeCardList at the
        // next sort.
        from.transform.SetAsLastSibling();

        SoundManager.Instance.PlaySE(SoundName.SE_UnitCard_Unequip, 1f);

        if (sorting)
        {
            UpdateActiveListIndex();
            unitDeckGrid.Reposition();

            // 스킬 적용.
            ApplyBuffActive(true);
        }
    }

    /// <summary>
    /// 특정 위치에 카드를 삽입합니다.
    /// </summary>
    /// <param name="from"></param>
    public void OnNotify_InsertCard(UI_UnitCard from)
    {
        // When every slot is equipped, inserting a card that is not equipped first unequips the
        // last active card, which leaves an empty frame to replace below.
        if (from.IsUnEquipCard && activeCardList.Count <= GetEquipCount())
        {
            OnNotify_UnEquipCard(activeCardList.Last(), false);
        }

        var fromEquipCard = from.IsEquipCard;
        var fromUnEquipCard = from.IsUnEquipCard;

        // 실제 삽입!
        _insertIndex = NetDataManager.Instance.CastleDefense.InsertActiveHero(from.unitInfo.unitNo, _insertIndex);
        if (_frontToBack)
        {
            _insertIndex++;
        }

        var card = UnitCardDragManager.Instance.dragCard.CreateCard(unitDeckGrid.transform);
        card.activeStatus = from.activeStatus;
        card.OnSelectEventListener = barracks.OnNotify_SelectCard;

        if (fromEquipCard)
        {
            // The new card takes from's place in the list; from is hidden at once because
            // DestroyObject only removes it at the end of the frame.
            activeCardList.Remove(from);
            activeCardList.Add(card);

            card.SetData(from.unitInfo);
            card.Load();
            card.UpdateSkill(from);
            card.PlayAnimation(UnitCardState.Appear);

            card.transform.SetSiblingIndex(_insertIndex);

            from.gameObject.SetActive(false);
            GameObject.DestroyObject(from.gameObject);
        }
        else if (fromUnEquipCard)
        {
            // An empty frame is removed so the slot count stays the same; if there is none, the
            // list grows by one.
            var empty = FindActiveEmptyCard();
            if (null != empty)
            {
                activeCardList.Remove(empty);
                activeCardList.Add(card);

                GameObject.DestroyObject(empty.gameObject);
            }

            card.SetData(from.unitInfo);
            card.Load();
            card.PlayAnimation(UnitCardState.Appear);

            card.transform.SetSiblingIndex(_insertIndex);

            unitPageView.RemoveUnit(from.index);
            unitPageView.UpdateList();
        }

        // Sibling order, which SetSiblingIndex has just changed, decides the list order and
        // indices before the grid lays out.
        UpdateActiveListIndex();
        unitDeckGrid.Reposition();

        // 스킬 적용.
        ApplyBuffActive(true);

        SoundManager.Instance.PlaySE(SoundName.SE_UnitCard_Equip, 1f);
    }

    public void InsertSwitchEquip(UI_UnitCard from)
    {
        // Does the same work as an insert when all slots are full, but here the unequipped last
        // card is destroyed and removed from the list instead of being kept as a frame.
        var switchCard = activeCardList.Last();
        NetDataManager.Instance.CastleDefense.RemoveHeroFromSlot(switchCard.unitInfo);

        unitPageView.AddUnit(switchCard);

        switchCard.cardFlag = UnitCardFlag.Frame;
        switchCard.ClearData();
        switchCard.Load();
        switchCard.transform.SetAsLastSibling();

        SoundManager.Instance.PlaySE(SoundName.SE_UnitCard_Unequip, 1f);

        _insertIndex = NetDataManager.Instance.CastleDefense.InsertActiveHero(from.unitInfo.unitNo, _insertIndex);
        if (_frontToBack)
        {
            _insertIndex++;
        }

        var card = UnitCardDragManager.Instance.dragCard.CreateCard(unitDeckGrid.transform);
        card.OnSelectEventListener = barracks.OnNotify_SelectCard;
        card.SetData(from.unitInfo);
        card.Load();
        card.PlayAnimation(UnitCardState.Appear);

        card.transform.SetSiblingIndex(_insertIndex);

        SoundManager.Instance.PlaySE(SoundName.SE_UnitCard_Equip, 1f);

        activeCardList.Remove(switchCard);
        activeCardList.Add(card);

        GameObject.DestroyObject(switchCard.gameObject);

        unitPageView.RemoveUnit(from.index);
        unitPageView.UpdateList();

        UpdateActiveListIndex();
        unitDeckGrid.Reposition();

        // 스킬 적용.
        ApplyBuffActive(true);
    }

    /// <summary>
    /// Does nothing if the manager does not exist or the refresh has already run.
    /// </summary>
    public void UpdateUnitNew()
    {
        if (!CastleDefenseManager.IsExistInstance())
            return;

        if (_updateUnitNew)
            return;

        _updateUnitNew = true;

        CastleDefenseManager.Instance.UpdateUnit(eCastleDefenseUnitType.eCastleDefenseUnitType_Hero);
        CastleDefenseManager.Instance.SetUnitCategory(eCastleDefenseUnitType.eCastleDefenseUnitType_Hero, false, true);
    }

    public void OnNotify_ToggleStatus(bool value)
    {
        for (int i = 0; i < activeCardList.Count; i++)
        {
            var card = activeCardList[i];
            if (null == card)
            {
                continue;
            }

            card.SetActiveStatus(value);
        }
    }
    #endregion

    int SortingList(UI_UnitCard card1, UI_UnitCard card2)
    {
        // Sorts in ascending hierarchy sibling order.
        return card1.transform.GetSiblingIndex().CompareTo(card2.transform.GetSiblingIndex());
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        // Unsubscribes only while the drag manager still exists.
        if (UnitCardDragManager.IsExistInstance())
        {
            UnitCardDragManager.Instance.OnDragFinishListener -= OnNotify_DragFinish;
            UnitCardDragManager.Instance.OnEmptyDragCardListener -= OnNotify_EmptyDragCard;
            UnitCardDragManager.Instance.OnUnEquipCardListener -= OnNotify_UnEquipCard;
            UnitCardDragManager.Instance.OnEquipCardListener -= OnNotify_EquipCard;
            UnitCardDragManager.Instance.OnSwitchCardListener -= OnNotify_SwitchCard;
            UnitCardDragManager.Instance.OnSwitchEquipCardListener -= OnNotify_SwitchEquipCard;
        }

        // Runs the hero refresh on the castle-defense manager once, when this UI is destroyed.
        UpdateUnitNew();
    }
}
