/*
 * Shows reward slots in a grid, one every delayPopup seconds. CreatePopup queues an item id and an
 * amount, and starts a single coroutine if none is running; the coroutine drains the queue,
 * creating or reusing a slot for each entry. When a slot reports that it is done, it is hidden and
 * pooled while other slots or entries remain, and the last one to finish destroys the whole popup.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UI_RewardPopup : UIBase
{
    class UIRewardData
    {
        public int itemId;
        public int value;
    }
    public UIPanel panel;
    public UIGrid grid;
    public UIRewardSlot prefabRewardSlot;
    public float delayPopup = 0.1f;
    int _depth = 0;
    /// <summary>
    /// Counts slots shown and not yet reported done; zero with an empty queue means the popup can
    /// close.
    /// </summary>
    int _activeCount; 
    Coroutine _createPopupCoroutine;
    Queue<UIRewardData> _rewardDataQueue = new Queue<UIRewardData>();
    Queue<UIRewardSlot> _deactiveQueue = new Queue<UIRewardSlot>();

    public void CreatePopup_Quest(EAchieveRewardType rewardType, int value)
    {
        switch (rewardType)
        {
            case EAchieveRewardType.Gold:
                {
                    CreatePopup(ItemType.Gold, value);
                }
                break;
            case EAchieveRewardType.Ruby:
                {
                    CreatePopup(ItemType.Ruby, value);
                }
                break;
            case EAchieveRewardType.Scroll:
                {
                    CreatePopup(ItemType.Scroll, value);
                }
                break;
            case EAchieveRewardType.ConqPoint:
                {
                    CreatePopup(ItemType.ConqPoint, value);
                }
                break;
            // Title and Item rewards create no slot here.
            case EAchieveRewardType.Title:
            case EAchieveRewardType.Item:
                break;
        }
    }

    public void CreatePopup(ItemType rewardType, int value)
    {
        int itemId = Singleton<GameDataManager>.Instance.itemDataHandler.FindItemGuidByType(rewardType);
        CreatePopup(itemId, value);
    }

    public void CreatePopup(int itemId, int value)
    {
        UIRewardData rewardData = new UIRewardData();
        rewardData.itemId = itemId;
        rewardData.value = value;

        _rewardDataQueue.Enqueue(rewardData);

        if (null == _createPopupCoroutine)
        {
            _createPopupCoroutine = StartCoroutine(UpdateCo());
        }
    }

    IEnumerator UpdateCo()
    {
        // The first slot appears one frame after the first CreatePopup call.
        yield return null;
        while (_rewardDataQueue.Count > 0)
        {
            Create(_rewardDataQueue.Dequeue());
			yield return new WaitForSeconds(delayPopup);
        }
        // Cleared so that the next CreatePopup starts a fresh coroutine.
        _createPopupCoroutine = null;
    }

    void Create(UIRewardData rewardData)
    {
        UIRewardSlot rewardSlot = CreatePrefab();
        if (null == rewardSlot)
        {
            return;
        }

        ++_activeCount;
        // Depth only grows, so each new slot's panel draws above every earlier one.
        ++_depth;
        rewardSlot.panel.depth = panel.depth + _depth;
        rewardSlot.transform.localScale = Vector3.one;
        rewardSlot.transform.localPosition = Vector3.zero;
        rewardSlot.transform.SetAsLastSibling();
        rewardSlot.gameObject.SetActive(true);

        rewardSlot.SetData(rewardData.itemId, rewardData.value);
        rewardSlot.onDestroyEvent = OnNotify_DestroySlot;

        grid.Reposition();
    }

    void OnNotify_DestroySlot(UIRewardSlot rewardSlot)
    {
        --_activeCount;
        // The popup stays open while any slot is still showing or any entry is waiting; the
        // finished slot is then hidden and kept for reuse.
        if (_activeCount > 0 || _rewardDataQueue.Count > 0)
        {
            rewardSlot.gameObject.SetActive(false);
            _deactiveQueue.Enqueue(rewardSlot);
            return;
        }

        Singleton<UIManager>.Instance.DestroyUI("RewardPopup");
    }

    public void SkipRewardSlot()
    {
        Transform tr = grid.GetChild(0);
        if (null != tr)
        {
            UIRewardSlot rewardSlot = tr.GetComponent<UIRewardSlot>();
            if (null != rewardSlot)
            {
                // A pooled slot is not destroyed, so its pending fade is stopped here.
                rewardSlot.StopFade();
                OnNotify_DestroySlot(rewardSlot);
                // When this was the last slot, the popup is being destroyed and the slot was not
                // pooled, so the slot is destroyed here.
                if (!_deactiveQueue.Contains(rewardSlot))
                {
                	GameObject.Destroy(rewardSlot.gameObject);
                }
            }

        }
    }

    private UIRewardSlot CreatePrefab()
    {
        if (_deactiveQueue.Count > 0)
        {
            return _deactiveQueue.Dequeue();
        }

        UIRewardSlot rewardSlot = GameObject.Instantiate(prefabRewardSlot) as UIRewardSlot;
        if (null != rewardSlot)
        {
            rewardSlot.transform.SetParent(grid.transform);
        }
        return rewardSlot;
    }
}
