/*
 * Displays one reward mail in the reward tab and claims it. SetMailBoxRewardSlot stores the mail,
 * colors the row by index and fills the reward labels and icon button. It also picks the event
 * title and chooses a sender portrait by whether gmname is set. Update refreshes the
 * remaining-time label each frame, and OnReceive sends the mail's type and index to the MailBox UI
 * as a read request.
 */
using UnityEngine;

public class UI_MailBoxRewardSlot : UI_Slot
{
	public UILabel labelRewardTitle;
	public UILabel labelRewardCount;
	public UILabel labelRemainTime;
	public UILabel labelEventTitle;
	
	public UISprite spriteBackground;
	public UISprite spriteLeftBackground;
	public UI_MailBoxRewardButton rewardButton;
	public UITexture texRewardPortrait;

	public PortraitCacheData portraitCacheData = null;
	
	private MailInfo _mailInfo = null;
	
	public void SetMailBoxRewardSlot(MailInfo mailInfo, int index)
	{
		// A null mail leaves the slot showing its previous mail, and Update keeps counting down
		// for that one.
		if (mailInfo == null)
			return;
		
		_mailInfo = mailInfo;

		spriteBackground.color = UIConfig_List.GetBgColor(index);
		spriteLeftBackground.color = UIConfig_List.GetLeftBgColor(index);
		
		ItemDataHandler itemDataHandler = Singleton<GameDataManager>.Instance.itemDataHandler;
		ItemData itemData = itemDataHandler.GetItemData(mailInfo.itemid);
		// Without item data, the labels and button keep whatever a previous use of this pooled
		// slot put there.
		if (itemData != null)
		{
			labelRewardTitle.text = itemData.name;
			labelRewardCount.text = string.Format ("{0:#,###}", mailInfo.itemcount);

			rewardButton.ShowButton(itemData.id);
		}
		
		// A nonzero msgid means the title is built from a text template plus the mail's client
		// options; msgid 0 falls back to the raw msg text.
		if ( 0 != mailInfo.msgid)
		{
			labelEventTitle.text = UI_MailBox.GetMakeStringByMailClientOption(mailInfo.msgid, mailInfo.clientoption);
		}
		else
		{
			labelEventTitle.text = mailInfo.msg;
		}

		const string GMTexStr = "GM_1";

		const string DefaultTexStr = "GM_2";

		// Both portraits come from the icon texture table: a mail with no gmname gets
		// DefaultTexStr, and any other mail gets GMTexStr.
		if (string.IsNullOrEmpty(mailInfo.gmname))
		{
			texRewardPortrait.mainTexture = Singleton<GameDataManager>.Instance.iconTextureDataHandler.GetIconTexture(DefaultTexStr);
		}
		else
		{
			texRewardPortrait.mainTexture = Singleton<GameDataManager>.Instance.iconTextureDataHandler.GetIconTexture(GMTexStr);
		}
	}
	
	public void Update()
	{
		if (_mailInfo != null)
		{
			// Same countdown as the friend slot: the remaining seconds to expire_date are split
			// into days, hours and minutes and wrapped in two text templates.
			RemainTime remainTime = new RemainTime(Singleton<NetDataManager>.Instance.GetBenzeneRemainTimeSec(_mailInfo.expire_date));
			string remainStr = string.Format(Singleton<GameDataManager>.Instance.textDataHandler.GetText(UI_MailBox.DayTimeTextId),
				remainTime.days, remainTime.hours, remainTime.mins);
			labelRemainTime.text = string.Format(Singleton<GameDataManager>.Instance.textDataHandler.GetText(UI_MailBox.RemainTimeTextId), remainStr);
		}
		
	}

	public void OnReceive()
	{
		if(_mailInfo != null)
		{
			ItemDataHandler itemDataHandler = Singleton<GameDataManager>.Instance.itemDataHandler;
			ItemData itemData = itemDataHandler.GetItemData(_mailInfo.itemid);
			bool hasEmptySlot = true;
			
			if (hasEmptySlot)
			{
				OnReceiveMailBoxReward((eMailType)_mailInfo.mailtype, _mailInfo.mail_idx);
			}
		}
	}
	
	public void OnReceiveMailBoxReward(eMailType mailType, long mailIdx)
	{
		// If the MailBox UI is not found, no request is sent and the slot stays as it is.
		UI_MailBox mailBoxUI = Singleton<UIManager>.Instance.GetUI<UI_MailBox>("MailBox");
		if (mailBoxUI != null)
		{
			mailBoxUI.SendMailReadReq(mailType, mailIdx);
		}
	}
}
