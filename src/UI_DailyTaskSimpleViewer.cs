/*
 * Compact lobby entry for daily tasks. It shows a lock or content state, the main task's progress,
 * a new mark while any other task can be rewarded, and a complete mark once all of them are done.
 * Awake subscribes to list-change and reward events and builds the data at once, and every list
 * change rebuilds the main task and list, then progress, then content state. Pressing the entry
 * opens a lock popup, an empty-list message or the full UI_DailyTask window.
 */
using UnityEngine;
using System.Collections.Generic;
using ProjectA;

public class UI_DailyTaskSimpleViewer : UIBase
{
	public GameObject 			objContentInfo;
	public GameObject 			objLockImage;
	public GameObject 			objNewMark;
	public GameObject 			objComplete;
	public UISprite 			sprDailyMissionIcon;
	public UILabel 				labelTaskProgress;
	public TweensPlayer			tweensPlayer;

	public AchievementInfo		dailyMainTask;

	List<AchievementInfo> 		infoList = new List<AchievementInfo>();

	void Awake()
	{
		base.Awake();

		Singleton<AchievementManager>.Instance.OnChangedAchievementListenter -= OnNotify_ChangedAchievementList;
		Singleton<AchievementManager>.Instance.OnChangedAchievementListenter += OnNotify_ChangedAchievementList;

		Singleton<AchievementManager>.Instance.OnReciveRewardAchievementListener -= OnNotify_ReciveReward;
		Singleton<AchievementManager>.Instance.OnReciveRewardAchievementListener += OnNotify_ReciveReward;

		OnNotify_ChangedAchievementList();
	}

	void OnEnable()
	{
		UpdateContent();
	}

	public void UpdateContent()
	{
		// Content counts as open only when the daily task is unlocked and the open-effect value is
		// non-zero. Its info panel needs a non-empty daily list as well.
		bool isOpenContent = IsOpenDailyTask() && Singleton<PlayDataManager>.Instance.GetOpenFx_DailyQuest() != 0;

		bool isActivate = isOpenContent && !Singleton<AchievementManager>.Instance.dailyList.IsNullOrEmpty();

		if(objContentInfo.activeSelf != isActivate)
			objContentInfo.SetActive(isActivate);

		if(objLockImage.activeSelf != !isOpenContent)
			objLockImage.SetActive(!isOpenContent);

		// A locked entry shows its icon in black, and an open one in white.
		if(!isOpenContent)
			sprDailyMissionIcon.color = Color.black;
		else
			sprDailyMissionIcon.color = Color.white;
	}

	public bool IsOpenDailyTask()
	{
		return Singleton<PlayDataManager>.Instance.IsOpenDailyTask();
	}

	void UpdateProgress()
	{
		if(dailyMainTask != null)
			labelTaskProgress.text = string.Format("< {0} / {1} >", dailyMainTask.curr, dailyMainTask.max);

		// isDoneTask starts true, so an empty infoList shows the complete mark. The main task is
		// not in infoList and does not affect either mark.
		bool isReward = false;
		bool isDoneTask = true;

		for(int i=0; i<infoList.Count; i++)
		{
			AchievementInfo info = infoList[i];
			if(info == null)
				continue;

			if(info.IsReward)
				isReward = true;

			if(info.IsDone == false)
				isDoneTask = false;
		}

		if(objNewMark.activeSelf != isReward)
			objNewMark.SetActive(isReward);

		if(objComplete.activeSelf != isDoneTask)
			objComplete.SetActive(isDoneTask);
	}

	void InitList()
	{
		infoList.Clear();
		// The main task is cleared before the rebuild, so a list without an orderID 1 entry leaves
		// it null and the progress label keeps its last text.
		dailyMainTask = null;
		for(int i=0; i<Singleton<AchievementManager>.Instance.dailyList.Count; i++)
		{
			AchievementInfo info = Singleton<AchievementManager>.Instance.dailyList[i];
			if(info == null)
				continue;
			
			info = info.FindLastInfo();
			
			// dailyMainTask is rebuilt each time: the first order-1 entry becomes the main task,
			// and every other task goes to infoList.
			if(dailyMainTask == null && info.scriptData.orderID == 1)
			{
				dailyMainTask = info;
			}
			else
			{
				infoList.Add(info);
			}
		}
	}

	public void OnNotify_DailyTask()
	{
		// The lock image's current state decides the action, so UpdateContent must have run for
		// the click to match the shown state.
		if(objLockImage.activeSelf)
		{
			UIManager.Instance.CreateUI(UI_LockDailyTask.UIName, false, true);
		}
		else if(Singleton<AchievementManager>.Instance.dailyList.IsNullOrEmpty())
		{
			UIManager.Instance.AddInstantMessage(Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(1630), 0);
		}
		else
		{
			UIManager.Instance.CreateUI<UI_DailyTask>(UI_DailyTask.UIName, false, UIType.DailyTask, true);
		}
	}

	public void OnNotify_ReciveReward(AchievementInfo info)
	{
		// Null entries or missing script data are ignored, and only daily-category rewards refresh
		// the marks.
		if(info == null || info.scriptData == null)
			return;
		if(info.scriptData.category != EAchieveCategory.Daily)
			return;
		
		UpdateProgress();
	}
	
	public void OnNotify_ChangedAchievementList()
	{
		InitList();
		
		UpdateProgress();
		
		UpdateContent();
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		
		if(Singleton<AchievementManager>.IsExistInstance())
		{
			Singleton<AchievementManager>.Instance.OnChangedAchievementListenter -= OnNotify_ChangedAchievementList;
			Singleton<AchievementManager>.Instance.OnReciveRewardAchievementListener -= OnNotify_ReciveReward;
		}
	}

	public void OnNotify_Press()
	{
		PlaySubTweens(gameObject, UITweener.ActionType.Type5, false);
	}

	public void PlaySubTweens(GameObject gameObject, UITweener.ActionType actionType, bool reverse)
	{
		// Affects only child tweens whose action type matches. Reverse playback runs each from its
		// current point, and forward playback resets each to its start first.
		UITweener[] tweens = gameObject.GetComponentsInChildren<UITweener>();
		for (int i = 0; i < tweens.Length; i++)
		{
			if(tweens[i].actionType != actionType)
				continue;
			
			if(reverse)
			{
				tweens[i].PlayReverse(0, 0);
				continue;
			}

			tweens[i].SetValidActionType(true);
			tweens[i].ResetToBeginning();
			tweens[i].PlayForward(0);
		}
	}
}
