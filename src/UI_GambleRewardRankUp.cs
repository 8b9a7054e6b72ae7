using UnityEngine;

/// <summary>
/// Short notice that the run reached a better reward group, with that group's reward. It removes
/// itself after duration seconds and, like UI_GambleBestScore, moves up once when the other notice
/// is already on screen.
/// </summary>
public class UI_GambleRewardRankUp : UIBase
{
	public UI_GambleReward uiGambleReward;

	public float duration = 2.0f;
	public bool MoveUI = false;

	public override void Awake()
	{
		base.Awake();
		Invoke("DestroySelf", duration);
	}

	void Start()
	{
		UI_GambleBestScore bestScoreUI = Singleton<UIManager>.Instance.GetUI<UI_GambleBestScore>("GambleBestScore");
		if (null != bestScoreUI && false == bestScoreUI.MoveUI)
		{
			this.transform.Translate(new Vector3(0, 240 * Singleton<UIManager>.Instance.transform.localScale.y, 0));
			MoveUI = true;
		}
	}

	/// <summary>
	/// A newer group while the notice is shown updates it and restarts its time.
	/// </summary>
	public void SetRewardGroup(cGambleRewardGroupInfo group)
	{
		UI_GambleLobby.SetReward(uiGambleReward, group);

		CancelInvoke("DestroySelf");
		Invoke("DestroySelf", duration);
	}

	private void DestroySelf()
	{
		Singleton<UIManager>.Instance.DestroyUI("GambleRewardRankUp");
	}
}
