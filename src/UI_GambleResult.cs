using UnityEngine;

/// <summary>
/// Result screen after a score-challenge run: score, best score and new-record mark, rank percent
/// and its change, and the reward of the rank group reached. Retry sends CG_GAMBLE_BEGIN_REQ again
/// (the reply closes this screen); OK goes back to the score-challenge lobby.
/// </summary>
public class UI_GambleResult : UIBase
{
	public UILabel labelScore;
	public UILabel labelBestScore;
	public UILabel labelRank;
	public UILabel labelRankChanged;
	public GameObject objNewRecord;
	public UI_GambleReward uiGambleReward;
	public TweensPlayer tweensPlayer;

	public override void Awake()
	{
		base.Awake();

		Singleton<SoundManager>.Instance.PlayBGM("BGM_StageEnd_Clear");

		RefreshGambleResult();

		// Played after the refresh so the tweens show labels that already hold their final values.
		if (null != tweensPlayer)
		{
			tweensPlayer.PlayTween_ChildrenByAction(UITweener.ActionType.Show, false);
		}
	}

	public void RefreshGambleResult()
	{
		GambleInfo gamble = Singleton<NetDataManager>.Instance.Gamble;

		labelScore.text = gamble.score.ToString("n0");
		labelBestScore.text = gamble.bestScore.ToString("n0");
		objNewRecord.SetActive(gamble.bRenewalRecord);

		// A percent of 0 means the run has no rank yet.
		labelRank.text = (0 < gamble.afterPercent)
			? string.Format(Singleton<GameDataManager>.Instance.textDataHandler.GetText(10041), gamble.afterPercent)
			: "-";

		// A lower percent is a better standing; no earlier percent (0) or no change shows a dash.
		int percentChanged = gamble.beforePercent - gamble.afterPercent;
		if (0 == gamble.beforePercent || 0 == gamble.afterPercent || 0 == percentChanged)
		{
			labelRankChanged.text = "-";
		}
		else
		{
			labelRankChanged.text = string.Format("{0}{1}", percentChanged > 0 ? "▲" : "▼", Mathf.Abs(percentChanged));
		}

		cGambleRewardGroupInfo group = null;
		if (null != gamble.groupList && 0 < gamble.afterPercent)
		{
			Singleton<GambleManager>.Instance.GetRewardGradeByPercent(gamble.afterPercent, out group);
		}
		UI_GambleLobby.SetReward(uiGambleReward, group);
	}

	public void OnClickRetry()
	{
		UI_GambleLobby.RequestGambleBegin(gameObject);
	}

	public void OnClickOk()
	{
		Singleton<UIManager>.Instance.DestroyUI("GambleResult");
		Singleton<UIEventHandler>.Instance.LoadMainScoreChallengeLobbyScene();
	}

	void OnMsgBoxGotoRubyShop()
	{
		Singleton<UIManager>.Instance.CreateShop(EShopType.Ruby);
	}

	void OnMsgBoxCancel()
	{
	}

	public override bool AndroidBackButton()
	{
		OnClickOk();
		return true;
	}
}
