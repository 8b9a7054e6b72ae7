/*
 * Shows a stage's free-item progress: play-count pips and a label, a lock image or a notification,
 * an unlock hint label and a row of item slots copied from a template. Init stores the stage and
 * unlock info, then InitItem calls SetContentsOpenData to compute the open flags and the
 * just-unlocked, just-filled and earned-point states from game constants, play data and network
 * data. InitPlayCount reads those flags, so it must run after InitItem. On a result screen, newly
 * gained states start unshown so ShowFreeItemPointAdd, ShowFreeItemFulled and ShowUnlockFreeItemFx
 * can reveal them later with effects, each at most once.
 */
using UnityEngine;
using System.Collections;

public class UIFreeItemGroup : MonoBehaviour
{
    public UISprite spriteFreeItemLockImg;
    public UISprite[] spritePlayCountArray;
    public GameObject groupFreeItemGauge;

    public UILabel labelFreeItemUnlock;
    public UILabel labelPlayCount;

    public UIStageEnterItemSlot itemSlot;
    public int itemSlotCount = 3;
    public float itemSlotInterval = 117;

    public int closedItemStartX;
    public int closedItemSlotInterval;
    public bool hideWhenDisabled;

    public GameObject groupFreeNotify;

    public GameObject fxFreeItemFull;
    public GameObject fxFreeItemOpen;

    public GameObject fxFreeItemPoint;

    /// <summary>
    /// Tooltip text ids by slot index; slots beyond its length keep their existing tooltip.
    /// </summary>
    [HideInInspector]
    public int[] itemTooltipArray;
    bool _justFulled;
    bool _justUnlocked;

    bool _stageResult;

    /// <summary>
    /// Pip index of a point earned on this result, or -1 when none was earned.
    /// </summary>
    int _freeItemPointIndex = -1;

    bool _freeItemAddComplete;
    bool _freeItemFulledComplete;

    UIStageEnterItemSlot[] _itemSlotArray;
    StageData _stageData;
    cUnlockedStageInfo _unlockedStageInfo;

    ContentsOpenData _contentsOpenData;

    /// <summary>
    /// Flags set by SetContentsOpenData: which item slots have finished their tutorial, whether the
    /// free-item feature is open and whether the point gauge is full.
    /// </summary>
    public class ContentsOpenData
    {
        public bool[] itemSlotArray;
        public bool contentsOpened;
        public bool freeItemAvailable;
    }
    public void Init(StageData stageData, cUnlockedStageInfo unlockedStageInfo, bool stageResult)
    {
        _stageData = stageData;
        _unlockedStageInfo = unlockedStageInfo;
        _stageResult = stageResult;

        InitItem();

        InitPlayCount();

        // Hides the newly earned pip and shows one less. For example, 3 points with 5 pips shows
        // "2 / 5" with the third pip hidden until ShowFreeItemPointAdd reveals it.
        if (_freeItemPointIndex != -1)
        {
            spritePlayCountArray[_freeItemPointIndex].gameObject.SetActive(false);
            labelPlayCount.text = string.Format("{0} / {1}", _unlockedStageInfo.freeItemPoint - 1, spritePlayCountArray.Length);
        }
    }

    void InitPlayCount()
    {
        // Reads _contentsOpenData, so InitItem must have run first.
        if (!_contentsOpenData.contentsOpened)
            labelPlayCount.gameObject.SetActive(false);

        if (_unlockedStageInfo != null)
        {
            for (int i = 0; i < spritePlayCountArray.Length; i++)
            {
                // Pips below the point count are shown: 2 points with 5 pips shows the first two.
                spritePlayCountArray[i].gameObject.SetActive(_unlockedStageInfo.freeItemPoint > i);
            }
            labelPlayCount.text = string.Format("{0} / {1}", _unlockedStageInfo.freeItemPoint, spritePlayCountArray.Length);
        }
        else
        {
            for (int i = 0; i < spritePlayCountArray.Length; i++)
            {
                spritePlayCountArray[i].gameObject.SetActive(false);
            }
            labelPlayCount.text = string.Format("0 / {0}", spritePlayCountArray.Length);
        }
    }

    /// <summary>
    /// Relies on InitItem having built _itemSlotArray.
    /// </summary>
    public void ResetItemSlot()
    {
        for (int i = 0; i < itemSlotCount; i++)
        {
            _itemSlotArray[i].SetItemData(i, _contentsOpenData.itemSlotArray[i]);
        }
    }

    void InitItem()
    {
        SetContentsOpenData();

        if (hideWhenDisabled && !_contentsOpenData.contentsOpened)
        {
            gameObject.SetActive(false);
        }
        else
        {
            gameObject.SetActive(true);
        }

        // A feature unlocked by this very clear starts hidden so ShowUnlockFreeItemFx can bring it
        // in.
        if (_contentsOpenData.contentsOpened && _justUnlocked)
        {
            gameObject.SetActive(false);
        }

        // A gauge filled on this play keeps the lock shown and the notification hidden until
        // UpdateFreeItemUnlock swaps them.
        if (_contentsOpenData.freeItemAvailable && _justFulled)
        {
            spriteFreeItemLockImg.gameObject.SetActive(true);
            groupFreeNotify.gameObject.SetActive(false);
        }
        else
        {
            spriteFreeItemLockImg.gameObject.SetActive(!_contentsOpenData.freeItemAvailable);
            groupFreeNotify.gameObject.SetActive(_contentsOpenData.freeItemAvailable);
        }


        labelFreeItemUnlock.gameObject.SetActive(!_contentsOpenData.contentsOpened);
        if (!_contentsOpenData.contentsOpened)
        {
            // The hint text is a format string that receives the stage order which unlocks the
            // feature.
            labelFreeItemUnlock.text = string.Format(Singleton<GameDataManager>.Instance.textDataHandler.GetText(labelFreeItemUnlock.GetTextId(), 
                Singleton<GameDataManager>.Instance.GameConstant.constantData.Scenario.FreeItemUnlockStageOrderNumber));
        }

        // Without a template slot no slots are built, and _itemSlotArray stays null.
        if (null == itemSlot)
            return;

        Vector3 firstPosition = itemSlot.transform.localPosition;

        _itemSlotArray = new UIStageEnterItemSlot[itemSlotCount];
        // The template is slot 0. Copies share its parent and sit itemSlotInterval apart on x, so
        // with 117 slot 2 lands 234 to the right.
        _itemSlotArray[0] = itemSlot;
        for (int i = 1; i < itemSlotCount; i++)
        {
            _itemSlotArray[i] = Instantiate(itemSlot) as UIStageEnterItemSlot;
            _itemSlotArray[i].transform.parent = itemSlot.transform.parent;
            _itemSlotArray[i].transform.localScale = Vector3.one;
            _itemSlotArray[i].transform.localPosition = firstPosition + new Vector3(i * itemSlotInterval, 0, 0);
        }

        for (int i = 0; i < itemSlotCount; i++)
        {
            _itemSlotArray[i].SetItemData(i, _contentsOpenData.itemSlotArray[i]);
            if (itemTooltipArray != null && itemTooltipArray.Length > i)
            {
                _itemSlotArray[i].SetTooltipTextId(itemTooltipArray[i]);
            }
        }
    }
    void SetContentsOpenData()
    {
        StageData stageData = Singleton<GameDataManager>.Instance.StageTable.GetData(Singleton<PlayDataManager>.Instance.LatestUnlockedStage.stageGuid);

        int lastStageOrder = 0;

        // lastStageOrder is the latest unlocked stage's order if that stage was cleared, otherwise
        // the order of the stage one before it, else 0. For example, a latest unlocked order of 5
        // not yet cleared gives 4.
        if (stageData != null)
        {
            cUnlockedStageInfo info = Singleton<PlayDataManager>.Instance.GetUnlockedStageInfo(stageData.id);
            if (info != null && info.bestClearingTypeEver != Protocol.ClearingType.None)
            {
                lastStageOrder = stageData.orderId;
            }
            else if (stageData.orderId > 1)
            {
                StageData lastStage = Singleton<GameDataManager>.Instance.StageTable.GetStageData_OrderID(stageData.orderId - 1);
                if (lastStage != null)
                {
                    lastStageOrder = lastStage.orderId;
                }
                else
                {
                    lastStageOrder = 0;
                }
            }
            else
            {
                lastStageOrder = 0;
            }
        }

        _contentsOpenData = new ContentsOpenData();

        _contentsOpenData.itemSlotArray = new bool[itemSlotCount];

        int completeStageOrderId = Singleton<PlayDataManager>.Instance.UserData.tutorialCompleteStageOrderId;

        for (int i = 0; i < itemSlotCount; i++)
        {
            // Slot i opens once its tutorial stage order is at or below the completed tutorial
            // order; the constant array needs at least itemSlotCount entries.
            _contentsOpenData.itemSlotArray[i] = (Singleton<GameDataManager>.Instance.GameConstant.constantData.Scenario.ItemTutorialStageOrderNumber[i] <= completeStageOrderId);
        }

        _contentsOpenData.contentsOpened = (Singleton<GameDataManager>.Instance.GameConstant.constantData.Scenario.FreeItemUnlockStageOrderNumber <= lastStageOrder);
        // On the unlock stage itself, openness instead follows whether this stage was ever
        // cleared. justUnlocked is set when the finish response reports a clear while
        // ScenarioBeginStageBestClear is 0.
        if (_stageData != null && _stageData.orderId == Singleton<GameDataManager>.Instance.GameConstant.constantData.Scenario.FreeItemUnlockStageOrderNumber)
        {
            if (_unlockedStageInfo != null)
            {
                _contentsOpenData.contentsOpened = (0 != _unlockedStageInfo.bestClearingTypeEver);
            }
            _justUnlocked = (Singleton<NetDataManager>.Instance.Scenario.scenarioFinishStageRes != null && Singleton<NetDataManager>.Instance.Scenario.scenarioFinishStageRes.clearingType != 0 && 0 == Singleton<PlayDataManager>.Instance.ScenarioBeginStageBestClear);
        }
           
        // An earned point is found by comparing against ScenarioBeginStageFreeItemPoint: going
        // from 2 to 3 gives index 2, the third pip.
        _freeItemPointIndex = _stageResult && _unlockedStageInfo != null && (Singleton<PlayDataManager>.Instance.ScenarioBeginStageFreeItemPoint < _unlockedStageInfo.freeItemPoint) ? _unlockedStageInfo.freeItemPoint - 1 : -1;
        _contentsOpenData.freeItemAvailable = (_unlockedStageInfo != null) && Singleton<GameDataManager>.Instance.GameConstant.constantData.Scenario.MaxFreeItemPoint == _unlockedStageInfo.freeItemPoint;
        // justFulled needs a full gauge now and a ScenarioBeginStageFreeItemPoint that was neither
        // full nor 0.
        _justFulled = _contentsOpenData.freeItemAvailable && Singleton<NetDataManager>.Instance.Scenario.scenarioFinishStageRes != null && Singleton<PlayDataManager>.Instance.ScenarioBeginStageFreeItemPoint != Singleton<GameDataManager>.Instance.GameConstant.constantData.Scenario.MaxFreeItemPoint && Singleton<PlayDataManager>.Instance.ScenarioBeginStageFreeItemPoint != 0;
    }

    public UIStageEnterItemSlot GetItemSlot(int index)
    {
        if (_itemSlotArray == null)
            return null;

        // An index outside 0 to itemSlotCount - 1 throws.
        return _itemSlotArray[index];
    }

    public void SetPlayCount(int count)
    {
        for (int i = 0; i < spritePlayCountArray.Length; i++)
        {
            spritePlayCountArray[i].gameObject.SetActive(i < count);
        }

        labelPlayCount.text = string.Format("{0} / {1}", count, spritePlayCountArray.Length);
        // Only the flag changes here; the lock and notification visuals are left as they are.
        _contentsOpenData.freeItemAvailable = (Singleton<GameDataManager>.Instance.GameConstant.constantData.Scenario.MaxFreeItemPoint == count);
    }

    public bool IsContentsOpened()
    {
        return _contentsOpenData.contentsOpened;
    }

    public void ShowFreeItemPointAdd()
    {
        if (_freeItemPointIndex == -1)
            return;

        if (_freeItemAddComplete)
            return;

        // The flag is never reset, so this effect plays at most once per component.
        _freeItemAddComplete = true;
        spritePlayCountArray[_freeItemPointIndex].gameObject.SetActive(true);
        labelPlayCount.text = string.Format("{0} / {1}", _unlockedStageInfo.freeItemPoint, spritePlayCountArray.Length);

        if (fxFreeItemPoint != null)
        {
            // The effect is reparented onto the new pip and centred on it.
            fxFreeItemPoint.transform.parent = spritePlayCountArray[_freeItemPointIndex].transform;
            fxFreeItemPoint.transform.localScale = Vector3.one;
            fxFreeItemPoint.transform.localPosition = Vector3.zero;
            fxFreeItemPoint.gameObject.SetActive(true);
        }
    }

    public void ShowFreeItemFulled()
    {
        if (_justFulled == false)
            return;

        if (_freeItemFulledComplete)
            return;

        _freeItemFulledComplete = true;

        if (null != fxFreeItemFull)
        {
            fxFreeItemFull.SetActive(true);
        }

        // The lock hides after 0.1 s and the notification shows 0.55 s later, 0.65 s in all, in
        // scaled time.
        StartCoroutine(UpdateFreeItemUnlock());
    }

    IEnumerator UpdateFreeItemUnlock()
    {
        yield return new WaitForSeconds(0.1f);

        spriteFreeItemLockImg.gameObject.SetActive(false);

        yield return new WaitForSeconds(0.55f);

        groupFreeNotify.gameObject.SetActive(true);
    }

    public void ShowUnlockFreeItemFx()
    {
        if (_justUnlocked == false)
            return;

        if (null != fxFreeItemOpen)
        {
            fxFreeItemOpen.SetActive(true);
        }

        // Re-shows the group that InitItem hid on unlock.
        gameObject.SetActive(true);
    }
}
