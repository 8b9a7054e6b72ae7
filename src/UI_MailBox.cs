/*
 * Runs a mailbox window with two tabs, reward and friend, each a child object with its own list
 * component. Awake asks the server for the mail list and opens the reward tab. OnRefreshMailBox
 * refreshes whichever tab is active and writes the mail count for both tabs. System and
 * castle-defense result mails belong to the reward tab; all other types belong to the friend tab.
 * GetMakeStringByMailClientOption turns option pairs sent with a mail into format arguments for a
 * localized text.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using ProjectA;

//-------------------------------------------------------------------- 우편함
public class UI_MailBox : UIBase
{
	public enum TabMailBoxType : int
	{
		MailBoxReward = 0,
		MailBoxFriend = 1,
		/// <summary>
		/// MailBoxPresent shares its value with MailBoxReward, so switches on it reach the reward
		/// case.
		/// </summary>
		MailBoxPresent = MailBoxReward,
	}

	public const int ScrollFromTextId = 2356;
	public const int RemainTimeTextId = 2357;
	public const int DayTimeTextId = 31066;

	//-------------------------------------------------------------------- 보상 메일
	public GameObject tabMailBoxReward = null;
	public UILabelNumeric labelMailBoxRewardCount = null;
	//-------------------------------------------------------------------- 친구 메일
	public GameObject tabMailBoxFriend = null;
	public UILabelNumeric labelMailBoxFriendCount = null;

	void Awake()
	{
		base.Awake();

		RequestMailList();

		TabMailBox(TabMailBoxType.MailBoxReward);
	}

	public void RequestMailList()
	{
		Singleton<BenzeneManager>.Instance.BenzeneGetMailLists();
	}

	public static TabMailBoxType GetTabMailBoxType(eMailType mailType)
	{
		// Only these two types are reward mail; any other type is treated as friend mail.
		if(mailType == eMailType.MailType_System || mailType == eMailType.MailType_CastleDefenseResult)
		{
			return TabMailBoxType.MailBoxReward;
		}

		return TabMailBoxType.MailBoxFriend;					
	}

	void TabMailBox(TabMailBoxType type)
	{
		// Both tabs are hidden first so that only the requested one ends up active. A value
		// outside the two cases leaves both hidden.
		tabMailBoxReward.SetActive(false);	
		tabMailBoxFriend.SetActive(false);

		switch(type)
		{
			case TabMailBoxType.MailBoxReward:
				tabMailBoxReward.SetActive(true);		
				break;
			case TabMailBoxType.MailBoxFriend:
				tabMailBoxFriend.SetActive(true);
				break;
		}
	}	
	
	public void OnTabMailBoxReward()
	{
		TabMailBox(TabMailBoxType.MailBoxReward);
	}
	
	public void OnTabMailBoxFriend()
	{
		TabMailBox(TabMailBoxType.MailBoxFriend);
	}
	
	public void OnClose()
	{
		Singleton<UIManager>.Instance.DestroyUI("MailBox");
	}
	
	public void SendMailReadReq(eMailType mailType, long mailIdx)
	{
		cCG_MAIL_READ_REQ cCG_MAIL_READ_REQ = new cCG_MAIL_READ_REQ();
		cCG_MAIL_READ_REQ.mailIdx = mailIdx;
		
		// Sends a read request for one mail by index, paired with GC_MAIL_READ_RES as the reply
		// opcode. mailType is not put into the packet.
		Singleton<NetManager>.Instance.SendPacket(ePacketOpcode.CG_MAIL_READ_REQ, ePacketOpcode.GC_MAIL_READ_RES, cCG_MAIL_READ_REQ); 
	}
	
	public void OnRefreshMailBox()
	{
		// Only the active tab's list is refreshed, and the reward tab is checked first.
		if(tabMailBoxReward.activeSelf == true)
		{
			UI_MailBoxReward uiMailBoxReward = tabMailBoxReward.GetComponent<UI_MailBoxReward>();
			
			if(uiMailBoxReward != null)
			{
				uiMailBoxReward.OnMailBoxReward();
			}
		}
		else if(tabMailBoxFriend.activeSelf == true)
		{
			UI_MailBoxFriend uiMailBoxFriend = tabMailBoxFriend.GetComponent<UI_MailBoxFriend>();
			
			if(uiMailBoxFriend != null)
			{
				uiMailBoxFriend.OnMailBoxFriend();
			}
		}
		
		// The count labels are optional. Both are updated whichever tab is active.
		if (labelMailBoxRewardCount)
		{
			labelMailBoxRewardCount.value = Singleton<NetDataManager>.Instance.GetMailCount(TabMailBoxType.MailBoxReward);
		}
		if (labelMailBoxFriendCount)
		{
			labelMailBoxFriendCount.value = Singleton<NetDataManager>.Instance.GetMailCount(TabMailBoxType.MailBoxFriend);
		}
	}
	
	public void AddMailReceivePopup(MailInfo mailInfo)
	{
		// Reuses the reward popup if it exists, otherwise creates it, and passes the mail's item
		// id and count to it.
		UI_RewardPopup uiRewardPopup = Singleton<UIManager>.Instance.GetOrCreateUI<UI_RewardPopup>("RewardPopup", true, true);	
		
		if(null != uiRewardPopup)
		{
			uiRewardPopup.CreatePopup(mailInfo.itemid, mailInfo.itemcount);
		}
	}

	public static string GetMakeStringByMailClientOption(int textId, Dictionary<string,string> clientOption)
	{
		string textString = Singleton<GameDataManager>.Instance.textDataHandler.GetText(textId);

		List<string> optionStringList = new List<string>();

		// Arguments are built in the dictionary's enumeration order, and keys that are not
		// integers are skipped. A known key whose value fails to parse still adds an empty string,
		// so later placeholders keep their positions.
		if( clientOption != null )
		{
			foreach( KeyValuePair<string,string> item in clientOption )
			{
				string key = item.Key;
				string value = string.Empty;

				int numKey = 0;

				if( int.TryParse(key, out numKey) )
				{
					value = item.Value;

					// Option numbers not matched below add nothing, which shifts later arguments
					// one place left.
					switch( (eMailClientOption)numKey )
					{
						case eMailClientOption.MailClientOption_CastleDefenseGrade:
						{
							int leagueID = 0;

							if( int.TryParse(value, out leagueID) )
							{
								optionStringList.Add( Singleton<GameDataManager>.Instance.DefLeagueDataHandler.GetLeagueName(leagueID) );
							}
							else 
							{
								optionStringList.Add( string.Empty );
							}
						}
						break;

						case eMailClientOption.MailClientOption_TextID:
						{
							int textIdNum = 0;

							if( int.TryParse(value, out textIdNum) )
							{
								optionStringList.Add( Singleton<GameDataManager>.Instance.textDataHandler.GetText(textIdNum) );
							}
							else 
							{
								optionStringList.Add( string.Empty );
							}
						}
						break;

						case eMailClientOption.MailClientOption_Number:
						{
							// Number and String options expand to one argument per ';'-separated
							// part; for example, "10;20" fills two placeholders with 10 and 20.
							string[] splitString = value.Split(';');

							for( int ii  = 0 ; ii < splitString.Length ; ++ii )
							{
								optionStringList.Add( splitString[ii] );
							}
						}
						break;

						case eMailClientOption.MailClientOption_String:
						{
							string[] splitString = value.Split(';');

							for( int ii  = 0 ; ii < splitString.Length ; ++ii )
							{
								optionStringList.Add( splitString[ii] );
							}
						}
						break;	
					}				
				}			
			}
		}

		// string.Format throws a FormatException if the text references more placeholders than
		// there are collected arguments.
		return string.Format(textString, optionStringList.ToArray() );
	} 
}
