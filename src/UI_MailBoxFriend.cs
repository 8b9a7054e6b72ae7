/*
 * Shows the friend mail tab as a scrolling column of slot objects cloned from a template and
 * reused. OnEnable calls OnMailBoxFriend, which hides every existing slot, fetches the friend mail
 * array and hands each entry to SetMailBoxFriendSlot. That method either clones a new slot through
 * CreateMailBoxFriendSlot or reactivates and refills one already in the pool.
 * OnAllReceiveMailBoxFriend then asks each visible slot to claim its mail.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_MailBoxFriend : UIBase
{
	public GameObject originUI_MailBoxFriendSlot;
	public UILabel labelRemainMailCount;
	public GameObject noMailFriendNotify;
	public GameObject objectAllReciveButton;

	/// <summary>
	/// Pooled slots in creation order, with slot i at index i. The list only grows, and slots past
	/// the current mail count are hidden rather than destroyed.
	/// </summary>
	private List<UI_MailBoxFriendSlot> _mailBoxFriendSlotList = new List<UI_MailBoxFriendSlot>();

	void OnEnable()
	{
		OnMailBoxFriend();	
	}
	
	private UI_MailBoxFriendSlot CreateMailBoxFriendSlot(int slotNum, MailInfo mailInfo)
	{
		GameObject newMailBoxFriendSlotObject = Instantiate(originUI_MailBoxFriendSlot) as GameObject;
		newMailBoxFriendSlotObject.transform.parent = originUI_MailBoxFriendSlot.transform.parent;
		newMailBoxFriendSlotObject.SetActive(true);
	
		UI_MailBoxFriendSlot mailBoxFriendSlotScript = newMailBoxFriendSlotObject.GetComponent<UI_MailBoxFriendSlot>();		
		if(mailBoxFriendSlotScript != null)
		{
			mailBoxFriendSlotScript.slotNum = slotNum;
			
			Vector3 pos = originUI_MailBoxFriendSlot.transform.localPosition;
			// Stacks slots downward from the template: with a background height of 100 and an
			// offsetHeight of 10, slot 2 lands 220 units below the template.
			pos.y -= slotNum*(mailBoxFriendSlotScript.spriteBackground.height + UIConfig_List.offsetHeight);
			
			mailBoxFriendSlotScript.transform.localPosition = pos;
			mailBoxFriendSlotScript.transform.localScale = Vector3.one;
			
			mailBoxFriendSlotScript.SetMailBoxFriendSlot(mailInfo, slotNum);
		}		
		return mailBoxFriendSlotScript;
		
	}
	
	private void SetMailBoxFriendSlot(int slotNum, MailInfo mailInfo)
	{
		// Slots are filled in order 0, 1, 2. When slotNum equals Count a new slot is appended,
		// when it is smaller the pooled slot is reused, and a larger slotNum is ignored.
		if (_mailBoxFriendSlotList.Count >= slotNum)
		{
			if (_mailBoxFriendSlotList.Count == slotNum)
			{
				UI_MailBoxFriendSlot mailBoxSlot =
					CreateMailBoxFriendSlot(slotNum, mailInfo);
					
				_mailBoxFriendSlotList.Add(mailBoxSlot);
			}
			else
			{
				_mailBoxFriendSlotList[slotNum].gameObject.SetActive(true);
				
				_mailBoxFriendSlotList[slotNum].SetMailBoxFriendSlot(mailInfo, slotNum);
			}
		}
	}	

	public void OnMailBoxFriend()
	{		
		for (int i = 0; i < _mailBoxFriendSlotList.Count; ++i)
			_mailBoxFriendSlotList[i].gameObject.SetActive(false);

		MailInfo[] mailFriendArray = Singleton<NetDataManager>.Instance.GetMailList(UI_MailBox.TabMailBoxType.MailBoxFriend);
		for(int i=0; i<mailFriendArray.Length; ++i)
		{
			// The array is read back to front, so with three mails slot 0 shows element 2, slot 1
			// element 1 and slot 2 element 0.
			SetMailBoxFriendSlot(i, mailFriendArray[mailFriendArray.Length - i - 1]);
		}
		
		bool mailExist = (mailFriendArray.Length > 0);
		noMailFriendNotify.SetActive(!mailExist);
		objectAllReciveButton.SetActive(mailExist);
		
		UIScrollView  mScrollView = originUI_MailBoxFriendSlot.transform.parent.GetComponent<UIScrollView>();
		mScrollView.ResetPosition();		
	}
	
	public void OnAllReceiveMailBoxFriend()
	{
		for(int i=0; i<_mailBoxFriendSlotList.Count; ++i)
		{
			// Hidden pooled slots still hold the mail they last displayed, so only active ones may
			// send a receive request.
			if (_mailBoxFriendSlotList[i].gameObject.activeSelf)
			{
				_mailBoxFriendSlotList[i].OnReceive();
			}
		}
	}
}
