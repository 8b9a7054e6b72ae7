/*
 * Pairs one dropped item's data with the seconds it has been active. StageItemBuffSystem adds
 * frame time to elapsedTime and removes the buff once IsFinish returns true. UseSoldierCountBuff
 * adds the item's soldier count to the StageManager singleton. The copy constructor carries over
 * both the data reference and the elapsed time.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemBuff
{
    public DropBoxItemData dropBoxItemData;
    public float elapsedTime;

    public ItemBuff(DropBoxItemData dropBoxItemData)
    {
        this.dropBoxItemData = dropBoxItemData;
        elapsedTime = 0f;
    }

    public ItemBuff(ItemBuff itemBuff)
    {
        dropBoxItemData = itemBuff.dropBoxItemData;
        elapsedTime = itemBuff.elapsedTime;
    }

    public bool IsFinish()
    {
        if (dropBoxItemData == null)
            return false;

        // The test is strict: with durationTime 5, an elapsedTime of 5 is still running, and null
        // data never finishes.
        if (dropBoxItemData.durationTime < elapsedTime)
        {
            return true;
        }
        return false;
    }

    public void UseNormalBuff(UnitBase target)
    {
        if (dropBoxItemData == null)
            return;

        if (target == null)
            return;

        if (dropBoxItemData.itemType != EItemType.Buff)
            return;

        if (dropBoxItemData.itemBuffType != EItemBuffType.None)
            return;
    }

    public void UseSoldierCountBuff()
    {
        if (dropBoxItemData == null)
            return;

        if (dropBoxItemData.itemType != EItemType.Buff)
            return;

        if (dropBoxItemData.itemBuffType != EItemBuffType.SoliderCount)
            return;

        Singleton<StageManager>.Instance.AddSoldierCount(dropBoxItemData.soldierCount);
    }
}
