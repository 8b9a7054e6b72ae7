/*
 * Renders one daily task row: it binds an achievement record, shows its name, progress, reward
 * count and state overlays, and makes the receive button either claim the reward or jump to the
 * mode that advances the task. SetData stores the row index and the time-over flag, then calls
 * UpdateData. UpdateData resolves the latest record with FindLastInfo and links that record back
 * to this renderer through itemRenderer. Each path that swaps the record first clears the old
 * record's back-link, and OnDestroy clears it too, so a record does not keep pointing at a
 * destroyed row. The navigation handlers close the daily task UI before entering their target
 * screen.
 */
using UnityEngine;

public class UIDailyTaskItemRenderer : MonoBehaviour, IAchieveItemRenderer
{
	public UILabel labelName;
	public UILabel labelProgress;
	public UILabel labelRewardName;
	public UILabel labelRewardCount;
	public UISprite spriteBG;
	public UISprite spriteLeftBG;
	public UISprite spriteIcon;
	public UIProgressBar progressBar;
	public UIReceiveButton receiveButton;
	public GameObject objComplete;
	public GameObject objDisableBG;
	public GameObject objRewardEffect;
	/// <summary>
	/// Record currently shown; while it is bound, its itemRenderer points back to this row.
	/// </summary>
	public AchievementInfo takInfo;

	/// <summary>
	/// When true, tasks still in progress are dimmed and get the TimeOver button instead of a
	/// progress button.
	/// </summary>
	private bool _timeOver;

	/// <summary>
	/// index only picks the alternating background colors from UIConfig_List.
	/// </summary>
	public void SetData(AchievementInfo info, int index, bool timeOver)
	{
		if (takInfo != null)
		{
			takInfo.itemRenderer = null;
		}
		takInfo = info;
		this._timeOver = timeOver;
		spriteBG.color = UIConfig_List.GetBgColor(index);
		spriteLeftBG.color = UIConfig_List.GetLeftBgColor(index);

		UpdateData();
	}

	public void UpdateData()
	{
		if (takInfo != null)
		{
			takInfo.itemRenderer = null;
		}
		// The latest record is derived from the current one, so a refresh is done by calling this
		// method again rather than by passing a new record.
		takInfo = takInfo.FindLastInfo();
		takInfo.itemRenderer = this;
		labelName.text = Singleton<GameDataManager>.Instance.textDataHandler.GetText(takInfo.scriptData.nameID);
		labelProgress.text = string.Format("{0} / {1}", takInfo.curr, takInfo.max);
		// Example: curr 3 and max 5 give a bar value of 0.6.
		progressBar.value = (float)takInfo.curr / (float)takInfo.max;

		gameObject.SetActive(true);
		// Active states are only toggled when they differ from the wanted value.
		if (objComplete.activeSelf != takInfo.IsDone)
		{
			objComplete.SetActive(takInfo.IsDone);
		}

		// The row is dimmed when it is done, or when it is still in progress after time ran out; a
		// claimable reward alone does not dim it.
		bool bDisableBg = (takInfo.IsProgressing && _timeOver) || takInfo.IsDone;
		if (objDisableBG.activeSelf != bDisableBg)
		{
			objDisableBG.SetActive(bDisableBg);
		}
		if (objRewardEffect.activeSelf != takInfo.IsReward)
		{
			objRewardEffect.SetActive(takInfo.IsReward);
		}
		labelRewardCount.text = takInfo.scriptData.reward_Val1.ToString();
		UpdateState();
	}

	/// <summary>
	/// The button shows Complete when done, and TimeOver or the shared progressing layout when in
	/// progress. Otherwise it shows an enabled Receive button. The reward amount is passed in every
	/// case.
	/// </summary>
	public void UpdateState()
	{
		int curCount = takInfo.scriptData.reward_Val1;

		if (takInfo.IsDone)
		{
			receiveButton.SetButtonInfo(UIReceiveButton.ButtonType.Complete, string.Empty, curCount, string.Empty, false);
		}
		else if (takInfo.IsProgressing)
		{
			if (_timeOver)
			{
				receiveButton.SetButtonInfo(UIReceiveButton.ButtonType.TimeOver, string.Empty, curCount, string.Empty, false);
			}
			else
			{
				UIReceiveButton.SetButtonProgressingState(curCount, null, takInfo, receiveButton);
			}
		}
		else
		{
			receiveButton.SetButtonInfo(UIReceiveButton.ButtonType.Receive, string.Empty, curCount, string.Empty, true);
		}
	}

	/// <summary>
	/// Claims the reward when it is claimable. When the task is in progress, it jumps by quickType
	/// instead. Other quick types and other states do nothing.
	/// </summary>
	public void OnNotify_ReciveReward()
	{
		if (takInfo.IsReward)
		{
			Singleton<AchievementManager>.Instance.Send_ReciveReward(takInfo);
		}
		else if (takInfo.IsProgressing)
		{
			switch (takInfo.scriptData.quickType)
			{
				case EAchieveQuickType.Scenario:
					{
						OnNotify_MoveScenario();
					}
					break;

				case EAchieveQuickType.CastleDefense:
					{
						OnNotify_MoveCastleDefense();
					}
					break;

				case EAchieveQuickType.BossAttack:
					{
						OnNotify_MoveBossAttack();
					}
					break;

				case EAchieveQuickType.ShopGacha:
					{
						OnNotify_MoveShopGacha();
					}
					break;
			}
		}
	}

	/// <summary>
	/// Returns silently when the lobby UI is not found; otherwise it asks for the daily task UI to
	/// be destroyed and then enters the target mode.
	/// </summary>
	private void OnNotify_MoveScenario()
	{
		UI_Lobby ui_lobby = Singleton<UIManager>.Instance.GetUI<UI_Lobby>();
		if (null == ui_lobby)
			return;

		DestroySelf();
		ui_lobby.OnClickScenarioEnter();
	}

	private void OnNotify_MoveCastleDefense()
	{
		if (Singleton<PlayDataManager>.Instance.isOpenDefCastleMode())
		{
			UI_Lobby ui_lobby = Singleton<UIManager>.Instance.GetUI<UI_Lobby>();
			if (null == ui_lobby)
				return;

			DestroySelf();
			ui_lobby.OnClickCastleDefenseEnter();
		}
		else
		{
			// When the mode is not open, a localized message looked up by id is shown instead of
			// navigating.
			string message;
			message = Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(1632);
			Singleton<UIManager>.Instance.AddInstantMessage(message, 0.0f);
		}
	}

	private void OnNotify_MoveBossAttack()
	{
		UI_Lobby ui_lobby = Singleton<UIManager>.Instance.GetUI<UI_Lobby>();
		if (null == ui_lobby)
			return;

		DestroySelf();
		ui_lobby.OnClickBossEnter();
	}

	private void OnNotify_MoveShopGacha()
	{
		if (Singleton<PlayDataManager>.Instance.IsOpenGacha())
		{
			UI_GlobalMenu ui_global = Singleton<UIManager>.Instance.GetUI<UI_GlobalMenu>();
			if (null == ui_global)
				return;

			DestroySelf();
			ui_global.gachaSimpleViewer.OnNotify_Gacha();
		}
		else
		{
			string message;
			message = Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(1631);
			Singleton<UIManager>.Instance.AddInstantMessage(message, 0.0f);
		}
	}

	private void DestroySelf()
	{
		// Destroys the whole UI named "DailyTask", not just this row.
		Singleton<UIManager>.Instance.DestroyUI("DailyTask");
	}

	private void OnDestroy()
	{
		if (takInfo != null)
		{
			takInfo.itemRenderer = null;
		}
	}
}
