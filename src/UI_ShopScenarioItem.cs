/*
 * Builds the support-item shop page. It collects SupportItem store entries whose typeVal1 is
 * listed in _EnableItemCode, groups them by that code and sorts each group by amount. It then
 * creates one row per group by cloning the hidden _OriginList template. Rows are stacked downward
 * by _SlotHeight and kept in _itemList, so resetItemCount can later refresh every row's owned
 * count.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_ShopScenarioItem : UI_SubShopBase
{
    public UI_ShopScenarioItemList _OriginList;
    
    public int[] _EnableItemCode;

    public float _SlotHeight = 50;

    List<UI_ShopScenarioItemList> _itemList = new List<UI_ShopScenarioItemList>();

    public UI_ShopScenarioItem()
        : base(EShopType.SupportItem) {
    }

    public void Awake() {
        // The template is hidden first so it never shows as a row of its own; each clone is
        // activated only after its setup.
        if (_OriginList.gameObject.activeSelf) {
            _OriginList.gameObject.SetActive(false);
        }

        Initialize();
    }

    public void Initialize() {
        Dictionary<int, List<StoreData>> dataList = getStoreDataList();
        // num counts only created rows, so a skipped group leaves no gap. With _SlotHeight 50, the
        // third row sits 100 units below the template.
        int num = 0;
        foreach (List<StoreData> list in dataList.Values) {
            bool created = createItemList(list, num);
            if (created) {
                ++num;
            }
        }
        UpdateMainBack();

        Singleton<UIManager>.Instance.DestroyUI("CommonItemPurchase");
    }

    public void resetItemCount() {
        for (int i = 0; i < _itemList.Count; i++) {
            _itemList[i].SetItemCount();
        }
    }

    bool createItemList(List<StoreData> dataList, int slotNumber) {
        if (dataList == null || dataList.Count <= 0) return false;

        GameObject obj = Instantiate(_OriginList.gameObject) as GameObject;
        UI_ShopScenarioItemList itemList = obj.GetComponent<UI_ShopScenarioItemList>();

        obj.transform.parent = _OriginList.transform.parent;
        obj.transform.localPosition = _OriginList.transform.localPosition;
        obj.transform.localRotation = _OriginList.transform.localRotation;
        obj.transform.localScale = _OriginList.transform.localScale;

        Vector3 pos = _OriginList.transform.localPosition;
        pos.y = pos.y - (_SlotHeight * slotNumber);
        obj.transform.localPosition = pos;

        // The row's content is filled while the clone is still inactive, and only then is the row
        // shown.
        itemList.Initialize(dataList);

        obj.SetActive(true);

        _itemList.Add(itemList);
        return true;
    }
    
    Dictionary<int, List<StoreData>> getStoreDataList() {
        List<StoreData> dataList = Singleton<GameDataManager>.Instance.storeDataHandler.GetDataList();

        //모든 아이템 리스트를 값으로 묶어서 가짐 ( 나중에 아이템이 추가됨에 따라서 코드 묶을 변경 될 경우 대비 )
        Dictionary<int, List<StoreData>> allItemDataList = new Dictionary<int, List<StoreData>>();

        for (int i = 0; i < dataList.Count; i++) {
            //상점에 스킬 항목이 아니면(소모품) 스킵
            if (dataList[i].type != StoreItemType.SupportItem) {
                continue;
            }

            // An entry passes only if its typeVal1 matches some code in _EnableItemCode, so an
            // empty array hides every entry.
            bool IsSkip = true; //개별 수량 기본적으로 리스트에서 스킵 처리

            //리스트에 있는 아이템 일때만 상점에 표시
            for (int x = 0; x < _EnableItemCode.Length; x++) {
                if (_EnableItemCode[x] == dataList[i].typeVal1) {
                    IsSkip = false;
                }
            }


            // 원하는 아이템만
            if (IsSkip) {
                continue;
            }
            
            List<StoreData> itemDataList;
            if (!allItemDataList.TryGetValue(dataList[i].typeVal1, out itemDataList)) {
                itemDataList = new List<StoreData>();
                allItemDataList.Add(dataList[i].typeVal1, itemDataList );
            }

            //다른 스킬에 비해, 특정 스킬의 수량 리스트
            itemDataList.Add(dataList[i]);
        }

        //스킬 리스트 정렬을 수량에 따라서
        foreach (List<StoreData> itemDataList in allItemDataList.Values) {
            // Ascending order puts the smallest pack first, and UI_ShopScenarioItemList takes that
            // entry's per-unit price as its base price.
            itemDataList.Sort((X, Y) => {
                return X.number.CompareTo( Y.number );
            });
        }

        return allItemDataList;
    }
}
