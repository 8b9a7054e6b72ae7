/*
 * Shows the reward mail tab with the same pooled-slot scheme as the friend tab. OnEnable calls
 * OnMailBoxReward, which hides all slots, fetches the reward mail array and fills slot i with the
 * entry counted from the array's end. A slot is cloned from the template only when the pool has
 * none at that index. The empty notice and the receive-all button are toggled by whether any mail
 * exists, and OnAllReceiveMailBoxReward asks every visible slot to claim its mail.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_MailBoxReward : UIBase
{	
	public GameObject objectAllReciveButton;
	public GameObject noMailRewardNotify;
	public GameObject originUI_MailBoxRewardSlot;

	private List<UI_MailBoxRewardSlot> _mailBoxRewardSlotList = new List<UI_MailBoxRewardSlot>();

	void OnEnable()
	{
		OnMailBoxReward();
	}
	
	private UI_MailBoxRewardSlot CreateMailBoxRewardSlot(int slotNum, MailInfo mailInfo)
	{
		GameObject newMailBoxRewardSlotObject = Instantiate(originUI_MailBoxRewardSlot) as GameObject;
		newMailBoxRewardSlotObject.transform.parent = originUI_MailBoxRewardSlot.transform.parent;
		newMailBoxRewardSlotObject.SetActive(true);
	
		UI_MailBoxRewardSlot mailBoxRewardSlotScript = newMailBoxRewardSlotObject.GetComponent<UI_MailBoxRewardSlot>();		
		// If the clone lacks the slot component, null is returned and no position or content is
		// set.
		if(mailBoxRewardSlotScript != null)
		{
			mailBoxRewardSlotScript.slotNum = slotNum;
			
			Vector3 pos = originUI_MailBoxRewardSlot.transform.localPosition;
			// Each slot sits one background height plus offsetHeight lower than the previous one,
			// measured from the template's own position.
			pos.y -= slotNum*(mailBoxRewardSlotScript.spriteBackground.height + UIConfig_List.offsetHeight);
			
			mailBoxRewardSlotScript.transform.localPosition = pos;
			mailBoxRewardSlotScript.transform.localScale = Vector3.one;
			
			mailBoxRewardSlotScript.SetMailBoxRewardSlot(mailInfo, slotNum);
		}		
		return mailBoxRewardSlotScript;
		
	}
	
	private void SetMailBoxRewardSlot(int slotNum, MailInfo mailInfo)
	{
		if (_mailBoxRewardSlotList.Count >= slotNum)
		{
			if (_mailBoxRewardSlotList.Count == slotNum)
			{
				UI_MailBoxRewardSlot mailBoxSlot =
					CreateMailBoxRewardSlot(slotNum, mailInfo);
					
				_mailBoxRewardSlotList.Add(mailBoxSlot);
			}
			else
			{
				// A reused slot is refilled before being reactivated; a new clone needs no
				// activation here because CreateMailBoxRewardSlot already activated it.
				_mailBoxRewardSlotList[slotNum].SetMailBoxRewardSlot(mailInfo, slotNum);
				_mailBoxRewardSlotList[slotNum].gameObject.SetActive(true);
			}
		}
	}

	public void OnMailBoxReward()
	{
		for (int i = 0; i < _mailBoxRewardSlotList.Count; ++i)
			_mailBoxRewardSlotList[i].gameObject.SetActive(false);
		
		MailInfo[] mailRewardArray = Singleton<NetDataManager>.Instance.GetMailList(UI_MailBox.TabMailBoxType.MailBoxReward);
		for(int i=0; i<mailRewardArray.Length; ++i)
		{
			SetMailBoxRewardSlot(i, mailRewardArray[mailRewardArray.Length - i - 1]);
		}

		bool mailExist = (mailRewardArray.Length > 0);
		noMailRewardNotify.SetActive(!mailExist);
		objectAllReciveButton.SetActive(mailExist);
		
		UIScrollView  mScrollView= originUI_MailBoxRewardSlot.transform.parent.GetComponent<UIScrollView>();
		// Puts the scroll view back at its starting position after the list has changed.
		mScrollView.ResetPosition();
	}
	

	public void OnAllReceiveMailBoxReward()
	{
		for(int i=0; i<_mailBoxRewardSlotList.Count; ++i)
		{
			// Only visible slots send requests, because hidden pooled slots still keep the mail
			// they showed last.
			if (_mailBoxRewardSlotList[i].gameObject.activeSelf)
			{
				_mailBoxRewardSlotList[i].OnReceive();
			}
		}
	}
}
