/*
 * Keeps the list of item buffs active in the stage, and Init must run first to reset that list.
 * UseItemBuff applies a buff-type item and stores it; soldier-count items take effect at once.
 * UpdateItemBuffSystem ages every stored buff and drops the expired ones. UseItemBuffsToNewPlayer
 * passes stored normal buffs flagged for new players to UseNormalBuff with the given target.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class StageItemBuffSystem : MonoBehaviourExtend {

    private StageManager _stageManager;
    private List<ItemBuff> _itemBuffs = new List<ItemBuff>();

    public void Init()
    {
        _stageManager = Singleton<StageManager>.Instance;
        _itemBuffs.Clear();
    }

    public void UpdateItemBuffSystem(float deltaTime)
    {
        var itemBuffsCount = _itemBuffs.Count;
        // Walks backward so RemoveAt does not shift entries not yet visited: with three buffs,
        // removing index 2 still leaves indices 1 and 0 to visit.
        for (var i = itemBuffsCount - 1; i >= 0; --i)
        {
            var itemBuff = _itemBuffs[i];
            itemBuff.elapsedTime += deltaTime;
            if (itemBuff.IsFinish())
            {
                _itemBuffs.RemoveAt(i);
            }
        }
    }

    public void UseItemBuffsToNewPlayer(UnitBase target)
    {
        foreach (ItemBuff itemBuff in _itemBuffs)
        {
            if (itemBuff.dropBoxItemData == null)
                continue;

            if (itemBuff.dropBoxItemData.itemType != EItemType.Buff)
                continue;

            if (itemBuff.dropBoxItemData.itemBuffType != EItemBuffType.None)
                continue;

            if ((itemBuff.dropBoxItemData.effectRangeMask & EItemEffectRangeMask.NewPlayer) != 0)
            {
                itemBuff.UseNormalBuff(target);
            }
        }
    }

    public void UseItemBuff(ItemBuff itemBuff)
    {
        if (itemBuff == null)
            return;

        if (itemBuff.dropBoxItemData == null)
            return;

        if (itemBuff.dropBoxItemData.itemType != EItemType.Buff)
            return;

        if (itemBuff.dropBoxItemData.itemBuffType == EItemBuffType.SoliderCount)
        {
            itemBuff.UseSoldierCountBuff();
        }
        else if (itemBuff.dropBoxItemData.itemBuffType == EItemBuffType.None)
        {
            EItemEffectRangeMask effectRangeMask = itemBuff.dropBoxItemData.effectRangeMask;
            bool launchedFlag = ((effectRangeMask & EItemEffectRangeMask.LaunchedPlayer) != 0);
            bool enemyFlag = ((effectRangeMask & EItemEffectRangeMask.Enemy) != 0);
        }

        // Every Buff-type item is stored, soldier-count ones included, so each stays listed until
        // its duration passes.
        _itemBuffs.Add(itemBuff);
    }

    public ItemBuff[] GetItemBuffs()
    {
        // Returns a new array, so callers cannot change the stored list, though the ItemBuff
        // objects themselves are shared.
        return _itemBuffs.ToArray();
    }
}
