/*
 * Reveals reward slots in a horizontal scroll view one at a time. The Add methods turn items or
 * defense units into RewardItemData and queue them. Update waits itemCreateStartDelay once, then
 * dequeues one entry every itemCreateinterval, using unscaled time so a paused timescale does not
 * stop it. Each entry fills an unused preset slot or a new prefab copy laid out left to right, and
 * from the fourth slot on the view tweens to keep the newest slot in sight.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UI_RewardItemListView : UIBase
{
    public UIRewardItemSlot prefabRewardItem;
    public UIScrollView scrollView;
    public TweenScrollViewMove tweenScrollMove;
    public UIPanel panel;
    public Transform objScrollRightBound;
    public List<UIRewardItemSlot> rewardSlotList;
    public Action OnClickListener;

    public float slotWidth = 160f;
    public float marginTop = 0;
    public float marginLeft = 0;
	public float offsetX = 0;

    public float itemCreateStartDelay = 4f;
    public float itemCreateinterval = 0.3f;

    Queue<RewardItemData> _itemQueue = new Queue<RewardItemData>();
    bool _play = false;

    /// <summary>
    /// Starts far above any interval, so the first entry appears as soon as the start delay has
    /// passed.
    /// </summary>
    float _elapseTime = 100f;
    /// <summary>
    /// Never reset, so the start delay applies only to the first batch.
    /// </summary>
    float _elapseTimeDelay;
    int _createCount = 0;

	public void AddItem(List<cItemInfo> itemList)
	{
		if (itemList.IsNullOrEmpty())
		{
			return;
		}

		for (int i = 0, max = itemList.Count; i < max; i++)
		{
			cItemInfo findItem = itemList[i];
			if (null == findItem)
			{
				continue;
			}

            AddItem(findItem.itemGuid, findItem.itemCount, RewardItemType.None);
		}
	}

	public void AddItem(cItemInfo[] itemArray)
	{
		if (itemArray.IsNullOrEmpty())
		{
			return;
		}

		for (int i = 0, max = itemArray.Length; i < max; i++)
		{
			cItemInfo findItem = itemArray[i];
			if (null == findItem)
			{
				continue;
			}

			AddItem(findItem.itemGuid, findItem.itemCount, RewardItemType.None);
		}
	}

	public void AddDefUnit(cCastleDefenseUnit[] unitArray)
	{
		if (unitArray.IsNullOrEmpty())
		{
			return;
		}

		for (int i = 0, max = unitArray.Length; i < max; i++)
		{
			cCastleDefenseUnit unit = unitArray[i];
			// Each unit in the array is queued as a single unit with count 1.
			AddDefUnit(unit.unitNo, 1, RewardItemType.None);
		}
	}

    public void AddItem(int itemID, int count, RewardItemType reason = RewardItemType.None)
    {
        RewardItemData rewardData = new RewardItemData();
        rewardData.itemID = 0;
        rewardData.count = count;
        rewardData.type = RewardType.Item;
        rewardData.reason = reason;
        rewardData.itemData = Singleton<GameDataManager>.Instance.itemDataHandler.GetData(itemID);
        _itemQueue.Enqueue(rewardData);
        _play = true;
    }

	public void AddDefUnit(int charID, int count, RewardItemType reason = RewardItemType.None)
	{
		RewardItemData rewardData = new RewardItemData();
		rewardData.itemID = charID;
		rewardData.count = count;
		rewardData.type = RewardType.DefUnit;
		rewardData.reason = reason;
		rewardData.defUnitData = Singleton<GameDataManager>.Instance.DefUnitDataHandler.GetData(charID);
		_itemQueue.Enqueue(rewardData);
		_play = true;
	}

    void Update()
    {
        if (!_play)
        {
            return;
        }

        _elapseTimeDelay += Time.unscaledDeltaTime;
        if (_elapseTimeDelay < itemCreateStartDelay)
        {
            return;
        }

        _elapseTime += Time.unscaledDeltaTime;
        if (_elapseTime < itemCreateinterval)
        {
            return;
        }

        // Resetting here spaces entries by the interval; after the queue empties, a later entry
        // also waits a full interval, because the timer starts again from zero.
        _elapseTime = 0f;

        // The queue holds an entry here, because _play is set only on enqueue and is cleared once
        // the queue is empty.
        CrateItem(_itemQueue.Dequeue());

        if (_itemQueue.Count <= 0)
        {
            _play = false;
            _elapseTime = 0f;
        }
    }

    void CrateItem(RewardItemData rewardData)
    {
		// X steps by slot width plus offsetX; with slotWidth 160, offsetX 0 and marginLeft 0, the
		// third slot (_createCount 2) sits at 320.
		Vector3 pos = new Vector3(marginLeft + (slotWidth + offsetX) * _createCount, marginTop);
        // A reused preset slot keeps its own position; only new prefab copies are moved to pos.
        UIRewardItemSlot createItem = FindEmptySlot();
        if (null == createItem)
        {
            createItem = GameObject.Instantiate(prefabRewardItem) as UIRewardItemSlot;
            createItem.transform.SetParent(scrollView.transform);
            createItem.transform.localScale = Vector3.one;
            createItem.transform.localPosition = pos;
            createItem.gameObject.SetActive(true);
        }
        
        createItem.SetData(rewardData);
        ++_createCount;

        float posRight = pos.x + slotWidth * 0.5f;
        // In the example above, that slot's right edge is 400, past 360, so the scroll bound moves
        // to 437.
        if (posRight >= 360f)
        {
            objScrollRightBound.localPosition = new Vector3(posRight + 37f, 0f);
        }

        // Scrolling starts with the fourth slot.
        if (_createCount > 3)
        {
            MoveScroll(createItem.transform);
        }
    }

    UIRewardItemSlot FindEmptySlot()
    {
        if (rewardSlotList.IsNullOrEmpty())
        {
            return null;
        }

        for (int i = 0; i < rewardSlotList.Count; ++i )
        {
            UIRewardItemSlot rewardItem = rewardSlotList[i];
            if (null == rewardItem)
            {
                continue;
            }

            // A slot with no data is free to take the next reward.
            if (null == rewardItem.data)
            {
                return rewardItem;
            }
        }

        return null;
    }

    void MoveScroll(Transform transItem)
    {
        // Tweens the scroll view by the gap between its right edge and the new slot's centre, less
        // half a slot plus 42.5 units; with slotWidth 160 that comes to 122.5.
        float scrollViewPosR = scrollView.GetViewRight();
        float delta = scrollViewPosR - transItem.localPosition.x;

        tweenScrollMove.from = scrollView.transform.localPosition;
        tweenScrollMove.to = tweenScrollMove.from;
        tweenScrollMove.to.x += delta;
        tweenScrollMove.to.x -= (slotWidth * 0.5f + 42.5f);

        tweenScrollMove.ResetToBeginning();
        tweenScrollMove.PlayForward(0f);
    }

    public void OnClick()
    {
        if (OnClickListener != null)
        {
            OnClickListener();
        }
    }
}
