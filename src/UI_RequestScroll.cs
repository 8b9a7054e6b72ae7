/*
 * Lists the player's Facebook friends in a recycled scroll view and sends a scroll request for
 * each friend the player ticks. UpdateFriendList copies the friend list from NetDataManager, sorts
 * it and gives the scroll view the cell count. The view then calls OnNotify_ChangeIndex to fill
 * each slot it shows. Ticks come back through OnNotify_ChangeToggle into _selectFriendDict, which
 * enables the request button and drives OnRequestScroll. RefreshUI and OnRequestScrollResOk both
 * rebuild the list through UpdateFriendList.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_RequestScroll : UIBase
{
	public UIButton rqeuestButton;
	public UIDraggablePanel scrollView;
	public UIRequestScrollSlot friendSlot;
	
	List<cFacebookFriendInfo> _friendInfoList = new List<cFacebookFriendInfo>();
	/// <summary>
	/// Keyed by userIdx and holding only true values, since unticking removes the key; it is never
	/// cleared on rebuild, so ticks survive list refreshes.
	/// </summary>
	Dictionary<long, bool> _selectFriendDict = new Dictionary<long, bool>();

	void Start()
	{
		// Until a friend list response exists, both Start and UpdateFriendList return early and
		// the scroll view is left uninitialised.
		if(null == Singleton<NetDataManager>.Instance.Friend.facebookFriendListRes)
			return;	

		UpdateFriendList();
	}

	void UpdateFriendList()
	{
		if(null == Singleton<NetDataManager>.Instance.Friend.facebookFriendListRes)
			return;

		_friendInfoList.Clear();
		for(int i = 0; i < Singleton<NetDataManager>.Instance.Friend.facebookFriendListRes.facebookFriendInfoList.Length; ++i)
		{
			_friendInfoList.Add(Singleton<NetDataManager>.Instance.Friend.facebookFriendListRes.facebookFriendInfoList[i]);
		}
		// Friends with more remaining seconds come first, and ties go by ascending userIdx, so a
		// friend with 300 s sorts before one with 0 s.
		_friendInfoList.Sort(CompareFrendListByScore);

		// The template slot is hidden; the visible rows are the items the scroll view passes to
		// OnNotify_ChangeIndex.
		friendSlot.gameObject.SetActive(false);
		scrollView.CellPaddingHeight = UIConfig_List.offsetHeight;
		scrollView.Init(_friendInfoList.Count, OnNotify_ChangeIndex);
		scrollView.SetDragAmount(0f, 0f, false);
	}

	public void OnRequestScroll()
	{
		// Sends one packet per ticked friend. requestScrollCount rises before each send, so it
		// counts requests sent rather than confirmed, and the selection is left in place.
		foreach(KeyValuePair<long, bool> select in _selectFriendDict)
		{
			if(false == select.Value)
				continue;

			Singleton<NetDataManager>.Instance.Friend.requestScrollCount++;
			cCG_FACEBOOK_FRIEND_REQUEST_SCROLL_REQ request = new cCG_FACEBOOK_FRIEND_REQUEST_SCROLL_REQ();
			request.friendUserIdx = select.Key;
			Singleton<NetManager>.Instance.SendPacket(ePacketOpcode.CG_FACEBOOK_FRIEND_REQUEST_SCROLL_REQ, ePacketOpcode.GC_FACEBOOK_FRIEND_REQUEST_SCROLL_RES, request, false);
		}
	}

	public void OnRequestScrollResOk()
	{
		UpdateFriendList();
	}

	public void OnClose()
	{
		Singleton<UIManager>.Instance.DestroyUI("RequestScroll");
	}

	public void OnClickRefresh()
	{
		cCG_FACEBOOK_FRIEND_LIST_REQ request = new cCG_FACEBOOK_FRIEND_LIST_REQ();
		request.forceRefresh = true;
		Singleton<NetManager>.Instance.SendPacket(ePacketOpcode.CG_FACEBOOK_FRIEND_LIST_REQ, ePacketOpcode.GC_FACEBOOK_FRIEND_LIST_RES, request, true);
	}

	public void RefreshUI()
	{
		UpdateFriendList();
	}

	public void OnNotify_ChangeIndex(UIListItem item, int index)
	{		
		UIRequestScrollSlot requestSlot = item.Target.GetComponent<UIRequestScrollSlot>();
		if(null == requestSlot)			
			return;

		// When no friend matches the index, the slot is filled with null and its listener removed,
		// so a blank slot cannot change the selection.
		cFacebookFriendInfo indexInfo = _friendInfoList.FindItem_Index(index);
		if (null != indexInfo)
		{
			// The stored tick is reapplied each time a recycled slot is bound, so a slot shows the
			// right state for whichever friend it now holds.
			bool isSelect = IsSelected(indexInfo.userIdx);
			requestSlot.OnChangeToggleValueListener = OnNotify_ChangeToggle;
			requestSlot.SetData(index, indexInfo);
			requestSlot.SetSelect(isSelect);
		}
		else
		{
			requestSlot.OnChangeToggleValueListener = null;
			requestSlot.SetData(index, null);
		}
	}

	public int CompareFrendListByScore( cFacebookFriendInfo info1, cFacebookFriendInfo info2)
    {
        // Returns 1 when info1 has fewer remaining seconds, placing it later; this reverses the
        // usual order, giving a descending sort.
        if (info1.remainingSecsForRequestingScroll < info2.remainingSecsForRequestingScroll)
            return 1;

        if (info1.remainingSecsForRequestingScroll > info2.remainingSecsForRequestingScroll)
            return -1;

        return info1.userIdx.CompareTo(info2.userIdx);
    }
	
	public void OnNotify_ChangeToggle(cFacebookFriendInfo info, bool select)
	{
		// Ticking stores true and unticking removes the key, so the dictionary count is the number
		// of friends selected.
		if(true == select)
			_selectFriendDict[info.userIdx] = select;
		else if(true == _selectFriendDict.ContainsKey(info.userIdx))
			_selectFriendDict.Remove(info.userIdx);

		// The request button is enabled only while at least one friend is selected.
		rqeuestButton.isEnabled = _selectFriendDict.Count > 0;
	}

	public bool IsSelected(long userIdx)
	{
		bool isSelect = false;
		// A friend missing from the dictionary reads as not selected.
		if(false == _selectFriendDict.TryGetValue(userIdx, out isSelect))
		{
			return false;
		}

		return isSelect;
	}
}
