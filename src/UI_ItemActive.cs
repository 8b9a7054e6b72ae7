/*
 * Runs a three-slot active-item bar. MakeScenarioItemActiveInfo, called from Awake, reads owned
 * counts from the scenario inventory and fills each slot through SetActiveItem, which creates and
 * places the slot's icon. It also shows the free-item marker when one has been earned. UseItem
 * handles a tap on a slot parent, checks that the item can be used and passes it to
 * StageManager.ProcessUseItem. Only if that left _usingItem set does it play effects, spend a
 * count or the free item, start cooldowns and, in castle defense, send the use request. Update
 * shows the remaining buff time on slot 0 and, in castle defense, clears that slot once it is
 * spent.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


public class UI_ItemActive : UIBase
{
    /// <summary>
    /// Item ids of the three scenario items; scenarioItemIds lists them in slot order, so slot 0 is
    /// rage, slot 1 bomb and slot 2 lightning.
    /// </summary>
    public const int Scenario_ItemRage = 101;
    public const int Scenario_ItemBomb = 111;
    public const int Scenario_Lightning = 121;

    /// <summary>
    /// Invoked at the end of each successful use in UseItem, after counts and cooldowns have been
    /// updated.
    /// </summary>
    public Action useItemEvent;
    /// <summary>
    /// Marker object shown while a free item is available (IsEnableFreeItem); UseItem hides it one
    /// second after the free item is spent.
    /// </summary>
    public GameObject goFreeItem;

    public string itemActiveFxName;

    public float itemActiveFxWaitTime;
    public float lightningDamgeWaitTime;
    public float lightningFxWaitTime;

    public string buttonFxName;
    public string mileageFxName;

    public string rageWholeFxName;
    public string ragePlayerFxName;

    public string bombWholeFxName;
    public string bombPlayerFxName;

    public string lightningWholeFxName;
    public ShakeParamData lightningShakeParam;
    public ShakeParamData bombShakeParam;

    public GameObject[] itemIconParentArray;

    /// <summary>
    /// Slot count; it sizes itemActiveInfos at field initialization and bounds the loops in
    /// MakeScenarioItemActiveInfo and the count setters.
    /// </summary>
    public static int itemActiveCount = 3; 
    /// <summary>
    /// Per-slot state, indexed like itemIconParentArray; a null entry is an empty, hidden slot.
    /// </summary>
    public ItemActiveInfo[] itemActiveInfos = new ItemActiveInfo[itemActiveCount];

	/// <summary>
	/// Slot order of the scenario items; index i here is slot i in MakeScenarioItemActiveInfo and
	/// GetItemActiveObj.
	/// </summary>
	private int[] scenarioItemIds = new int[] { Scenario_ItemRage, Scenario_ItemBomb, Scenario_Lightning };
    /// <summary>
    /// Changed only through SetUsingItem. While it is true, UseItem ignores taps, and UseItem reads
    /// it again after ProcessUseItem to decide whether the use went through.
    /// </summary>
    bool _usingItem = false;
    FxInfo _buttonFxInfo;
    FxInfo _mileageFxInfo;
    /// <summary>
    /// The mileage effect spawned when the free item is available; it is parented to this bar and
    /// completed when the free item is used.
    /// </summary>
    FxBehaviour _mileageFx;

    /// <summary>
    /// State of one slot: the item's buff data, how many are owned, and the icon that SetActiveItem
    /// created for it.
    /// </summary>
    public class ItemActiveInfo
    {
        public Transform    trans;
        public bool         locked;
        public int          count;
        public BuffData     buffData;
        public UI_Icon      uiIcon;
    }

    public void SetUsingItem(bool usingItem)
    {
        _usingItem = usingItem;
    }

    public bool GetUsingItem()
    {
        return _usingItem;
    }

    /// <summary>
    /// Every mode that opens the bar builds it here: the scenario stage and castle defense.
    /// </summary>
    void Awake()
    {
        // Both effect infos are built before MakeScenarioItemActiveInfo, which may play the
        // mileage effect right away.
        _buttonFxInfo = new FxInfo(buttonFxName);
        _buttonFxInfo.GetID();

        _mileageFxInfo = new FxInfo(mileageFxName);
        _mileageFxInfo.GetID();

        MakeScenarioItemActiveInfo();
    }

    /// <summary>
    /// True only when the tutorial has reached the unlock stage order and the free-item point
    /// equals the maximum exactly; with a maximum of 10, a point of 10 gives true, while 9 or 11
    /// gives false.
    /// </summary>
    public bool IsEnableFreeItem()
    {
        if (Singleton<PlayDataManager>.Instance.UserData.tutorialCompleteStageOrderId <
            Singleton<GameDataManager>.Instance.GameConstant.constantData.Scenario.FreeItemUnlockStageOrderNumber)
        {
            return false;
        }

        if (Singleton<PlayDataManager>.Instance.ScenarioBeginStageFreeItemPoint == 
            Singleton<GameDataManager>.Instance.GameConstant.constantData.Scenario.MaxFreeItemPoint)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Rebuilds all three slots from scratch; each slot gets a fresh ItemActiveInfo, so
    /// SetActiveItem destroys any icon already in the slot and makes a new one.
    /// </summary>
    public void MakeScenarioItemActiveInfo()
    {
        cItemInfo[] itemInfoList = Singleton<PlayDataManager>.Instance.UserData.scenarioInventoryInfo.scenarioItemInfoList;

        int tutorialCompletedStageId = Singleton<PlayDataManager>.Instance.UserData.tutorialCompleteStageOrderId;

        // In unity test mode the completed stage is taken from the third tutorial entry, so every
        // slot whose tutorial stage order is at or below that entry stays unlocked.
        if(Singleton<PlayDataManager>.Instance.startUnityTest)//수동 언락 충분히 해준 상태
        {
            tutorialCompletedStageId = Singleton<GameDataManager>.Instance.GameConstant.constantData.Scenario.ItemTutorialStageOrderNumber[2];
        }

        for (int i = 0; i < itemActiveCount; ++i)
        {
            ItemActiveInfo itemActiveInfo = new ItemActiveInfo();
            itemActiveInfo.buffData = Singleton<GameDataManager>.Instance.itemDataHandler.GetData(scenarioItemIds[i]);
            itemActiveInfo.count = 0;

            // The count stays 0 when the inventory list is null or has no entry for this id; only
            // the first matching entry is used.
            if (null != itemInfoList)
            {
                for (int j = 0; j < itemInfoList.Length; j++)
                {
                    if (itemInfoList[j].itemGuid == scenarioItemIds[i] )
                    {
                        itemActiveInfo.count = itemInfoList[j].itemCount;
                        break; 
                    }
                }
            }

            SetActiveItem(i, itemActiveInfo);

            // Castle defense locks a slot whose tutorial stage order is above the completed one;
            // with an entry of 5 for slot 1 and a completed order of 4, slot 1's icon is locked.
            if (Singleton<StageManager>.Instance.stageMode == StageMode.CastleDefense)
            {
                if (Singleton<GameDataManager>.Instance.GameConstant.constantData.Scenario.ItemTutorialStageOrderNumber[i] > tutorialCompletedStageId )
                {
                    itemActiveInfo.uiIcon.SetLock(true);
                }
            }
        }

        // The mileage effect is spawned at the world origin and then parented; setting
        // Transform.parent keeps its world position.
        if (IsEnableFreeItem())
        {
            _mileageFx = Singleton<FxManager>.Instance.PlayFx(_mileageFxInfo, Vector3.zero, Quaternion.identity);
            if (_mileageFx != null)
            {
                _mileageFx.transform.parent = transform;
            }
            goFreeItem.SetActive(true);
        }
        else
        {
            goFreeItem.SetActive(false);
        }
    }

    /// <summary>
    /// Overwrites the count of the first slot holding itemId and shows it on the icon; if no slot
    /// holds the id, nothing changes.
    /// </summary>
    public void SetActiveItemCount(int itemId, int count)
    {
        for (int i = 0; i < itemActiveCount; ++i)
        {
            if (itemActiveInfos[i] != null && itemActiveInfos[i].buffData.id == itemId)
            {
                itemActiveInfos[i].count = count;
                itemActiveInfos[i].uiIcon.SetHaveCount(true, itemActiveInfos[i].count );
                break;
            }
        }
    }

    /// <summary>
    /// Works like SetActiveItemCount but adds addCount to the current count, so a negative value
    /// lowers it.
    /// </summary>
    public void AddActiveItemCount(int itemId, int addCount)
    {
        for (int i = 0; i < itemActiveCount; ++i)
        {
            if (itemActiveInfos[i] != null && itemActiveInfos[i].buffData.id == itemId)
            {
                itemActiveInfos[i].count += addCount;
                itemActiveInfos[i].uiIcon.SetHaveCount(true, itemActiveInfos[i].count);
                break;
            }
        }
    }

    /// <summary>
    /// Replaces the slot at order. The old icon is destroyed, and a null info hides the slot's
    /// parent; otherwise the info's own icon is reused, or a new one is created and parented to the
    /// slot. Orders past the end of the array are ignored.
    /// </summary>
    public void SetActiveItem(int order, ItemActiveInfo itemActiveInfo)
    {
        if (order < itemActiveInfos.Length)
        {
            if ( itemActiveInfos[order] != null && itemActiveInfos[order].uiIcon != null )
            {
                Destroy(itemActiveInfos[order].uiIcon.gameObject);
            }

            itemActiveInfos[order] = itemActiveInfo;
            if ( itemActiveInfo == null)
            {
                itemIconParentArray[order].SetActive(false);
                return;
            }
            else
            {
                itemIconParentArray[order].SetActive(true);   
            }

            UI_Icon uiIcon = itemActiveInfo.uiIcon;
            // An info that already carries an icon keeps it, so placing such an info in a slot
            // reparents its icon instead of creating another.
            if( uiIcon == null)
            {
                uiIcon = Singleton<UIManager>.Instance.CreateIcon();
            }
            if (null != uiIcon)
            {
                uiIcon.transform.parent = itemIconParentArray[order].transform;
                uiIcon.transform.localScale = Vector3.one;
                // Castle defense lifts the icon by 125 units and moves the parent's BoxCollider
                // center by the same amount so the two stay aligned; it also calls
                // SetHaveCount(false, ...), which other modes skip.
                if (Singleton<StageManager>.Instance.stageMode == StageMode.CastleDefense)
                {
                    uiIcon.transform.localPosition = new Vector3(0f, 125f, 0f);
                    BoxCollider boxCollder = itemIconParentArray[order].GetComponent<BoxCollider>();
                    if ( boxCollder != null )
                    {
                        boxCollder.center = new Vector3(0f, 125f, 0f);
                    }

                    uiIcon.SetIcon(itemActiveInfo.buffData, itemActiveInfo.count, 0f, 0, UI_Icon.defaultStyle, UI_Icon.defaultFormat);
                    uiIcon.SetHaveCount(false, itemActiveInfo.count);
                }
                else
                { 
                    uiIcon.transform.localPosition = Vector3.zero;
                    uiIcon.SetIcon(itemActiveInfo.buffData, itemActiveInfo.count, 0f, 0, UI_Icon.defaultStyle, UI_Icon.defaultFormat);
                }
            }
            
            // Stored back on the info so that Update and UseItem reach the icon through it.
            itemActiveInfo.uiIcon = uiIcon;
        }
    }

    /// <summary>
    /// Tracks slot 0 only. It looks up the buff list of the slot's target, which in castle defense
    /// is the current defense hero when there is one. It then finds the first non-empty entry whose
    /// first buff comes from the same buff data and shows that buff's remaining time on the icon.
    /// </summary>
    public void Update()
    {
        if (itemActiveInfos.Length <= 0)
        {
            return;
        }

        if (itemActiveInfos[0] == null)
        {
            return;
        }

        Buff targetBuff = null;

        BuffData buffData = itemActiveInfos[0].buffData;
        if ( buffData != null )
        {
            BuffList buffList = null;
            if (Singleton<StageManager>.Instance.stageMode == StageMode.CastleDefense)
            {
                DefUnitInfo defUnitInfo = Singleton<StageManager>.Instance.GetCurrentDefHeroInfo();
                if (defUnitInfo != null)
                {
                    buffList = Singleton<StageManager>.Instance.GetBuffList(buffData.target, defUnitInfo.defUnitLevelData.defUnitId);
                }
                else
                {
                    buffList = Singleton<StageManager>.Instance.GetBuffList(buffData.target);
                }
            }
            else
            {
                buffList = Singleton<StageManager>.Instance.GetBuffList(buffData.target);
            }

            if ( buffList != null )
            {
                Dictionary<int, List<Buff>>[] buffArrays = buffList.GetAllBuffs();
                // Buffs are grouped per container type, and the slot's container type picks the
                // group to scan.
                Dictionary<int, List<Buff>> buffs = buffArrays[(int)buffData.buffConationerType];
                var dicRange = buffs.Count;
                for (int dicIdx = 0; dicIdx < dicRange; ++dicIdx)
                {
                    var buffInDic = buffs.ElementAt(dicIdx);
                    List<Buff> buffListAtDic = buffInDic.Value;
                    if (buffListAtDic.Count == 0)
                    {
                        continue;
                    }

                    // Matching is done by the origin buff data id of the first buff in each entry.
                    BuffData bd = buffListAtDic[0].GetOriginBuffData();
                    BuffType bt = bd.buffType;
                    if (bd.id == buffData.id)
                    {
                        targetBuff = buffListAtDic[0];
                        break;
                    }
                }
            }
        }

        if ( targetBuff != null )
        {
            UI_Icon uiIcon = itemActiveInfos[0].uiIcon;
            if ( uiIcon != null )
            {
                uiIcon.SetDurationTime( targetBuff.GetRemainTime() );
            }
        }
        else if(Singleton<StageManager>.Instance.stageMode == StageMode.CastleDefense)
        {
            // When no buff is running in castle defense, a spent slot 0 is removed once its
            // cooldown ends; after that itemActiveInfos[0] is null and Update returns at the top
            // on every frame.
            if ( itemActiveInfos[0].count == 0 )
            {
                UI_Icon uiIcon = itemActiveInfos[0].uiIcon;
                if (uiIcon != null && !uiIcon.IsCoolTime())
                {
                    SetActiveItem(0, null);
                }
            }
        }
    }

    /// <summary>
    /// True if any slot holds an item with buff data; empty slots are skipped.
    /// </summary>
    public bool HasItem()
    {
        for ( int i = 0; i < itemActiveInfos.Length; i++ )
        {
            if ( itemActiveInfos[i] != null && itemActiveInfos[i].buffData != null )
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// obj is the tapped slot parent, matched by reference against itemIconParentArray, and at most
    /// one slot is handled. Taps are ignored while an item is in use or while the stage is not in
    /// the Play state.
    /// </summary>
    public void UseItem(GameObject obj)
    {
        if (_usingItem)
        {
            return;
        }

        if (Singleton<StageManager>.Instance.GetPlayType() != EStagePlayType.Play)
        {
            return;
        }

        for (int i = 0; i < itemIconParentArray.Length; ++i)
        {
            if (itemIconParentArray[i] == obj)
            {
                // An item is usable when the slot has a count or the free item is available, and
                // its icon is not disabled; a count above 0 with a disabled icon does nothing.
                if ((itemActiveInfos[i].count > 0 || IsEnableFreeItem()) && !itemActiveInfos[i].uiIcon.IsDisable())
                {
                    // Item-container buffs are checked first. Rage is refused while its duration
                    // still runs, bomb when there are no target players, and lightning when there
                    // are no target parts, each with a two-second message.
                    if(itemActiveInfos[i].buffData.buffConationerType == BuffContainerType.ItemBuffContainer)
                    {
                        if ( itemActiveInfos[i].buffData.id == Scenario_ItemRage && itemActiveInfos[i].uiIcon.IsDurationTime())
                        {
                            Singleton<UIManager>.Instance.AddInstantMessage(Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(643), 2f);
                            return;
                        }
                        else if (itemActiveInfos[i].buffData.id == Scenario_ItemBomb)
                        {
                            List<DynamicUnit> targetPlayerList = Singleton<StageManager>.Instance.GetTargetPlayerByBomb();
                            if (targetPlayerList.Count == 0)
                            {
                                Singleton<UIManager>.Instance.AddInstantMessage(Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(641), 2f);
                                return;
                            }
                        }
                        else if (itemActiveInfos[i].buffData.id == Scenario_Lightning)
                        {
                            List<Parts> targetPartList = Singleton<StageManager>.Instance.GetTargetPartsByLighting();
                            if (targetPartList.Count == 0)
                            {
                                Singleton<UIManager>.Instance.AddInstantMessage(Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(642), 2f);
                                return;
                            }
                        }
                    }

                    Singleton<StageManager>.Instance.ProcessUseItem(itemActiveInfos[i]);

                    // _usingItem was false on entry and only SetUsingItem changes it, so this
                    // block runs only when SetUsingItem(true) was called during ProcessUseItem.
                    if ( _usingItem == true )
                    {
                        UI_Icon uiIcon = itemActiveInfos[i].uiIcon;

                        // Only non-scenario items get the buff notice.
                        if (IsScenarioItem( itemActiveInfos[i].buffData ) == false )
                        {
                            Singleton<UIManager>.Instance.ShowBuffNotify(itemActiveInfos[i].buffData);
                        }

                        FxBehaviour fx = Singleton<FxManager>.Instance.PlayFx(_buttonFxInfo, uiIcon.transform.position, uiIcon.transform.rotation);

                        if (Singleton<StageManager>.Instance.stageMode == StageMode.CastleDefense)
                        {
                            cCG_SCENARIO_USE_ITEM_REQ useItemReq = new cCG_SCENARIO_USE_ITEM_REQ();
                            // When the free item is available it is spent instead of a count. The
                            // free item's id is sent, the point is set to 0 so IsEnableFreeItem
                            // stops matching a non-zero maximum, and the marker is hidden after
                            // one second.
                            if (IsEnableFreeItem())
                            {
                                if (_mileageFx != null)
                                {
                                    _mileageFx.FxComplete();
                                }
                                useItemReq.usedFreeItemGuid = itemActiveInfos[i].buffData.id;
                                Singleton<PlayDataManager>.Instance.ScenarioBeginStageFreeItemPoint = 0;
                                StartCoroutine(HideFreeItem(1f));
                            }
                            else
                            {
                                // Otherwise the slot's kiosk position is sent and one count is
                                // spent. The new count is written into the inventory entry with
                                // the same id, so a later rebuild reads it.
                                useItemReq.kioskGuid = i + 1; //키오스크 슬롯위치 는 1부터임
                                uiIcon.SetHaveCount(true, --itemActiveInfos[i].count);

                                cItemInfo[] itemInfoList = Singleton<PlayDataManager>.Instance.UserData.scenarioInventoryInfo.scenarioItemInfoList;
                                for (int j = 0; j < itemInfoList.Length; j++)
                                {
                                    if (itemInfoList[j].itemGuid == itemActiveInfos[i].buffData.GetId())
                                    {
                                        itemInfoList[j].itemCount = itemActiveInfos[i].count;
                                        break;
                                    }
                                }
                            }

                            // The request is sent after the local count or free point has already
                            // changed.
                            Singleton<NetManager>.Instance.SendPacket(ePacketOpcode.CG_SCENARIO_USE_ITEM_REQ, ePacketOpcode.GC_SCENARIO_USE_ITEM_RES, useItemReq);

                            // An event is reported only when a non-empty token exists for this
                            // item id.
                            string tokenID = BzAdjustEventToken.GetItemUseTokenByItemId(itemActiveInfos[i].buffData.id);

                            if (!string.IsNullOrEmpty(tokenID))
                            {
                                Benzene.Instance.AdjustEvent(tokenID);
                            }
                        }
                        else
                        {
                            // Outside castle defense only the displayed count is lowered; no
                            // inventory write or request happens here.
                            uiIcon.SetHaveCount(true, --itemActiveInfos[i].count);
                        }

                        // Every filled slot starts a cooldown of its own buff time, not just the
                        // slot that was used.
                        for (int j = 0; j < itemIconParentArray.Length; ++j)
                        {
                            if (itemActiveInfos[j] == null)
                            {
                                continue;
                            }

                            itemActiveInfos[j].uiIcon.PlayRemainCoolTime(itemActiveInfos[j].buffData.time);
                        }

                        if (null != useItemEvent)
                        {
                            useItemEvent();
                        }
                    }
                }
                else if(itemActiveInfos[i].count <= 0 && !itemActiveInfos[i].uiIcon.IsDisable())
                {
                    if (itemActiveInfos[i].uiIcon.IsDurationTime())
                    {
                        Singleton<UIManager>.Instance.AddInstantMessage(Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(643), 2f);
                        return;
                    }
                    // 상점 이동.
                    int nItemId = itemActiveInfos[i].buffData.id;
                    StoreData storeData = Singleton<GameDataManager>.Instance.storeDataHandler.FindMinNumDataByItemID(nItemId);
                    if( storeData != null )
                    {
                        UI_CommonItemPurchase commonItemPurchase = Singleton<UIManager>.Instance.CreateCommonItemPurchase();
                        if( commonItemPurchase != null )
                        {
                            commonItemPurchase.Initialize(storeData);
                        }
                    }
                }

                // Stops after the tapped slot, whether or not its item was used.
                break;
            }
        }
    }

    /// <summary>
    /// WaitForSeconds counts scaled time, so the hide waits longer while time is slowed.
    /// </summary>
    public IEnumerator HideFreeItem(float delay)
    {
        yield return new WaitForSeconds(delay);
        goFreeItem.SetActive(false);
    }


    /// <summary>
    /// True only for item-container buffs whose id is one of the three scenario ids.
    /// </summary>
    public bool IsScenarioItem( BuffData buffData )
    {
        if (buffData.buffConationerType == BuffContainerType.ItemBuffContainer)
        {
            if (buffData.id == Scenario_ItemRage)
            {
                return true;
            }
            else if (buffData.id == Scenario_ItemBomb)
            {
                return true;
            }
            else if (buffData.id == Scenario_Lightning)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Turns each slot parent's BoxCollider on or off; parents without one are left as they are.
    /// </summary>
    public void SetEnableState(bool enableState)
    {
        for (int i = 0; i < itemIconParentArray.Length; ++i)
        {
            BoxCollider boxCollider = itemIconParentArray[i].GetComponent<BoxCollider>();
            if (null != boxCollider)
            {
                boxCollider.enabled = enableState;
            }
        }
    }

    /// <summary>
    /// Maps an item id to its index in scenarioItemIds and returns the slot parent at that index,
    /// or null for an unknown id or a missing parent. It does not check what SetActiveItem actually
    /// put in that slot.
    /// </summary>
    public GameObject GetItemActiveObj( int itemID )
    {
        int itemOrder = -1;

        for( int i = 0; i < scenarioItemIds.Length; ++i )
        {
            if( itemID == scenarioItemIds[i] )
            {
                itemOrder = i;
                break;
            }
        }

        if( itemOrder == -1 || itemOrder >= itemIconParentArray.Length )
        {
            return null;
        }

        return itemIconParentArray[itemOrder];
    }
}
