/*
 * Shows one support-item slot on the stage-entry screen. A closed slot shows the chapter that
 * unlocks it, and an open one shows the item's name, icon and owned count. Pressing and releasing
 * shows and hides the StageEnter tooltip and records how long it was held. A short click on an
 * item the player does not own opens the support-item shop. It then fades the StageEnter and
 * StageRanking panels out and back in once the shop stack empties.
 */
using UnityEngine;
using System.Collections;

public class UIStageEnterItemSlot : MonoBehaviour
{
    public UITexture textureItem;
    public UISprite spriteLock;
    public UISprite spriteDisable;
    public UILabel labelItemCount;
    public UILabel labelItemName;
    public UILabel labelUnlockChapter;

    public GameObject fxUnlock;

    int _stageId;
    int _stageOrderId;

    string _tooltipText;

    ItemData _itemData;
    cItemInfo _itemInfo;

    /// <summary>
    /// Holds the press timestamp between OnPressItem and OnReleaseItem, then the hold duration that
    /// OnClickSlot compares.
    /// </summary>
    float _tooltipShownTime;

    /// <summary>
    /// Holds of at least this many seconds count as reading the tooltip, not as a click that opens
    /// the shop.
    /// </summary>
    public float blockShopTime = 0.25f;

    public void SetLock(int index)
    {
        spriteLock.gameObject.SetActive(true);
        labelItemCount.gameObject.SetActive(false);
        labelItemName.gameObject.SetActive(false);
        spriteDisable.gameObject.SetActive(false);

        labelUnlockChapter.gameObject.SetActive(true);

        // The index must be valid for ItemTutorialStageOrderNumber, and SetItemData uses the same
        // index for ItemTutorialItemGuid.
        _stageOrderId = Singleton<GameDataManager>.Instance.GameConstant.constantData.Scenario.ItemTutorialStageOrderNumber[index];
        labelUnlockChapter.text = string.Format(Singleton<GameDataManager>.Instance.textDataHandler.GetText(labelUnlockChapter.GetTextId()), _stageOrderId);
    }

    public void SetItemData(int index, bool opened)
    {
        if(false == opened)
        {
            SetLock(index);
            return;
        }
        
        _stageOrderId = Singleton<GameDataManager>.Instance.GameConstant.constantData.Scenario.ItemTutorialStageOrderNumber[index];        
        _itemData = Singleton<GameDataManager>.Instance.itemDataHandler.GetData(Singleton<GameDataManager>.Instance.GameConstant.constantData.Scenario.ItemTutorialItemGuid[index]);
        // Item info stays null when the item data is missing, and the count then shows as "0".
        _itemInfo = null != _itemData ? Singleton<PlayDataManager>.Instance.UserData.GetScenarioItemInfo(_itemData.id) : null;

        if (null != _itemData)
        {
            labelItemName.text = _itemData.name;
            // Builds the path "5.Textures/3.UI/Icon/128x128/" followed by the item's icon name.
            textureItem.mainTexture = ProjectA.Util.ResourceLoad<Texture2D>(Singleton<GameFramework>.Instance.GetResourceType(), string.Format("{0}/128x128/{1}", "5.Textures/3.UI/Icon", _itemData.icon));
        }

        if (null != _itemInfo)
        {
            labelItemCount.text = _itemInfo.itemCount.ToString();
            // The disable overlay shows when the player owns zero of the item or has no info for
            // it.
            spriteDisable.gameObject.SetActive(0 == _itemInfo.itemCount);
        }
        else
        {
            labelItemCount.text = "0";
            spriteDisable.gameObject.SetActive(true);
        }

        spriteLock.gameObject.SetActive(false);
        labelItemCount.gameObject.SetActive(true);
        labelItemName.gameObject.SetActive(true);
        labelUnlockChapter.gameObject.SetActive(false);
    }

    public void SetTooltipTextId(int textId)
    {
        // A text ID of 0 means no tooltip text, so an empty string is shown on press.
        if (0 == textId)
        {
            _tooltipText = string.Empty;
        }
        else
        {
            _tooltipText = Singleton<GameDataManager>.Instance.textDataHandler.GetText(textId);
        }
    }

    public void OnPressItem()
    {
        UI_StageEnter uiStageEnter = Singleton<UIManager>.Instance.GetUI("StageEnter") as UI_StageEnter;
        if (null == uiStageEnter)
        {
            return;
        }

        uiStageEnter.tooltip.SetText(uiStageEnter.tooltip.transform.parent.gameObject, _tooltipText);
        _tooltipShownTime = Time.realtimeSinceStartup;
    }

    public void OnReleaseItem()
    {
        UI_StageEnter uiStageEnter = Singleton<UIManager>.Instance.GetUI("StageEnter") as UI_StageEnter;
        if (null == uiStageEnter)
        {
            return;
        }

        uiStageEnter.tooltip.Hide();
        // Turns the stored press time into a duration. For example, pressed at 10.0 and released
        // at 10.1 gives 0.1, which is below 0.25, so the click goes on. OnClickSlot sees the
        // duration only if this handler has run first.
        _tooltipShownTime = Time.realtimeSinceStartup - _tooltipShownTime;
    }

    public void OnClickSlot()
    {
        // Three early exits: a long hold, an item already owned, or no item data.
        if(blockShopTime <= _tooltipShownTime)
        {
            return;
        }

        if(null != _itemInfo && 0 < _itemInfo.itemCount)
        {
            return;
        }

        if (null == _itemData)
        {
            return;
        }

        Singleton<UIManager>.Instance.CreateShop(EShopType.SupportItem);
        
        // Fading effect.
        UI_StageEnter stageEnter = Singleton<UIManager>.Instance.GetUI("StageEnter") as UI_StageEnter;
        if (null != stageEnter)
        {
            UIPanel panel = stageEnter.GetComponent<UIPanel>();
            // Any entry UIAlphaProcessor holds for the panel is removed before the new one is
            // added. The values here go 1.0 then 0.0, reversed with 8.0 in CheckCloseShop.
            Singleton<UIAlphaProcessor>.Instance.Remove (stageEnter.gameObject);
            Singleton<UIAlphaProcessor>.Instance.AddUI(panel, 1.0f, 0.0f, 4.0f, null);
        }
        
        UI_StageRanking statgeRanking = Singleton<UIManager>.Instance.GetUI("StageRanking") as UI_StageRanking;
        if (null != statgeRanking)
        {
            UIPanel panel = statgeRanking.GetComponent<UIPanel>();
            Singleton<UIAlphaProcessor>.Instance.Remove (statgeRanking.gameObject);
            Singleton<UIAlphaProcessor>.Instance.AddUI(panel, 1.0f, 0.0f, 4.0f, null);
        }

        // The coroutine runs on this slot, so deactivating or destroying the slot stops it and the
        // panels are not faded back.
        StartCoroutine(CheckCloseShop());
    }

    IEnumerator CheckCloseShop()
    {
        // Polls once per frame until no shop UI remains on the stack.
        while(0 != Singleton<UIManager>.Instance.ShopUIStackCount)
        {
            yield return null;
        }

        UI_StageEnter stageEnter = Singleton<UIManager>.Instance.GetUI("StageEnter") as UI_StageEnter;
        if (null != stageEnter)
        {
            UIPanel panel = stageEnter.GetComponent<UIPanel>();
            Singleton<UIAlphaProcessor>.Instance.Remove (stageEnter.gameObject);
            Singleton<UIAlphaProcessor>.Instance.AddUI(panel, 0.0f, 1.0f, 8.0f, null);
        }

        UI_StageRanking statgeRanking = Singleton<UIManager>.Instance.GetUI("StageRanking") as UI_StageRanking;
        if (null != statgeRanking)
        {
            UIPanel panel = statgeRanking.GetComponent<UIPanel>();
            Singleton<UIAlphaProcessor>.Instance.Remove (statgeRanking.gameObject);
            Singleton<UIAlphaProcessor>.Instance.AddUI(panel, 0.0f, 1.0f, 8.0f, null);
        }
    }
}
