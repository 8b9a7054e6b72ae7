using UnityEngine;

/// <summary>
/// In-play score-challenge meter: the score counts up toward the stage score, and the gauge fills
/// toward the score of the next reward group. Passing the best score opens "GambleBestScore" once;
/// reaching a better reward group opens "GambleRewardRankUp".
/// </summary>
public class UI_GambleScoremeter : UIBase
{
	public UILabel labelScore;
	public UILabel labelBestScore;
	public UISprite imageGaugeBar;
	public UI_GambleReward uiNextReward;

	public UIPanel Panel { get; set; }

	private int _score = 0;
	private long _beforeBestScore = 0;
	private bool _bestScoreNoticed = false;
	private cGambleRewardGroupInfo _rewardGroup = null;
	private SequencialNumberUpdater _numberUpdater = new SequencialNumberUpdater();

	public override void Awake()
	{
		base.Awake();

		Panel = GetComponent<UIPanel>();

		_beforeBestScore = Singleton<NetDataManager>.Instance.Gamble.bestScore;
		labelBestScore.text = _beforeBestScore.ToString("n0");

		_numberUpdater.Init(0, 0);
		// The shown score moves toward the real score in steps instead of jumping to it.
		_numberUpdater.SetUpdateNumberRatio(4f);

		_rewardGroup = FindRewardGroup(0);
		UpdateScore(true);
	}

	void Update()
	{
		UpdateScore(false);
	}

	public int GetScore()
	{
		return _score;
	}

	private void UpdateScore(bool immediate)
	{
		if (false == immediate && false == _numberUpdater.Update(Singleton<StageManager>.Instance.GetUiScore()))
		{
			return;
		}

		_score = _numberUpdater.GetValue();
		labelScore.text = _score.ToString("n0");

		if (false == _bestScoreNoticed && 0 < _beforeBestScore && _beforeBestScore < _score)
		{
			_bestScoreNoticed = true;
			Singleton<UIManager>.Instance.CreateUI<UI_GambleBestScore>("GambleBestScore", true, true, Singleton<UIManager>.Instance.topStageUIMoveablePanel.transform);
		}

		// A smaller percent is a better group.
		cGambleRewardGroupInfo group = FindRewardGroup(_score);
		if (null != group && (null == _rewardGroup || group.percent < _rewardGroup.percent))
		{
			_rewardGroup = group;
			UI_GambleRewardRankUp rankUp = Singleton<UIManager>.Instance.GetUI<UI_GambleRewardRankUp>("GambleRewardRankUp");
			if (null == rankUp)
			{
				rankUp = Singleton<UIManager>.Instance.CreateUI<UI_GambleRewardRankUp>("GambleRewardRankUp", true, true, Singleton<UIManager>.Instance.topStageUIMoveablePanel.transform);
			}
			if (null != rankUp)
			{
				rankUp.SetRewardGroup(group);
			}
		}

		UpdateGauge();
	}

	/// <summary>
	/// Fills from the current group's score to the next better group's score and shows that
	/// group's reward; at the best group the gauge is full.
	/// </summary>
	private void UpdateGauge()
	{
		cGambleRewardGroupInfo next = null;
		cGambleRewardGroupInfo[] groupList = Singleton<NetDataManager>.Instance.Gamble.groupList;
		for (int i = 0; null != groupList && i < groupList.Length; ++i)
		{
			cGambleRewardGroupInfo g = groupList[i];
			if (null == g || g.score <= _score)
			{
				continue;
			}
			if (null == next || g.score < next.score)
			{
				next = g;
			}
		}

		long fromScore = (null != _rewardGroup) ? _rewardGroup.score : 0;
		imageGaugeBar.fillAmount = (null == next) ? 1f : Mathf.InverseLerp(fromScore, next.score, _score);
		UI_GambleLobby.SetReward(uiNextReward, next);
	}

	private cGambleRewardGroupInfo FindRewardGroup(long score)
	{
		if (null == Singleton<NetDataManager>.Instance.Gamble.groupList)
		{
			return null;
		}

		cGambleRewardGroupInfo group;
		Singleton<GambleManager>.Instance.GetRewardGradeByScore(score, out group);
		return group;
	}
}
