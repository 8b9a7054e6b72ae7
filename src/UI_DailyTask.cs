/*
 * Full daily-task window. It splits the achievement manager's daily list into one main task, the
 * first entry with orderID 1, and the remaining tasks shown in a virtual scroll list. Awake
 * subscribes to reward notifications. Start builds and sorts the list, binds the main task's
 * renderer to this window and starts a one-second timer for the time left today. When that time
 * reaches zero, the list is re-sorted and redrawn with the time-over flag.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ProjectA;

public class UI_DailyTask : UIBase, IAchieveItemRenderer
{
	public const string UIName = "DailyTask";
	public UILabel 					labelLeftTime;
	public UILabel 					labelTaskProgress;
	public UILabel 					labelRewardValue;
	public UISliderAnimation  		progressBar;
	public UIDraggablePanel 		scrollView;
	public GameObject 				objCompleteIcon;
	public GameObject 				objRewardIcon;
	public UIScaleMark				scaleMark;
	
	public AchievementInfo 			dailyMainTask;
	bool 							_timeOver;
	public List<AchievementInfo> 	infoList = new List<AchievementInfo>();

	public override void Awake()
	{
		base.Awake();

		// Removing the handler before adding it keeps one subscription even if Awake runs again on
		// a reused instance.
		Singleton<AchievementManager>.Instance.OnReciveRewardAchievementListener -= OnNotify_ReciveReward;
		Singleton<AchievementManager>.Instance.OnReciveRewardAchievementListener += OnNotify_ReciveReward;

		UINew_DailyTask.ActiveDailyTask();
	}

	void Start()
	{
		// Without packet data Start returns early: the list stays empty, no renderer is bound and
		// the timer coroutine is not started.
		if (Singleton<AchievementManager>.Instance.packetArray == null)
			return;

		for(int i=0; i<Singleton<AchievementManager>.Instance.dailyList.Count; i++)
		{
			AchievementInfo info = Singleton<AchievementManager>.Instance.dailyList[i];
			if(info == null)
				continue;

			// Each entry is replaced by the result of FindLastInfo before it is classified or
			// stored.
			info = info.FindLastInfo();

			if(dailyMainTask == null && info.scriptData.orderID == 1)
			{
				dailyMainTask = info;
			}
			else
			{
				infoList.Add(info);
			}
		}
		infoList.Sort(Sort);

		scrollView.CellPaddingHeight = UIConfig_List.offsetHeight;
		scrollView.Init(infoList.Count, OnNotify_ChangeIndex);

		if(dailyMainTask != null)
		{
			dailyMainTask.itemRenderer = this;
			// The scale mark gets max minus 1, for example 4 for a main task with a max of 5.
			scaleMark.Init(dailyMainTask.max - 1);
		}

		UpdateData();

		StartCoroutine(UpdateLeftTime());
	}

	public void UpdateData()
	{
		// With no main task, only the progress bar is reset and the labels stay unchanged.
		if(dailyMainTask == null)
		{
			progressBar.value = 0;
			return;
		}

		if(objCompleteIcon.activeSelf != dailyMainTask.IsDone)
			objCompleteIcon.SetActive(dailyMainTask.IsDone);
		
		objRewardIcon.SetActive(dailyMainTask.IsReward && !dailyMainTask.IsDone);

		// The progress ratio is curr divided by max, for example 3 of 5 gives 0.6. When the bar is
		// already full, the value is set directly instead of animated.
		float ratio = (float)dailyMainTask.curr / (float)dailyMainTask.max;

		if(progressBar.value >= 1f)
		{
			progressBar.value = ratio;
		}
		else
		{
			progressBar.SliderAnim(ratio);
		}

		labelRewardValue.text = dailyMainTask.scriptData.reward_Val1.ToString("n0");
		labelTaskProgress.text = string.Format("< {0} / {1} >", dailyMainTask.curr, dailyMainTask.max);
	}
	
	public void SetTimeOver(bool value)
	{
		// Acts only when the flag changes, because the sort depends on _timeOver and ResetData
		// redraws every visible row with it.
		if(_timeOver == value)
			return;
		
		_timeOver = value;
		
		infoList.Sort(Sort);

		scrollView.ResetData();
	}

	IEnumerator UpdateLeftTime()
	{
		while(true)
		{
			// TimeParser is fed through its static calc_sec, so hours, mins and secs must be read
			// after that assignment.
			TimeParser.calc_sec = (long)Singleton<AchievementManager>.Instance.remainingTimeForToday;
			string time = string.Format("{0:00}:{1:00}:{2:00}", TimeParser.hours, TimeParser.mins, TimeParser.secs);
			labelLeftTime.text = Singleton<GameDataManager>.Instance.textDataHandler.GetText(2357, time);

			SetTimeOver(TimeParser.total_sec <= 0);

			yield return new WaitForSeconds(1f);
		}
	}

	/// <summary>
	/// Scroll-view callback: maps a row index to its infoList entry and passes the time-over state
	/// so the row can show expired tasks.
	/// </summary>
	public void OnNotify_ChangeIndex(UIListItem item, int index)
	{
		UIDailyTaskItemRenderer itemRenderer = item.Target.GetComponent<UIDailyTaskItemRenderer>();
		if(null == itemRenderer)
			return;

		AchievementInfo info = infoList.FindItem_Index(index);
		if(info == null)
			return;
		
		info = info.FindLastInfo();

		itemRenderer.SetData(info, index, _timeOver);
	}

	/// <summary>
	/// Sort order: rewardable tasks first. After time-over, tasks still in progress go after the
	/// others. Then unfinished tasks come before done ones, then ascending orderID, then ascending
	/// id. For example, two tasks that cannot be rewarded, one done and one not, put the unfinished
	/// one first.
	/// </summary>
	public int Sort(AchievementInfo data1, AchievementInfo data2)
	{
		//보상대기
		if(data1.IsReward && !data2.IsReward)
			return -1;
		
		if(!data1.IsReward && data2.IsReward)
			return 1;

		if(_timeOver)
		{
			//마감된 것 중에
	
			bool b1 = (data1.IsProgressing);
			bool b2 = (data2.IsProgressing);

			if(b1 && !b2)
				return 1;
			
			if(!b1 && b2)
				return -1;
		}

		//남은 완료되지 않은 미션
		
		if(data1.IsDone && !data2.IsDone)
			return 1;

		if(!data1.IsDone && data2.IsDone)
			return -1;

		if(data1.scriptData.orderID > data2.scriptData.orderID)
			return 1;

		if(data1.scriptData.orderID < data2.scriptData.orderID)
			return -1;

		return data1.scriptData.id.CompareTo(data2.scriptData.id);
	}

	public void OnNotify_Close()
	{
		Singleton<UIManager>.Instance.DestroyUI(UI_DailyTask.UIName);
	}

	public void OnNotify_ReciveReward(AchievementInfo info)
	{
		// Only daily-category rewards refresh the view. Only the main task's display is updated;
		// the scroll list is not re-sorted.
		if(info.scriptData.category != EAchieveCategory.Daily)
			return;

		UpdateData();
	}

	public void OnNotify_MainReward()
	{
		// The request goes out only while a main task exists and its reward is claimable.
		if(dailyMainTask == null || !dailyMainTask.IsReward)
			return;
		Singleton<AchievementManager>.Instance.Send_ReciveReward(dailyMainTask);
	}
	
	protected override void OnDestroy()
	{
		base.OnDestroy();

		// Unbinds the renderer so the main task no longer points at a destroyed window.
		if(dailyMainTask != null)
			dailyMainTask.itemRenderer = null;

		// Unsubscribes only if the manager still exists during teardown.
		if(Singleton<AchievementManager>.IsExistInstance())
			Singleton<AchievementManager>.Instance.OnReciveRewardAchievementListener -= OnNotify_ReciveReward;
	}
}
