/*
 * Shows a popup saying that a feature opens at a given stage. Start fills the label's format
 * string with that stage number from the game constants and, for score and defense challenges,
 * adds the experience reward. OnClickClose plays the Show tweens with the flag flipped. When a
 * tween finish notification arrives and the panel alpha has reached zero, the UI is destroyed
 * under a name chosen from the content type.
 */
using UnityEngine;

public class UI_LockContent : UIBase
{
	public enum LockContentType
	{
		None,
		DailyTask,
		Gacha,
		BossChallenge,
		ScoreChallenge,
		DefenseChallenge
	}
	public UIPanel _panel;
	public TweensPlayer _TweensPlayer;
	public float _destroyTime;
	public UITweener _backTweener;
	public UILabel _TextLabel;
	public UITexture _textureRewardIcon;
	public UILabel _labelRewardDesc;
	public UILabel _labelRewardValue;
	public UI_LockContent.LockContentType _contentType;
	private void Awake()
	{
		this._TweensPlayer.PlayTween_ChildrenByAction(UITweener.ActionType.Show, false);
		if (this._backTweener != null)
		{
			this._backTweener.PlayForward(0f);
		}
	}
	private void Start()
	{
		int openContent_StageOrderID = this.GetOpenContent_StageOrderID();
		// The label's authored text is the format, e.g. "Opens at stage {0}" with 12 becomes
		// "Opens at stage 12".
		this._TextLabel.text = string.Format(this._TextLabel.text, openContent_StageOrderID);
		this.InitReward();
	}
	private void InitReward()
	{
		// Both reward labels are optional; without them the reward section is skipped.
		if (null == this._labelRewardValue || null == this._labelRewardDesc)
		{
			return;
		}
		ExperienceData experienceData = this.FindExperience();
		if (experienceData == null)
		{
			return;
		}
		this._labelRewardDesc.text = Singleton<GameDataManager>.Instance.textDataHandler.GetText(experienceData.textID, new object[]
		{
			experienceData.comparisonValue
		});
		// n0 groups thousands with no decimals in the current culture, e.g. 12500 shows as 12,500
		// in English.
		this._labelRewardValue.text = string.Format("{0:n0}", experienceData.rewardValue1);
	}
	public void OnClickClose()
	{
		this._TweensPlayer.PlayTween_ChildrenByAction(UITweener.ActionType.Show, true);
	}
	public void OnNotify_TweenFinishClose()
	{
		// The notification is ignored unless the panel has fully faded, so only a completed close
		// destroys the UI.
		if (this._panel.alpha > 0f)
		{
			return;
		}
		string uiTypeName = string.Empty;
		switch (this._contentType)
		{
		case UI_LockContent.LockContentType.DailyTask:
			uiTypeName = "LockDailyTask";
			break;
		case UI_LockContent.LockContentType.Gacha:
			uiTypeName = "LockGacha";
			break;
		case UI_LockContent.LockContentType.BossChallenge:
			uiTypeName = "LockBossChallenge";
			break;
		case UI_LockContent.LockContentType.ScoreChallenge:
			uiTypeName = "LockScoreChallenge";
			break;
		case UI_LockContent.LockContentType.DefenseChallenge:
			uiTypeName = "LockDefenseChallenge";
			break;
		}
		// None leaves the name empty, so nothing is destroyed.
		if (!string.IsNullOrEmpty(uiTypeName))
		{
			Singleton<UIManager>.Instance.DestroyUI(uiTypeName);
		}
	}
	public int GetOpenContent_StageOrderID()
	{
		GameConstantData constantData = Singleton<GameDataManager>.Instance.GameConstant.constantData;
		switch (this._contentType)
		{
		case UI_LockContent.LockContentType.DailyTask:
			return constantData.AchievementDaily.ActivationStageOrderNumber;
		case UI_LockContent.LockContentType.Gacha:
			return constantData.Gacha.ActivationStageOrderNumber;
		case UI_LockContent.LockContentType.BossChallenge:
			return constantData.Boss.ActivationStageOrderNumber;
		case UI_LockContent.LockContentType.ScoreChallenge:
			return constantData.ScoreChallenge.ActivationStageOrderNumber;
		case UI_LockContent.LockContentType.DefenseChallenge:
			// Defense reads the DefActivationStageOrderNumber field, not
			// ActivationStageOrderNumber.
			return constantData.CastleDefense.DefActivationStageOrderNumber;
		default:
			// None gives 0, which the label then shows.
			return 0;
		}
	}
	public ExperienceData FindExperience()
	{
		switch (this._contentType)
		{
		case UI_LockContent.LockContentType.ScoreChallenge:
			return Singleton<GameDataManager>.Instance.experienceDataHandler.Find_ExperienceData(ExperienceType.RunGambleMode);
		case UI_LockContent.LockContentType.DefenseChallenge:
			return Singleton<GameDataManager>.Instance.experienceDataHandler.Find_ExperienceData(ExperienceType.RunDefense);
		default:
			// Other content types have no reward, so InitReward leaves the labels as authored.
			return null;
		}
	}
}
