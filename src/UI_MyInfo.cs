using System.Collections.Generic;

using UnityEngine;

using ProjectA;

/// <summary>
/// Profile picture chooser using a recycling list over the portrait table.
/// </summary>
public class UI_MyInfo : UIBase
{
	public UIDraggablePanel draggablePanelScenario;
	public UIUserPortraitSlot userPortraitSlot;

	private UIUserPortraitSlot _selectedSlot;
	// Request for the row the user picked; kept while that row is scrolled out of view.
	private cCG_CHANGE_USER_PORTRAIT_REQ _selectedRequest;

	private GenericDataHandler<UserPortraitData> _dataTable;
	private readonly List<UIUserPortraitSlot> _userPortraitSlotList = new List<UIUserPortraitSlot>();

	void Awake()
	{
		_dataTable = Singleton<GameDataManager>.Instance.UserPortraitDataHandler;
	}

	void Start()
	{
		draggablePanelScenario.CellPaddingHeight = UIConfig_List.offsetHeight;
		draggablePanelScenario.Init(_dataTable.GetCount(), OnChangeIndex);
		draggablePanelScenario.SetDragAmount(0.0f, 0.0f, false);
	}

	private void OnChangeIndex(UIListItem item, int index)
	{
		// Recycled rows past the end of the table are left untouched.
		if (_dataTable.GetCount() <= index)
			return;

		if (null == item.Target)
			return;

		UIUserPortraitSlot itemSlot = item.Target.GetComponent<UIUserPortraitSlot>();
		if (null == itemSlot)
			return;

		UserPortraitData itemData = _dataTable.GetDataByIndex(index);

		itemSlot.gameObject.SetActive(true);
		itemSlot.SetData(itemData);

		// Until the user picks a row, the row with the user's current portrait is marked; scrolling
		// the marked row back into view marks it again.
		bool isSelected = null == _selectedRequest
			? Singleton<PlayDataManager>.Instance.UserData.userPortraitId == itemData.id
			: _selectedRequest.userPortraitGuid == itemSlot.GetPortraitId();
		itemSlot.objSelectable.SetActive(isSelected);
		if (isSelected)
			_selectedSlot = itemSlot;
		else if (_selectedSlot == itemSlot)
			_selectedSlot = null;
	}

	public void OnSelect(UIUserPortraitSlot slot)
	{
		// Only one row carries the selection mark at a time.
		if (null != _selectedSlot)
		{
			_selectedSlot.objSelectable.SetActive(false);
		}

		slot.objSelectable.SetActive(true);
		_selectedSlot = slot;
		_selectedRequest = new cCG_CHANGE_USER_PORTRAIT_REQ();
		_selectedRequest.userPortraitGuid = slot.GetPortraitId();
	}

	public void OnConfirmImage()
	{
		cCG_CHANGE_USER_PORTRAIT_REQ cCG_CHANGE_USER_PORTRAIT_REQ = _selectedRequest;
		// Without a picked row, the current portrait row is used if it was shown; otherwise nothing
		// is sent.
		if (null == cCG_CHANGE_USER_PORTRAIT_REQ && null != _selectedSlot)
		{
			cCG_CHANGE_USER_PORTRAIT_REQ = new cCG_CHANGE_USER_PORTRAIT_REQ();
			cCG_CHANGE_USER_PORTRAIT_REQ.userPortraitGuid = _selectedSlot.GetPortraitId();
		}

		if (null != cCG_CHANGE_USER_PORTRAIT_REQ)
			Singleton<NetManager>.Instance.SendPacket(ePacketOpcode.CG_CHANGE_USER_PORTRAIT_REQ, ePacketOpcode.GC_CHANGE_USER_PORTRAIT_RES, cCG_CHANGE_USER_PORTRAIT_REQ);
		// The panel closes right after sending, without waiting for the reply.
		Singleton<UIManager>.Instance.DestroyUI(name);
	}

	public void OnClickClose()
	{
		Singleton<UIManager>.Instance.DestroyUI(name);
	}
}
