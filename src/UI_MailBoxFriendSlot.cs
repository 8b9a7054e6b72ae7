/*
 * Defines MailInfo, the record each mail entry carries, and the slot component that displays one
 * friend mail. SetMailBoxFriendSlot stores the mail, colors the row by its index and fills the
 * reward labels and icon. For friend point, heart and heart request mails it also starts a
 * coroutine that downloads the sender's portrait from facebookurl. Update rewrites the remaining
 * time every frame from the stored mail, and OnReceive forwards the mail's type and index to the
 * MailBox UI as a read request.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MailInfo
{
	public int mailtype;
	public long mail_idx;
	public string sender_name;
	public int msgid;
	public string msg;
	public int itemid;
	public int itemcount;
	public string facebookurl;
	public string expire_date;
	public string gmname;
	/// <summary>
	/// Initialized here so a newly constructed MailInfo has an empty option map instead of null.
	/// </summary>
	public Dictionary<string, string> clientoption = new Dictionary<string, string>();
}

public class UI_MailBoxFriendSlot : UI_Slot
{
	public UILabel labelRewardTitle;
	public UILabel labelRewardCount;
	public UILabel labelRemainTime;
	public UILabel labelFromFriend;

	public UISprite spriteBackground;
	public UISprite spriteLeftBackground;
	public UITexture textureFriendPortrait;
	public UI_MailBoxRewardButton rewardButton;
	
	public PortraitCacheData portraitCacheData = null;

	private MailInfo _mailInfo = null;

	public void SetMailBoxFriendSlot(MailInfo mailInfo, int index)
	{
		// A null mail leaves the slot showing whatever it displayed before.
		if (mailInfo == null)
			return;
		
		_mailInfo = mailInfo;

		spriteBackground.color = UIConfig_List.GetBgColor(index);
		spriteLeftBackground.color = UIConfig_List.GetLeftBgColor(index);
		
		ItemDataHandler itemDataHandler = Singleton<GameDataManager>.Instance.itemDataHandler;
		ItemData itemData = itemDataHandler.GetItemData(mailInfo.itemid);
		// When the item is unknown, the title, count and button are left untouched, so a reused
		// slot keeps its previous reward text.
		if (itemData != null)
		{
			labelRewardTitle.text = itemData.name;
			// The custom format groups thousands, so an itemcount of 1234567 is shown as
			// 1,234,567.
			labelRewardCount.text = string.Format ("{0:#,###}", mailInfo.itemcount);

			rewardButton.ShowButton(itemData.id);
		}

		if ((mailInfo.mailtype == (int)eMailType.friendpoint) || (mailInfo.mailtype == (int)eMailType.friendheart) || (mailInfo.mailtype == (int)eMailType.requestheart))
		{
			portraitCacheData = new PortraitCacheData();
			portraitCacheData.url = mailInfo.facebookurl;
			// The coroutine handle is kept on the cache entry so other code can tell a load is
			// still running; the coroutine clears it when it finishes.
			portraitCacheData.loadingCoroutine =  StartCoroutine(LoadPortraitOnlyMailBox(portraitCacheData));

		}
		
		labelFromFriend.text = string.Format(Singleton<GameDataManager>.Instance.textDataHandler.GetText(76),
			mailInfo.sender_name);
	}

	private IEnumerator LoadPortraitOnlyMailBox(PortraitCacheData portraitCacheData)
	{
		if (portraitCacheData == null)
			yield break;

		if( string.IsNullOrEmpty(portraitCacheData.url) )
			yield break;

		WWW www = new WWW(portraitCacheData.url);
		yield return www;
		
		Texture2D texture = new Texture2D(70,70);			
		
		yield return www.isDone;
		
		// After the request completes, the downloaded texture is stored on the cache entry and
		// shown in the portrait. Then loadingCoroutine is nulled and the completion callback, if
		// one is set, is invoked with the entry.
		portraitCacheData.texture = www.texture ;


		textureFriendPortrait.mainTexture = portraitCacheData.texture;

		portraitCacheData.loadingCoroutine = null;
		
		if (portraitCacheData.onLoadingComplete != null)
		{
			portraitCacheData.onLoadingComplete(portraitCacheData);			
		}
	}
	
	public void Update()
	{
		if (_mailInfo != null)
		{
			// Recomputed every frame from expire_date, so the label counts down without a timer of
			// its own. The day, hour and minute parts fill the day-time text, which is then
			// wrapped in the remain-time text.
			RemainTime remainTime = new RemainTime(Singleton<NetDataManager>.Instance.GetBenzeneRemainTimeSec(_mailInfo.expire_date));
			string remainStr = string.Format(Singleton<GameDataManager>.Instance.textDataHandler.GetText(UI_MailBox.DayTimeTextId), remainTime.days, remainTime.hours, remainTime.mins);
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
				ReceiveMailBoxFriend((eMailType)_mailInfo.mailtype, _mailInfo.mail_idx);
			}
		}
	}
	
	public void ReceiveMailBoxFriend(eMailType mailType, long mailIdx)
	{
		// The read request is routed through the MailBox UI; if that UI can't be found, nothing is
		// sent.
		UI_MailBox mailBoxUI = Singleton<UIManager>.Instance.GetUI<UI_MailBox>("MailBox");
		if (mailBoxUI != null)
		{
			mailBoxUI.SendMailReadReq(mailType, mailIdx);
		}
	}	
}
