/*
 * Passes when the player uses an item, or when there is no item to use. HasItem asks the
 * ItemActive UI whether it holds an item, and reports none when that UI is missing, so the
 * condition then passes at once. A useItemEvent latches the flag, and the handler unsubscribes
 * right away.
 */
using UnityEngine;

public class TutorialConditionUseItem : TutorialCondition
{
    private bool sucess;

    public override void Init()
    {
        this.AddEvent();
    }

    public override bool UpdateCondition()
    {
        // Example: with an empty item slot, HasItem is false, so this returns true even though no
        // item was used.
        return !this.HasItem() || this.sucess;
    }

    private bool HasItem()
    {
        return !(null == Singleton<UIManager>.Instance.GetUI("ItemActive")) && Singleton<UIManager>.Instance.GetUI<UI_ItemActive>("ItemActive").HasItem();
    }

    private void OnNotify_UseItem()
    {
        this.sucess = true;
        // Once the flag is latched, later uses add nothing, so the handler detaches itself.
        this.RemoveEvent();
    }

    private void AddEvent()
    {
        if (!Singleton<UIManager>.IsExistInstance())
        {
            return;
        }
        if (Singleton<UIManager>.Instance.GetUI("ItemActive") == null)
        {
            return;
        }
        Singleton<UIManager>.Instance.GetUI<UI_ItemActive>("ItemActive").useItemEvent -= this.OnNotify_UseItem;
        Singleton<UIManager>.Instance.GetUI<UI_ItemActive>("ItemActive").useItemEvent += this.OnNotify_UseItem;
    }

    private void RemoveEvent()
    {
        if (!Singleton<UIManager>.IsExistInstance())
        {
            return;
        }
        if (Singleton<UIManager>.Instance.GetUI("ItemActive") == null)
        {
            return;
        }
        Singleton<UIManager>.Instance.GetUI<UI_ItemActive>("ItemActive").useItemEvent -= this.OnNotify_UseItem;
    }

    private void OnDestroy()
    {
        this.RemoveEvent();
    }
}
