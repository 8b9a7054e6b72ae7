/*
 * Shows the gamble best score for duration seconds, then destroys itself through the UI manager.
 * Awake finds the scoremeter UI once, and Update copies its score every frame. Start moves this UI
 * up by 240 times the UI root's vertical scale when the rank-up reward UI exists and has not moved
 * itself.
 */
using UnityEngine;

public class UI_GambleBestScore : UIBase
{
	public UILabel labelTitle;
	public UILabel labelScore;

	public float duration = 0.0f;
	private UI_GambleScoremeter _gambleScoremeter = null;
	public bool MoveUI = false;

	public override void Awake()
	{
		_gambleScoremeter = Singleton<UIManager>.Instance.GetUI<UI_GambleScoremeter>("GambleScoremeter");
		if (null != _gambleScoremeter)
		{
			SetScore(_gambleScoremeter.GetScore());
		}
		// With the default duration of 0, removal is scheduled right away.
		Invoke("DestroySelf", duration);
	}

	void Start()
	{
		UI_GambleRewardRankUp rewardUI = Singleton<UIManager>.Instance.GetUI<UI_GambleRewardRankUp>("GambleRewardRankUp");
		if (null != rewardUI && false == rewardUI.MoveUI)
		{
			this.transform.Translate(new Vector3(0, 240 * Singleton<UIManager>.Instance.transform.localScale.y, 0 ));
			MoveUI = true;
		}
	}

	void Update()
	{
		if (null != _gambleScoremeter)
		{
			SetScore(_gambleScoremeter.GetScore());
		}
	}

	public void SetScore(int score)
	{
		// The {0:n0} format adds group separators and no decimals, e.g. 1234567 shows as 1,234,567
		// in an English culture.
		labelScore.text = string.Format("{0:n0}", score);
	}

	private void DestroySelf()
	{
		Singleton<UIManager>.Instance.DestroyUI("GambleBestScore");
	}

	public void OnNotify_ChangeScore( int score)
	{
		SetScore(score);
	}

	void OnDestroy()
	{
		if (Singleton<UIManager>.IsExistInstance())
		{
			Singleton<UIManager>.Instance.GetUI<UI_GambleScoremeter>("GambleScoremeter");
		}
	}
}
