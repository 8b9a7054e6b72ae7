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

		// The row with the user's current portrait is marked; scrolling it back into view marks it
		// again.
		if (Singleton<PlayDataManager>.Instance.UserData.userPortraitId == itemData.id)
		{
			_selectedSlot = itemSlot;
			_selectedSlot.objSelectable.SetActive(true);
		}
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
	}

	public void OnConfirmImage()
	{
		cCG_CHANGE_USER_PORTRAIT_REQ cCG_CHANGE_USER_PORTRAIT_REQ = new cCG_CHANGE_USER_PORTRAIT_REQ();
		// Needs a selected slot; one is set only if the current portrait row was shown or the user
		// picked a row.
		cCG_CHANGE_USER_PORTRAIT_REQ.userPortraitGuid = _selectedSlot.GetPortraitId();

		Singleton<NetManager>.Instance.SendPacket(ePacketOpcode.CG_CHANGE_USER_PORTRAIT_REQ, ePacketOpcode.GC_CHANGE_USER_PORTRAIT_RES, cCG_CHANGE_USER_PORTRAIT_REQ);
		// The panel closes right after sending, without waiting for the reply.
		Singleton<UIManager>.Instance.DestroyUI(name);
	}

	public void OnClickClose()
	{
		Singleton<UIManager>.Instance.DestroyUI(name);
	}
}
