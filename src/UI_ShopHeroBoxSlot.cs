/*
 * A store slot for a ruby-paid defense box. It shows the box count and price, and overlays a
 * disable image when buying would push the held count past the item's maximum. The buy button
 * either explains that limit or opens a confirmation whose callbacks are named by string. A
 * confirmed purchase sends a store purchase request only if the user holds enough ruby.
 */
using UnityEngine;

public class UI_ShopHeroBoxSlot : UI_ShopSlot
{
    [SerializeField]
    public UISprite _imageDisable;
    public UILabel BoxCountLabel;
    public UILabel LabelPrice;

    #region UI CallBack

    protected override void OnSetShopSlot(StoreData storeData)
    {
        BoxCountLabel.text = storeData.number.ToString();
        // Uses thousands separators, so 1500 shows as 1,500; under the #,### pattern a price of 0
        // shows as an empty string.
        LabelPrice.text = string.Format("{0:#,###}", storeData.price);

        UpdateState();
    }

    /// <summary>
    /// Handles only ruby-paid defense boxes. The disable image doubles as the state flag, so it is
    /// current only after UpdateState has run.
    /// </summary>
    public override void OnClickBuy()
    {
        if (_storeData.type != StoreItemType.DefenseBox || _storeData.payment != PaymentType.Ruby)
            return;

        if (_imageDisable.gameObject.activeSelf)
        {
            ItemData itemData = Singleton<GameDataManager>.Instance.itemDataHandler.GetItemData(_storeData.typeVal1);
            string body = Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(37, itemData != null ? itemData.name : string.Empty);// 최대 소지 수 초과 하는 거
            Singleton<UIManager>.Instance.MessageBox(body, false);
        }
        else
        {
            string body = Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(20, _storeData.price, _storeData.name);
            Singleton<UIManager>.Instance.MessageBox(body, gameObject, "OnClickBuyYes", "OnClickBuyCancle", false);
        }
         
    }

    /// <summary>
    /// Ruby is checked here before sending. When it is short, a message box offers
    /// OnClickMoveRubyShop or OnClickBuyCancle, both named by string, so these methods must keep
    /// their names.
    /// </summary>
    private void OnClickBuyYes()
    {
        if (Singleton<PlayDataManager>.Instance.UserData.ruby >= _storeData.price)
        {
            cCG_PURCHASE_STORE_ITEM_REQ packet = new cCG_PURCHASE_STORE_ITEM_REQ();
            packet.storeGuid = _storeData.id;
            Singleton<NetManager>.Instance.SendPacket(ePacketOpcode.CG_PURCHASE_STORE_ITEM_REQ, ePacketOpcode.GC_PURCHASE_STORE_ITEM_RES, packet, true);
        }
        else
        {
            string body = Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(14); //"구매에 필요한 루비가 부족합니다"
            Singleton<UIManager>.Instance.MessageBox(body, gameObject, "OnClickMoveRubyShop", "OnClickBuyCancle", false);
        }
    }

    public void UpdateState()
    {
        this.setActive(checkActive());
    }

    #endregion

    // 구매하려면 최대 용량을 넘어서진 않는지 체크하는 거.
    private bool checkActive()
    {
        // Missing store data or an unknown item both count as not buyable.
        if (_storeData == null)
        {
            return false;
        }

        ItemData itemData = Singleton<GameDataManager>.Instance.itemDataHandler.GetItemData(_storeData.typeVal1);
        if (itemData == null)
        {
            return false;
        }

        //// 현재 가지고 있는 아이템들
        cItemInfo[] items = Singleton<PlayDataManager>.Instance.UserData.scenarioInventoryInfo.scenarioItemInfoList;
        //// 구매하려고 하는 아이템이랑 같은 아이템을 찾는다.
        cItemInfo item = null;
        for (int i = 0; i < items.Length; ++i)
        {
            if (items[i].itemGuid == itemData.id)
            {
                item = items[i];
                break;
            }
        }

        // 그런 아이템이 없으면 살 수 있는 상태.
        if (item == null)
        {
            return true;
        }

        // 구매 했을 경우의 아이템 개수.
        int pluscheck = item.itemCount + _storeData.number;

        // 최대 아이템 카운트를 구매 했을 때의 개수가 초과한다면 못삼.
        if (itemData.max < pluscheck)
        {
            // Example: holding 8 with a box of 5 and max 10 gives 13, which exceeds 10, so the box
            // is not buyable. Holding 5 gives exactly 10, which is allowed.
            return false;
        }

        return true;
    }

    /// <summary>
    /// Inverted: the image marks the unbuyable state, and OnClickBuy reads it back.
    /// </summary>
    private void setActive(bool active)
    {
        _imageDisable.gameObject.SetActive(!active);
    }

    #region Message

    private void OnClickMoveRubyShop()
    {
        Singleton<UIManager>.Instance.CreateShop(EShopType.Ruby);
    }

    private void OnClickBuyCancle()
    {

    }

    #endregion
}
