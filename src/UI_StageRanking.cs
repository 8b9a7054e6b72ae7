/*
 * Shows a scrolling ranking of friends for one stage and, after a new score, animates the player's
 * own entry into it. Entries come from the Facebook and scenario friend lists in NetDataManager.
 * Each friend gives at most one entry for the stage, and only with a positive score.
 * Sort_FriendList orders the entries with CompareRank, assigns ranks and returns the player's
 * index. Init lists the current standings. InitRankingChange and InitRank work out the player's
 * new rank. When the rank rises or there was no earlier score, RankingChangeEffect runs
 * FocusSlotFinishEvent, CreateSlot, then InsertSlot 0.6 seconds later. _playingRankingChangeStep
 * records how far this has got, so OnSkip can finish it.
 */
using UnityEngine;
using ProjectA;
using System.Collections;
using System.Collections.Generic;
using System;

public class UI_StageRanking : UIBase 
{
	public UIStageRankingSlot		rankingSlotPrefabs;
	public UIGrid					gride;
	public UIDraggablePanel			draggablePanel;
	public int						slotInterval			= 220;
	public GameObject				fxExplosionEfect;

	/// <summary>
	/// Entries for the stage, kept sorted and ranked, and indexed by the draggable panel's item
	/// indexes; it includes _myInfo once the player is listed.
	/// </summary>
	private List<FriendInfo.ScenarioRankData>	_clearList;
	/// <summary>
	/// Slot made for the player's new entry; it stays hidden until InsertSlot shows it with the
	/// explosion effect.
	/// </summary>
	private UIStageRankingSlot					_sloEffectTarget;
	private FriendInfo.ScenarioRankData			_myInfo;
	private eRankingChangeStep					_playingRankingChangeStep;
	private int 								_stageId;
	private int 								_newScore;
	private int									_oldScore;
	/// <summary>
	/// Zero-based slot index of the player's new rank (rank minus one), -1 until InitRank runs.
	/// </summary>
	private int									_newMyRanking 			= -1;
	private int									_myIndex				= -1;
	private bool								_smoothGrid;
	/// <summary>
	/// Stage that InitRank last ran for; InitRankingChange and GetMyRank skip the work when it
	/// matches.
	/// </summary>
	private int									_initializedStageId		= -1;

	private bool								_rankingEffectEnabled;
	private bool								_rankingUP;

	private bool								_firstClear;

	private void Awake()
	{
		// A single player entry is built once and reused. It is put into the lists and recognised
		// by reference in Sort_FriendList.
		_myInfo = new FriendInfo.ScenarioRankData();
		_myInfo.rank = 0;
		_myInfo.highestScore = 0;
		_myInfo.userIdx = Singleton<PlayDataManager>.Instance.userIdx;
		_myInfo.facebookFriend = new cFacebookFriendInfo();
		_myInfo.facebookFriend.userIdx = Singleton<PlayDataManager>.Instance.userIdx;
		_myInfo.facebookFriend.nickname = Singleton<PlayDataManager>.Instance.UserData.nickname;
		_myInfo.facebookFriend.profilePicture = Singleton<PlayDataManager>.Instance.UserData.profilePicture;

		_myInfo.facebookFriend.totalClearingResultMark = Singleton<PlayDataManager>.Instance.UserData.GetStageClearedTotalStarCount();

		// 1.1 special nickname check
		if (_myInfo.facebookFriend.nickname == null) {
			_myInfo.facebookFriend.nickname = Singleton<PlayDataManager>.Instance.UserData.playerName;
		}
	}

	public void Init(int stageId)
	{
		_stageId = stageId;

		_clearList = GetFriendList(stageId);
		// GetFriendList returns null when no friend has a score, so the popup closes rather than
		// listing the player alone.
		if (_clearList == null)
		{
			Singleton<UIManager>.Instance.DestroyUI("StageRanking");
			return;
		}

		int myScore = GetStageCurrentScore(_stageId);
		// The player is listed only with a positive stored score.
		if (myScore > 0)
		{
			_myInfo.highestScore = myScore;
			_clearList.Add(_myInfo);
		}
				
		_myIndex = Sort_FriendList(_clearList);

		draggablePanel.Init(_clearList.Count, ChangedIndex);
	}

	public void InitRankingChange( int stageId, int newScore )
	{
		// With no positive new score there is no change to animate, so the plain standings are
		// shown.
		if ( 0 >= newScore )
		{
			Init(stageId);
			return;
		}

		if ( _initializedStageId != stageId )
		{
			InitRank( stageId, newScore );
		}

		draggablePanel.Init( _clearList.Count, ChangedIndex );

		// On a rank rise or when there is no earlier score, the panel waits for
		// RankingChangeEffect to animate. Otherwise it focuses the player's existing slot and
		// marks the sequence finished, so OnSkip does nothing.
		if ( _rankingUP || _firstClear )
		{
			_rankingEffectEnabled = true;
		}
		else
		{
			NewFocusScrollToSlot( _myIndex );
			_playingRankingChangeStep	= eRankingChangeStep.InsertSlot;
			_rankingEffectEnabled		= false;
		}
	}

	public void InitRank( int stageId, int newScore )
	{
		_initializedStageId = stageId;
		_stageId = stageId;

		// Unlike Init, an empty friend list becomes an empty list here, so the player can still be
		// ranked alone.
		_clearList = GetFriendList(stageId);
		if (_clearList == null)
		{
			_clearList = new List<FriendInfo.ScenarioRankData>();
		}

		_oldScore = GetStageCurrentScore(stageId);
		// The better of the stored best and the new score is used: stored 1200 and new 900 ranks
		// with 1200.
		newScore = Mathf.Max( _oldScore, newScore );
        cUnlockedStageInfo unlockedInfo = Singleton<PlayDataManager>.Instance.GetUnlockedStageInfo(stageId);
        if( null != unlockedInfo )
        {
            _myInfo.highestScore = newScore;
        }


		// A copy of the list with the player appended gives the would-be rank without changing
		// _clearList.
		List<FriendInfo.ScenarioRankData> clearListFakeNewScore = new List<FriendInfo.ScenarioRankData>( _clearList );
		clearListFakeNewScore.Add(_myInfo);

		_myIndex = Sort_FriendList( clearListFakeNewScore );

		int newMyRank = clearListFakeNewScore[_myIndex].rank;
		// Kept between 1 and the friend count plus one; with 5 friends the rank stays within 1 to
		// 6.
		newMyRank = Mathf.Clamp( newMyRank, 1, _clearList.Count + 1 );
		

		_rankingUP = newMyRank < Singleton<PlayDataManager>.Instance.CurrentStageRanking;
		_firstClear = false;

		_myInfo.highestScore = newScore;

		// Without a rank rise and with an earlier score, the player is listed at once. Otherwise
		// the player is left out so CreateSlot can insert the entry during the effect, and
		// _firstClear is set.
		if ( !_rankingUP && 0 < _oldScore )
		{
			_clearList.Add(_myInfo);
		}
		else
		{
			_firstClear = true;
		}

	
		_myIndex = Sort_FriendList(_clearList);

		_newScore = newScore;
		_newMyRanking = newMyRank - 1;
	}

	public int GetMyRank( int stageId, int newScore )
	{
		if ( stageId != _initializedStageId )
		{
			InitRank( stageId, newScore );
		}

		return _newMyRanking + 1;
	}

	public bool IsRankUp()
	{
		return _rankingUP;
	}

	private void GetFriendStageRanking_Score(int newScore)
	{
	}

	public void ChangedIndex(UIListItem item, int index)
	{
		// Indexes outside the list are ignored, as are items without a ranking slot.
		if (index < 0 || index >= _clearList.Count) return;
		UIStageRankingSlot slot = item.Target.GetComponent<UIStageRankingSlot>();
		if (slot == null) return;

		FriendInfo.ScenarioRankData info = _clearList[index];
		int clearGrade = (int)Util.GetStageClearGrade(_stageId, info.highestScore);
		slot.SetData(info, index, clearGrade);
		slot.UpdateRankImage(info.rank);
	}

	public void	OnSkip()
	{
		// Once InsertSlot has started, the sequence is over and skipping does nothing. Before
		// that, pending invokes and coroutines are cancelled. If focusing had not begun, it is
		// started with the same finish event, and InsertSlot then runs at once.
		if ( eRankingChangeStep.InsertSlot <= _playingRankingChangeStep )
		{
			return;
		}

		CancelInvoke("RankingChangeEffect");
		CancelInvoke("InsertSlot");
		StopAllCoroutines();

		if ( eRankingChangeStep.FocusSlot > _playingRankingChangeStep )
		{
			NewFocusScrollToSlot( _newMyRanking, FocusSlotFinishEvent );
		}

		if ( eRankingChangeStep.InsertSlot > _playingRankingChangeStep )
		{
			InsertSlot();
		}
	}

	private int GetStageCurrentScore( int stageID )
	{
		cUnlockedStageInfo unlockedStageInfo = Singleton<PlayDataManager>.Instance.GetUnlockedStageInfo(stageID);
		// A missing stage record or a stage never cleared counts as score 0.
		if ( null == unlockedStageInfo ||
			 eBestClearingType.NoClear == unlockedStageInfo.bestClearingTypeEver )
		{
			return 0;
		}

		int currentStage = 0;
		currentStage = unlockedStageInfo.highestScore;

		return currentStage;
	}

	public void RankingChangeEffect()
	{
		if ( !_rankingEffectEnabled )
		{
			return;
		}

		_playingRankingChangeStep = eRankingChangeStep.FocusSlot;

		NewFocusScrollToSlot( _newMyRanking, FocusSlotFinishEvent );
	}

	public void FocusSlotFinishEvent()
	{
		CreateSlot( _newMyRanking, _newScore );

		_smoothGrid = true;
		UpdateGrid();

		// InsertSlot is scheduled by name, so OnSkip's CancelInvoke must use the same string.
		Invoke("InsertSlot", 0.6f);
	}

	public void UpdateGrid()
	{
		if ( null != gride )
		{
			// The panel's first and last templates are left out of grid layout, and the grid is
			// shifted by the panel's head position.
			gride.skipTransList.Clear();
			gride.skipTransList.Add(draggablePanel.mFirstTemplate);
			gride.skipTransList.Add(draggablePanel.mLastTemplate);

			gride.offSetPos = new Vector3(draggablePanel.headLocalPosX,0) ;
			gride.gameObject.SetActive(true);
			gride.animateSmoothly = _smoothGrid;
			gride.Reposition();
		}
	}

	private void InsertSlot()
	{
		_playingRankingChangeStep = eRankingChangeStep.InsertSlot;

		// The explosion effect is moved under the new slot and restarted by switching it off and
		// on.
		if ( null != fxExplosionEfect &&
			 null != _sloEffectTarget )
		{
			_sloEffectTarget.gameObject.SetActive(true);
			fxExplosionEfect.SetActive(false);
			fxExplosionEfect.transform.parent = _sloEffectTarget.transform;
			fxExplosionEfect.transform.localPosition = Vector3.zero;
			fxExplosionEfect.SetActive(true);
		}

		// Ranks are reassigned after the insert, so the numbers include the player's new entry.
		Sort_FriendList(_clearList);

		draggablePanel.ResetData();
		draggablePanel.UpdateBounds();

		_sloEffectTarget = null;
	}

	private bool CreateSlot( int switchIndex, int score )
	{
		// An index equal to Count is allowed and appends the entry at the end.
		if ( 0 > switchIndex ||
			 _clearList.Count < switchIndex )
		{
			return false;
		}

		_myInfo.highestScore = score;
		_clearList.Insert( switchIndex, _myInfo );

		UIListItem item = draggablePanel.AddItem( switchIndex );
		ChangedIndex( item, switchIndex );

		_sloEffectTarget = item.Target.GetComponent<UIStageRankingSlot>();
		_sloEffectTarget.gameObject.SetActive(false);
		
		return true;
	}

	public void NewFocusScrollToSlot( int slotindex, SpringPanel.OnFinished finishEvent = null )	
	{
		draggablePanel.FocusItem( slotindex, false, finishEvent );
	}

	// 동일 스코어가 있는지 확인 (자신 제외)
	private bool IsExistMyScore(List<FriendInfo.ScenarioRankData> friendList)
	{
		// Tells whether any entry other than the player's has the same highest score as _myInfo.
		bool isExist = false;

		for (int i = 0; i < friendList.Count; i++)
		{
			FriendInfo.ScenarioRankData info = friendList[i];
			// 자신제외
			if (info.userIdx == _myInfo.userIdx)
			{
				continue;
			}

			if (info.highestScore == _myInfo.highestScore)
			{
				isExist = true;
				break;
			}
		}

		return isExist;
	}

	/// <summary>
	/// The inner loops stop at the first matching stage record, so a friend gives at most one
	/// entry. The method returns null rather than an empty list when nothing matches.
	/// </summary>
	private List<FriendInfo.ScenarioRankData>GetFriendList(int stageID)
	{
		List<FriendInfo.ScenarioRankData>	friendInfoList;

		friendInfoList = new List<FriendInfo.ScenarioRankData>();

		if (Singleton<NetDataManager>.Instance.Friend.facebookFriendListRes != null)
		{
			for (int i = 0; i < Singleton<NetDataManager>.Instance.Friend.facebookFriendListRes.facebookFriendInfoList.Length; i++)
			{
				cFacebookFriendInfo friend = Singleton<NetDataManager>.Instance.Friend.facebookFriendListRes.facebookFriendInfoList[i];
				for (int j = 0; j < friend.unlockedStageInfoList.Length; j++)
				{
					cFacebookFriendInfo_UnlockedStageInfo stage = friend.unlockedStageInfoList[j];
					if (stage.stageGuid == stageID && stage.highestScore > 0)
					{
						FriendInfo.ScenarioRankData rankData = new FriendInfo.ScenarioRankData();
						rankData.facebookFriend = friend;
						rankData.highestScore = stage.highestScore;
						rankData.rank = 0;
						rankData.userIdx = friend.userIdx;
						friendInfoList.Add(rankData);
						break;
					}
				}
			}
		}

		if (Singleton<NetDataManager>.Instance.Friend.scenarioFriendList != null)
		{
			for (int i = 0; i < Singleton<NetDataManager>.Instance.Friend.scenarioFriendList.Length; i++)
			{
				cScenarioFriendInfo friend = Singleton<NetDataManager>.Instance.Friend.scenarioFriendList[i].friendInfo;
				for (int j = 0; j < friend.unlockedStageInfoList.Length; j++)
				{
					cScenarioFriendInfo_UnlockedStageInfo stage = friend.unlockedStageInfoList[j];
					if (stage.stageGuid == stageID && stage.highestScore > 0)
					{
						FriendInfo.ScenarioRankData rankData = new FriendInfo.ScenarioRankData();
						rankData.scenarioFriend = new cScenarioFriendInfoExtend();
						rankData.scenarioFriend.friendInfo = friend;
						rankData.highestScore = stage.highestScore;
						rankData.rank = 0;
						rankData.userIdx = friend.userIdx;
						friendInfoList.Add(rankData);
						break;
					}
				}
			}
		}

		if ( 0 == friendInfoList.Count )
		{
			return null;
		}
		return friendInfoList;
	}

	public class CompareRank : IComparer<FriendInfo.ScenarioRankData>
	{
		private long myPlayerIdx;
		private bool isExitsEqualScore;

		public CompareRank(long myUserIdx, bool equalScore)
		{
			myPlayerIdx = myUserIdx;
			isExitsEqualScore = equalScore;
		}

		/// <summary>
		/// Orders entries by score from high to low. When isExitsEqualScore is set, the player's
		/// entry comes first among equal scores. Remaining ties go by lower userIdx first. For
		/// example, scores 500 against 700 return 1, which puts 700 first.
		/// </summary>
		public int Compare(FriendInfo.ScenarioRankData info1, FriendInfo.ScenarioRankData info2)
		{
			//--------------------------------------
			//	1순위: 스코어
			//--------------------------------------
			if (info1.highestScore < info2.highestScore)
			{
				return 1;
			}
			else if (info1.highestScore > info2.highestScore)
			{
				return -1;
			}

			//--------------------------------------
			//	2순위: 자신이 우위에 올수 있게한다.
			//--------------------------------------
			if (true == isExitsEqualScore)
			{
				if (info1.userIdx == myPlayerIdx && info2.userIdx != myPlayerIdx)
				{
					return -1;
				}
				else if (info2.userIdx == myPlayerIdx && info1.userIdx != myPlayerIdx)
				{
					return 1;
				}
			}

			//--------------------------------------------
			//	3순위: 최종값, UserIdx 대소 서로 확실하게 순위 결정
			//--------------------------------------------
			return info1.userIdx.CompareTo(info2.userIdx);
		}
	}

	private int Sort_FriendList(List<FriendInfo.ScenarioRankData> friendInfoList)
	{
		// The tie flag is always computed from _clearList, even when a different list is being
		// sorted.
		bool	dualMyScoreExists = IsExistMyScore( _clearList );

		// 1.정렬(최고스코어 순)
		friendInfoList.Sort(new CompareRank(Singleton<PlayDataManager>.Instance.userIdx, dualMyScoreExists));

		// 2. 등수 매기기.
		int	myIndex = 0;
		int myrankTemp = 0;
		int swtichrank = 0;
		// Tied scores share a rank, and the next lower score takes its position number. For
		// example, scores 900, 900 and 700 get ranks 1, 1 and 3, because the rank changes only
		// when the score drops below the previous one.
		int beforeHighestScore = int.MaxValue;
		int ListCound = friendInfoList.Count;
		for (int i = 0; i<ListCound; ++i)
		{
			FriendInfo.ScenarioRankData info = friendInfoList[i];

			// The player is found by reference; if absent, the returned index stays 0.
			if ( _myInfo == info ) 
			{
				myIndex = i;
			}

			++myrankTemp;

			if ( beforeHighestScore > info.highestScore )
			{
				swtichrank = myrankTemp;
			}

			info.rank = swtichrank;

			beforeHighestScore = info.highestScore;
		}

		return myIndex;
	}

}
