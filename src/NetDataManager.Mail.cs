using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

/// <summary>
/// The Benzene mailbox: one list per tab, keyed by the mail index the gateway sends.
/// </summary>
public partial class NetDataManager
{
	public Dictionary<UI_MailBox.TabMailBoxType, Dictionary<long, MailInfo>> dicMailLists = new Dictionary<UI_MailBox.TabMailBoxType, Dictionary<long, MailInfo>>()
	{
		{ UI_MailBox.TabMailBoxType.MailBoxReward, new Dictionary<long, MailInfo>() },
		{ UI_MailBox.TabMailBoxType.MailBoxFriend, new Dictionary<long, MailInfo>() },
	};

	public void ClearMailList()
	{
		foreach (var mails in dicMailLists.Values)
			mails.Clear();
	}

	public MailInfo[] GetMailList(UI_MailBox.TabMailBoxType tabType)
	{
		Dictionary<long, MailInfo> mails;
		if (!dicMailLists.TryGetValue(tabType, out mails))
			return new MailInfo[0];

		return mails.Values.ToArray();
	}

	public int GetMailCount(UI_MailBox.TabMailBoxType tabType)
	{
		Dictionary<long, MailInfo> mails;
		if (!dicMailLists.TryGetValue(tabType, out mails))
			return 0;

		return mails.Count;
	}

	public int GetMailTotalCount()
	{
		int count = 0;
		foreach (var mails in dicMailLists.Values)
			count += mails.Count;
		return count;
	}

	/// <summary>
	/// Looks the mail up by its key first, then by mail_idx; null when it is not in the tab.
	/// </summary>
	public MailInfo GetMail(UI_MailBox.TabMailBoxType tabType, long mailIdx)
	{
		Dictionary<long, MailInfo> mails;
		if (!dicMailLists.TryGetValue(tabType, out mails))
			return null;

		MailInfo mail;
		if (mails.TryGetValue(mailIdx, out mail))
			return mail;

		foreach (var item in mails.Values)
		{
			if (item != null && item.mail_idx == mailIdx)
				return item;
		}
		return null;
	}

	public void RemoveMail(UI_MailBox.TabMailBoxType tabType, long mailIdx)
	{
		Dictionary<long, MailInfo> mails;
		if (!dicMailLists.TryGetValue(tabType, out mails))
			return;

		if (mails.Remove(mailIdx))
			return;

		foreach (var item in mails)
		{
			if (item.Value != null && item.Value.mail_idx == mailIdx)
			{
				mails.Remove(item.Key);
				return;
			}
		}
	}

	/// <summary>
	/// Seconds from now until a Benzene date (a unix time in seconds or milliseconds, or a date text
	/// taken as UTC), 0 once it has passed or when it cannot be read.
	/// </summary>
	public int GetBenzeneRemainTimeSec(string benzeneDate)
	{
		if (string.IsNullOrEmpty(benzeneDate))
			return 0;

		DateTime expireUtc;
		long unixTime;
		if (long.TryParse(benzeneDate, NumberStyles.Integer, CultureInfo.InvariantCulture, out unixTime))
		{
			expireUtc = unixTime > 100000000000L ? TimeUtil.UTC.AddMilliseconds(unixTime) : TimeUtil.UTC.AddSeconds(unixTime);
		}
		else if (!DateTime.TryParse(benzeneDate, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal, out expireUtc))
		{
			return 0;
		}

		double remain = (expireUtc - DateTime.UtcNow).TotalSeconds;
		if (remain <= 0)
			return 0;
		return remain >= int.MaxValue ? int.MaxValue : (int)remain;
	}
}
