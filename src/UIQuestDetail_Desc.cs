/*
 * Detail content that shows a quest's localized description, formatted with its comparison value.
 * Its height comes from the background sprite, and its record is taken from the parent row during
 * Awake.
 */
using UnityEngine;

public class UIQuestDetail_Desc : UIQuestDetail_Content
{
	public UILabel labelDesc;
	public UISprite imageBackground;

	protected override void Init()
	{
		this.SetData(_itemRenderer._achievementInfo);
	}

	public override void SetData(AchievementInfo data)
	{
		this._achievementInfo = data;
		labelDesc.text = Singleton<GameDataManager>.Instance.textDataHandler.GetText(_achievementInfo.scriptData.explanationID, _achievementInfo.scriptData.comparisonValue);
	}

	public override float content_Height
	{
		get { return imageBackground.height; }
	}
}
