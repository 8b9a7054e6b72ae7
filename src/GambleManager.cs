/*
 * Keeps the countdowns for the gamble mode and asks the server for fresh gamble data when one runs
 * out. Each remaining-seconds value from outside is stored twice. One copy is a target on
 * Time.realtimeSinceStartup, used for the per-frame countdowns. The other is a wall-clock
 * DateTime, which OnApplicationPause uses to rebuild the realtime targets after a resume. Update
 * polls both countdowns, and SendGambleDataReq raises _waitGambleModeData so polling stays quiet
 * until SetGambleNextStartTime is called again. Reward grades are also mapped from a percent or a
 * score against the server's group list.
 */
using UnityEngine;
using System.Linq;

public class GambleManager : Singleton<GambleManager>
{
    #region Override
    protected override void Awake() 
    {
        base.Awake();

		// Changes to push settings reschedule or cancel the close notification; OnDestroy removes
		// this handler.
		Singleton<PlayDataManager>.Instance.UserData.OnChangePushStateListenter += OnChangedPushState;
    }
    #endregion

	/// <summary>
	/// Starts true, so neither countdown can trigger a request until SetGambleNextStartTime has
	/// stored a start time; SendGambleDataReq sets it back to true after sending.
	/// </summary>
	bool _waitGambleModeData = true;

	/// <summary>
	/// Targets on Time.realtimeSinceStartup; the time left is the target minus the current
	/// realtime, clamped at zero.
	/// </summary>
	float gambleNextStartTime = 0f;
	float gambleNextCalTime = 0f;

	/// <summary>
	/// Wall-clock counterparts of the realtime targets, kept so the countdowns can be rebuilt after
	/// the app resumes.
	/// </summary>
	System.DateTime 	_gambleNextStartDateTime = System.DateTime.MinValue;
	System.DateTime 	_gambleNextCalDateTime = System.DateTime.MinValue;

	void OnApplicationPause(bool isPaused) 
	{
		// Only on resume: the value returned for each stored DateTime is added to the current
		// realtime, e.g. 120 at realtime 500 gives a target of 620.
		if (isPaused == false) {
			long distanceNextStartTimeSec = (long)TimeUtil.SubtractNowSec(_gambleNextStartDateTime, true);
			long distanceNextCalTimeSec = (long)TimeUtil.SubtractNowSec(_gambleNextCalDateTime, true);

			this.gambleNextStartTime = distanceNextStartTimeSec + Time.realtimeSinceStartup;
			this.gambleNextCalTime = distanceNextCalTimeSec + Time.realtimeSinceStartup;
		}
	}

	public void SetGambleNextStartTime(long remainNextStartSecs)
	{
		// Both forms of the target come from the same seconds; clearing the wait flag here
		// re-enables the requests made from Update.
		this.gambleNextStartTime = Time.realtimeSinceStartup + remainNextStartSecs;
		this._gambleNextStartDateTime = System.DateTime.Now.AddSeconds(remainNextStartSecs);

		this._waitGambleModeData = false;
	}

	public float GetRemainGambleNextStartTime()
	{
		// E.g. a target of 620 at realtime 600 gives 20; past the target it stays at exactly 0,
		// which the update methods test with equality.
		return Mathf.Max(0f, this.gambleNextStartTime - Time.realtimeSinceStartup);
	}

	public void SetGambleNextCalTime(long remainNextCalSecs)
	{
		this.gambleNextCalTime = Time.realtimeSinceStartup + remainNextCalSecs;
		this._gambleNextCalDateTime = System.DateTime.Now.AddSeconds(remainNextCalSecs);
	}

	public float GetRemainGambleCloseTime()
	{
		// The close time is the calculation target minus the CalculationTimeInSecs window, e.g.
		// 900 s to calculation with a 300 s window leaves 600 s.
		return Mathf.Max(0f, GetRemainGambleNextCalTime() - Singleton<GameDataManager>.Instance.GameConstant.constantData.ScoreChallenge.CalculationTimeInSecs);
	}

	public float GetRemainGambleNextCalTime()
	{
		return Mathf.Max(0f, this.gambleNextCalTime - Time.realtimeSinceStartup);
	}

	public bool IsCalculationTime()
	{
		// True during the last CalculationTimeInSecs seconds before the calculation target, and
		// also once that countdown has reached zero.
		if (GetRemainGambleNextCalTime() <= Singleton<GameDataManager>.Instance.GameConstant.constantData.ScoreChallenge.CalculationTimeInSecs)
		{
			return true;
		}
		return false;
	}

	public float GetRemainCalculationTime()
	{
		// Outside the window this is 0; inside it, it is the whole time left to the calculation
		// target, which is at most CalculationTimeInSecs.
		if (IsCalculationTime() == false)
		{
			return 0f;
		}
		else
		{
			return GetRemainGambleNextCalTime();
		}
	}

	public bool IsApplyUser()
	{
		// A rank of 0 marks a user who has not joined.
		if (Singleton<NetDataManager>.Instance.Gamble.rank == 0)
		{
			// 참여 유저가 아님.
			return false;
		}
		return true;
	}

	public GambleRewardGrade GetRewardGradeByPercent(int percent)
	{
		// Inclusive upper bounds of 1, 3, 5, 30 and 70; e.g. 4 gives Grade3, 71 and above gives
		// Grade6, and zero or negative gives Grade1.
		if (percent <= 1)
		{
			return GambleRewardGrade.Grade1;
		}
		else if (percent <= 3)
		{
			return GambleRewardGrade.Grade2;
		}
		else if (percent <= 5)
		{
			return GambleRewardGrade.Grade3;
		}
		else if (percent <= 30)
		{
			return GambleRewardGrade.Grade4;
		}
		else if (percent <= 70)
		{
			return GambleRewardGrade.Grade5;
		}
		else
		{
			return GambleRewardGrade.Grade6;
		}
	}

	public int GetPercentByRewardGrade(GambleRewardGrade gambleRewardGrade)
	{
		// Returns each grade's upper bound from the percent overload, so the two methods
		// round-trip; any other value maps to 100.
		switch (gambleRewardGrade)
		{
		case GambleRewardGrade.Grade1:
			return 1;
		case GambleRewardGrade.Grade2:
			return 3;
		case GambleRewardGrade.Grade3:
			return 5;
		case GambleRewardGrade.Grade4:
			return 30;
		case GambleRewardGrade.Grade5:
			return 70;
		case GambleRewardGrade.Grade6:
			return 100;
		default:
			return 100;
		}
	}

	public GambleRewardGrade GetRewardGradeByPercent(int percent, out cGambleRewardGroupInfo groupInfo)
	{
		// A null group list counts as empty, so the result is Grade6 with a null group.
		cGambleRewardGroupInfo[] sortedGroupList = Singleton<NetDataManager>.Instance.Gamble.groupList ?? new cGambleRewardGroupInfo[0];
		cGambleRewardGroupInfo gradeGroupInfo = null;

		var tmpSortedGroupList =
			from gambleRewardGroup in
				(from gambleRewardGroup
					in sortedGroupList
					orderby gambleRewardGroup.percent descending
				 select gambleRewardGroup
				)
			select gambleRewardGroup;

		// Groups are walked from the highest percent down; each one above percent is remembered,
		// and the walk stops at the first one at or below it. Groups 100, 30, 5 with percent 10
		// give the 30 group; percent 200 gives the 100 group.
		foreach (var gambleRewardGroup in tmpSortedGroupList) 
		{
			if (gambleRewardGroup == null)
			{
				continue;
			}
			if (gambleRewardGroup.percent <= percent)
			{
				if (gradeGroupInfo == null)
				{
					gradeGroupInfo = gambleRewardGroup;
				}
				break;
			}
			gradeGroupInfo = gambleRewardGroup;
		}
		groupInfo = gradeGroupInfo;

		if (gradeGroupInfo != null)
		{
			return GetRewardGradeByPercent(gradeGroupInfo.percent);
		}

		return GambleRewardGrade.Grade6;
	}

	public GambleRewardGrade GetRewardGradeByScore(long score, out cGambleRewardGroupInfo groupInfo)
	{
		cGambleRewardGroupInfo[] sortedGroupList = Singleton<NetDataManager>.Instance.Gamble.groupList ?? new cGambleRewardGroupInfo[0];
		cGambleRewardGroupInfo gradeGroupInfo = null;

		var tmpSortedGroupList =
			from gambleRewardGroup in
				(from gambleRewardGroup
					in sortedGroupList
					orderby gambleRewardGroup.percent descending
				 select gambleRewardGroup
				)
			select gambleRewardGroup;

		// The last group in descending-percent order whose score is not above the given score is
		// kept. Groups (100, score 0), (30, 500), (5, 2000) with score 800 give the 30 group, so
		// Grade4.
		foreach (var gambleRewardGroup in tmpSortedGroupList) 
		{
			if (gambleRewardGroup == null)
			{
				continue;
			}

			if (gambleRewardGroup.score > score)
			{
				break;
			}
			gradeGroupInfo = gambleRewardGroup;
		}
		groupInfo = gradeGroupInfo;

		if (gradeGroupInfo != null)
		{
			return GetRewardGradeByPercent(gradeGroupInfo.percent);
		}

		return GambleRewardGrade.Grade6;
	}

	public void Update()
	{
		// No polling while a stage is playing or the mode is closed, so expired countdowns are
		// acted on only afterwards.
		if (Singleton<StageManager>.Instance.IsPlaying())
		{
			return;
		}

		if (Singleton<PlayDataManager>.Instance.isOpenGamble() == false)
		{
			return;
		}

		UpdateGamleNextCalTime();
		UpdateGamleNextStartTime();
	}

	public void reserveLocalNotification()
	{
		// With the gamble slot off, any pending close reminder is cancelled and nothing is
		// scheduled.
		if (Singleton<PlayDataManager>.Instance.UserData.IsPushContent(ePushSlot.PushSlot_Gamble) == false)
		{
			Singleton<BenzeneManager>.Instance.CancelLocalNotification(LocalNotificationReservedType.ScoreChallengeCloseBefore10min);
			return;
		}

		var calendarSpendSecs = 600;
		// 600 s are taken off the time to close; e.g. 1800 s to close schedules the reminder 1200
		// s from now. With 600 s or less left, no reservation is changed.
		var notificationSec = (int)Mathf.Max(0f, GetRemainGambleCloseTime() - calendarSpendSecs);

		if (notificationSec > 0)
		{
			Singleton<BenzeneManager>.Instance.CancelLocalNotification(LocalNotificationReservedType.ScoreChallengeCloseBefore10min);
			Singleton<BenzeneManager>.Instance.SetLocalNotification(LocalNotificationReservedType.ScoreChallengeCloseBefore10min, LocalNotificationType.LN_ScoreChallengeCloseBefore10min, Singleton<GameDataManager>.Instance.textDataHandler.GetText(6106), Singleton<GameDataManager>.Instance.textDataHandler.GetText(31334), System.DateTime.Now.AddSeconds(notificationSec));
		}
	}

	public GambleState GetGambleState()
	{
		// Checks run in a fixed priority order, so each state hides the ones after it; e.g. a
		// pending server calculation reports Calculation even inside the calculation window.
		if (Singleton<PlayDataManager>.Instance.isOpenGamble() == false)
		{
			return GambleState.NotOpen;
		}
		else if (Singleton<NetDataManager>.Instance.Gamble.needCal)
		{
			return GambleState.Calculation;
		}
		else if (IsCalculationTime())
		{
			return GambleState.Processing;
		}
		else if (Singleton<NetDataManager>.Instance.Gamble.canPlay == false)
		{
			return GambleState.Preparing;
		}
		return GambleState.Proceeding;
	}

	// 계산 시간 되면
	public void UpdateGamleNextCalTime()
	{
		// Fires when the calculation countdown reaches zero while play is open and no calculation
		// is pending; the wait flag then blocks repeats.
		if (GetRemainGambleNextCalTime() == 0f && _waitGambleModeData == false && Singleton<NetDataManager>.Instance.Gamble.needCal == false && Singleton<NetDataManager>.Instance.Gamble.canPlay == true)
		{	
			SendGambleDataReq();
		}
	}

	// 시작 시간 되면
	public void UpdateGamleNextStartTime()
	{	
		// The start countdown is watched only while canPlay is false.
		if (GetRemainGambleNextStartTime() == 0f && _waitGambleModeData == false && Singleton<NetDataManager>.Instance.Gamble.needCal == false && Singleton<NetDataManager>.Instance.Gamble.canPlay == false)
		{
			SendGambleDataReq();
		}
	}

	public void SendGambleDataReq()
	{
		if (_waitGambleModeData == false)
		{
			cCG_USER_GAME_DATA_GAMBLE_REQ packet = new cCG_USER_GAME_DATA_GAMBLE_REQ();
			// The expected response opcode is passed along with the request.
			Singleton<NetManager>.Instance.SendPacket(ePacketOpcode.CG_USER_GAME_DATA_GAMBLE_REQ, ePacketOpcode.GC_USER_GAME_DATA_GAMBLE_RES, packet, false);
			_waitGambleModeData = true;
		}
	}

	#region Push Setting Event
	private void OnChangedPushState(ePushSlot pushType, bool active)
	{
		// Both the gamble slot and PushSlot_Use reschedule, but reserveLocalNotification itself
		// checks only the gamble slot.
		if (pushType == ePushSlot.PushSlot_Gamble)
		{
			reserveLocalNotification();
		}
		else if (pushType == ePushSlot.PushSlot_Use)
		{
			reserveLocalNotification();
		}
	}

	private void OnDestroy()
	{
		// The existence check makes sure the handler is removed only from a PlayDataManager that
		// is still there.
		if (Singleton<PlayDataManager>.IsExistInstance() == true) {
			Singleton<PlayDataManager>.Instance.UserData.OnChangePushStateListenter -= OnChangedPushState;
		}
	}
	#endregion
}
