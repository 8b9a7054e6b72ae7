/*
 * Detail content for stats. SetData stores the record, content height comes from the background
 * sprite, and Init binds the parent row's record during Awake.
 */
using UnityEngine;

public class UIQuestDetail_Status : UIQuestDetail_Content
{
	public UILabel labelSceATK;
	public UILabel labelSceHP;
	public UILabel labelSceMP;
	public UILabel labelConqATK;
	public UILabel labelConqHP;
	public UILabel labelConMP;
	public UILabel labelDesc;
	public UISprite imageBackground;

	protected override void Init()
	{
		this.SetData(_itemRenderer._achievementInfo);
	}

	public override void SetData(AchievementInfo data)
	{
		this._achievementInfo = data;
	}

	public override float content_Height
	{
		get { return imageBackground.height; }
	}
}
