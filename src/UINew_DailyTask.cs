/*
 * Daily-task badge: ActiveDailyTask saves a PlayerPrefs flag and raises the static
 * OnUpdateListenr, so every subscribed badge rechecks UINewContentNotice.IsActiveDailyTask.
 */
using UnityEngine;

public class UINew_DailyTask : UINewContentBase
{
	public static System.Action OnUpdateListenr;

	public override void Init()
	{
		// Removing before adding keeps repeated OnEnable calls from subscribing twice.
		OnUpdateListenr -= OnNotify_UpdateState;
		OnUpdateListenr += OnNotify_UpdateState;
	}

	public override void Relese()
	{
		OnUpdateListenr -= OnNotify_UpdateState;
	}

	public override bool IsActive()
	{
		return UINewContentNotice.IsActiveDailyTask();
	}

	public void OnNotify_UpdateState()
	{
		UpdateNewContentState();
	}

	public static void ActiveDailyTask()
	{
		PlayerPrefs.SetInt("SaveOpenContent_DailyTask", 1);

		if(null != OnUpdateListenr)
		{
			OnUpdateListenr();
		}
	}
}
