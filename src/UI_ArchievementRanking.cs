/*
 * Builds a star ranking of the player against Facebook friends. The player's own entry is
 * assembled from local play data, appended to the friend list from the network cache, sorted, and
 * shown in a recycled scroll list. OnSortingArchievementRanking runs on Start and again through
 * UpdateSns. It fills _facebookFriendInfos and _myRanking, which ChangeIndex and
 * OnNotify_UpdateData then read when the scroll view and highlight ask for slot contents. A
 * separate slot shows the player's own row.
 */
using UnityEngine;
using System.Collections.Generic;
using ProjectA;

public class UI_ArchievementRanking : UIBase
{
	public UIDraggablePanel scollView;
	public UI_ArchievementRankingSlot myRankingSlot;

	public UIListTargetHighlight listTargetHighlight;

	/// <summary>
	/// One-based rank of the player in the sorted list; it starts at -1 and is only set when a
	/// friend list exists, and the slot prints -1 as a dash.
	/// </summary>
	int _myRanking = -1;
	cFacebookFriendInfo _myFacebookInfo;
	List<cFacebookFriendInfo> _facebookFriendInfos;

	void Start()
	{
		OnSortingArchievementRanking();
	}
	
	public void		OnSortingArchievementRanking()
	{
		bool isShowList = Singleton<SnsConnectManager>.Instance.IsConnected ();

		_myFacebookInfo = new cFacebookFriendInfo();

		_myFacebookInfo.totalClearingResultMark	= Singleton<PlayDataManager>.Instance.UserData.GetStageClearedTotalStarCount();
		_myFacebookInfo.userIdx					= Singleton<PlayDataManager>.Instance.userIdx;
		_myFacebookInfo.nickname				= string.IsNullOrEmpty(Singleton<PlayDataManager>.Instance.UserData.nickname) ? Singleton<PlayDataManager>.Instance.UserData.playerName : Singleton<PlayDataManager>.Instance.UserData.nickname;
		_myFacebookInfo.profilePicture			= Singleton<PlayDataManager>.Instance.UserData.profilePicture;
		_myFacebookInfo.lastStageOrderNumber	= Singleton<GameDataManager>.Instance.StageTable.GetStageOrderID(Singleton<PlayDataManager>.Instance.LatestUnlockedStage.stageGuid);

		if (Singleton<NetDataManager>.Instance.Friend.facebookFriendListRes != null)
		{
			cFacebookFriendInfo[] friendInfosData = Singleton<NetDataManager>.Instance.Friend.facebookFriendListRes.facebookFriendInfoList;

			_facebookFriendInfos = new List<cFacebookFriendInfo>(friendInfosData.Length + 1);
			for(int i=0; i<friendInfosData.Length; ++i)
			{
					_facebookFriendInfos.Add(friendInfosData[i]);
			}

			// The list holds the same object that the loop below adds scores to, so the total
			// score is in place by the time Sort runs.
			_facebookFriendInfos.Add(_myFacebookInfo);
			int unlockedStageCount = Singleton<PlayDataManager>.Instance.UserData.unlockedStageInfoArray.Length;

			// Sums highest scores over unlocked stages in array order, stopping after the latest
			// unlocked stage, which is counted too.
			for (int i = 0; i < unlockedStageCount; ++i)
			{
				_myFacebookInfo.totalHighestScore += Singleton<PlayDataManager>.Instance.UserData.unlockedStageInfoArray[i].highestScore;

				if (Singleton<PlayDataManager>.Instance.UserData.unlockedStageInfoArray[i] == Singleton<PlayDataManager>.Instance.LatestUnlockedStage)
					break;
			}

			_facebookFriendInfos.Sort(CompareFacebookFriendInfo);

			// IndexOf returns a zero-based position, so the top entry gets rank 1; the player was
			// added above, so this is never 0 here.
			_myRanking = _facebookFriendInfos.IndexOf(_myFacebookInfo) + 1;

			scollView.CellPaddingHeight = UIConfig_List.offsetHeight;
			scollView.SetDragAmount(0, 0, false);
			// The scroll view is sized to the full list, player included, and fills each visible
			// cell through ChangeIndex.
			scollView.Init(_facebookFriendInfos.Count, ChangeIndex);
		}

		listTargetHighlight.Initialize<UI_ArchievementRankingSlot>(OnNotify_UpdateData, _myRanking - 1); // 1위는 배열 0에 존재 하므로 -1

		myRankingSlot.SetArchievementRankingSlot(_myFacebookInfo, _myRanking);
	}
	public void OnNotify_UpdateData(UI_ArchievementRankingSlot target)
	{
		target.SetArchievementRankingSlot(_myFacebookInfo, _myRanking);
	}
	/// <summary>
	/// Called by the scroll view for each cell it shows. slotNum is set before filling because the
	/// slot picks its background colour from it. Index 0 shows rank 1.
	/// </summary>
	void ChangeIndex(UIListItem item, int index)
	{
		if (_facebookFriendInfos.IsValidIndex(index) == false)
			return;

		UI_ArchievementRankingSlot slot = item.Target.GetComponent<UI_ArchievementRankingSlot>();
		if( null == slot )
			return;

		slot.slotNum = index;
		slot.SetArchievementRankingSlot(_facebookFriendInfos[index], index + 1);
		slot.gameObject.SetActive(true);
	}

	public void UpdateSns() { OnSortingArchievementRanking(); }

	/// <summary>
	/// Orders best first: more stars, then higher last stage order, then higher total score, and on
	/// a full tie the larger userIdx first. Example: 30 stars against 25 returns -1, so the 30-star
	/// entry sorts earlier. A null on either side counts as equal.
	/// </summary>
	public static int CompareFacebookFriendInfo(cFacebookFriendInfo a, cFacebookFriendInfo b)
	{
		if (a == null || b == null)
			return 0;

		if (a.totalClearingResultMark < b.totalClearingResultMark)
			return 1;
		if (a.totalClearingResultMark > b.totalClearingResultMark)
			return -1;

		if (a.lastStageOrderNumber < b.lastStageOrderNumber)
			return 1;
		if (a.lastStageOrderNumber > b.lastStageOrderNumber)
			return -1;

		if (a.totalHighestScore < b.totalHighestScore)
			return 1;
		if (a.totalHighestScore > b.totalHighestScore)
			return -1;

		return b.userIdx.CompareTo(a.userIdx);
	}
}
