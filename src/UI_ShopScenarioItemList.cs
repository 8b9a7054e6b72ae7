/*
 * Draws one row for a single item: title, description, icon, lock state with the stage needed to
 * unlock it, and the player's owned count. It adds one purchase slot per store entry, laid out
 * left to right. The first entry's per-unit price becomes the base that every slot compares
 * against to show a discount. Initialize must run before SetItemCount, since it stores the item id
 * that SetItemCount reads.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_ShopScenarioItemList : MonoBehaviour
{
    public float _SlotWidth = 50f;

    public GameObject _GropuLock;
    public UILabel _LabelChapter;

    public UI_ShopScenarioItemSlot _OriginSlot;

    public UITexture _TextureItemIcon;
    public UILabel _LabelTitle;
    public UILabel _LabelContents;
    public UILabelNumeric _LabelItemCount;

    int _itemId;

    void Awake() {
        if ( _OriginSlot.gameObject.activeSelf ) {
            _OriginSlot.gameObject.SetActive(false);
        }
    }

    int GetBasePrice( List<StoreData> storeDataList ) {
        if ( storeDataList == null || storeDataList.Count <= 0 ) {
            return 0;
        }

        // Uses the first entry, which the caller has sorted to the smallest amount; an empty list
        // gives 0.
        return UI_ShopScenarioItemSlot.GetBasePrice( storeDataList[0] );
    }
    
    public void SetItemCount() {
        //체크는 이전과 같이 금방 끝난다.
        int UnlockStageOrder = 0;
        bool lockedItem = isLockedItem(_itemId, out UnlockStageOrder);
        // The owned count is hidden while the item is locked, and it is only read from user data
        // once the item is unlocked.
        _LabelItemCount.gameObject.SetActive( !lockedItem );
        if (!lockedItem) {
            int itemCount = Singleton<PlayDataManager>.Instance.UserData.GetScenarioItemCount(_itemId);
            _LabelItemCount.value = itemCount;
        }
    }

    public void Initialize(List<StoreData> storeDataList) {
        if ( storeDataList == null || storeDataList.Count <= 0 ) {
            return;
        }

        ItemData item = Singleton<GameDataManager>.Instance.itemDataHandler.GetData( storeDataList[0].typeVal1 );
        if (item == null) {
            return;
        }

        _LabelTitle.text = item.name;
        _LabelContents.text = item.explanation;
        _TextureItemIcon.mainTexture = Singleton<UIManager>.Instance.GetItemIconTexture( storeDataList[0].icon, IconSize.S128x128 );
        
        //상점 잠금 체크
        int UnlockStageOrder = 0;
        bool lockedItem = isLockedItem(item.id, out UnlockStageOrder);

        // The label text is set even when the item is unlocked; in that case the stage order
        // formatted into it is 0.
        _LabelChapter.text = string.Format( Singleton<GameDataManager>.Instance.textDataHandler.GetText(10096), UnlockStageOrder );
        _GropuLock.SetActive( lockedItem );

        //현재와 비교하여 할인된 가격으로 표시하도록 한다.
        int basePrice = GetBasePrice( storeDataList );

        for ( int i = 0 ; i < storeDataList.Count ; i++ ) {
            createItemSlot( storeDataList[i], i, lockedItem, basePrice);
        }

        _itemId = item.id;
        SetItemCount();
    }

    /// <summary>
    /// Looks the item up in the tutorial guid table, and the last matching index wins. Indexes 0 to
    /// 2 each map to one tutorial check, and the item stays locked until that tutorial is complete.
    /// Items missing from the table, or found at any other index, are never locked. When locked,
    /// the stage order comes from the parallel ItemTutorialStageOrderNumber array at the same
    /// index.
    /// </summary>
    bool isLockedItem(int itemGuid, out int UnlockStageOrder) {
        UnlockStageOrder = 0;

        int[] itemGuids = Singleton<GameDataManager>.Instance.GameConstant.constantData.Scenario.ItemTutorialItemGuid;
        int itemIndex = -1;
        for (int i = 0; i < itemGuids.Length; i++) {
            if (itemGuid == itemGuids[i]) {
                itemIndex = i;
            }
        }
        if (itemIndex == -1) {
            return false;
        }
        bool lockedItem = false;
        switch (itemIndex) {
            case 0: lockedItem = !Singleton<TutorialManager>.Instance.IsTutorialComplete_InGameItemGuide1(); break;
            case 1: lockedItem = !Singleton<TutorialManager>.Instance.IsTutorialComplete_InGameItemGuide2(); break;
            case 2: lockedItem = !Singleton<TutorialManager>.Instance.IsTutorialComplete_InGameItemGuide3(); break;
        }
        if (lockedItem) {
            UnlockStageOrder = Singleton<GameDataManager>.Instance.GameConstant.constantData.Scenario.ItemTutorialStageOrderNumber[itemIndex];
        }

        return lockedItem;
    }

    public UI_ShopScenarioItemSlot createItemSlot(StoreData data, int slotNum, bool isLocked, int basePrice) {
        if ( data == null ) return null;

        GameObject obj = Instantiate(_OriginSlot.gameObject) as GameObject;

        UI_ShopScenarioItemSlot script = obj.GetComponent<UI_ShopScenarioItemSlot>();
        // The slot info is set before the store data because OnSetShopSlot reads _basePrice and
        // _isLocked.
        script.SetItemSlotInfo(basePrice, isLocked);
        
        script.SetShopSlot(data);

        //하위 슬롯은 따로 처리 중이라서 기본적으로 복사 처리 한다.
        obj.transform.parent = _OriginSlot.transform.parent;
        obj.transform.localPosition = _OriginSlot.transform.localPosition;
        obj.transform.localRotation = _OriginSlot.transform.localRotation;
        obj.transform.localScale = _OriginSlot.transform.localScale;

        Vector3 pos = obj.transform.localPosition;
        // Slots are spaced by _SlotWidth; with 50, the third slot sits 100 units to the right of
        // the template.
        pos.x = pos.x + (_SlotWidth * slotNum);
        obj.transform.localPosition = pos;

        obj.gameObject.SetActive(true);
        
        return script;
    }
}
