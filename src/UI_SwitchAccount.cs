/*
 * Offers to switch to the account in the login response, showing its name, ruby, level, progress
 * and grade icon. Yes opens the confirmation message box. No and the back button set userDestroy,
 * and No also opens sign-up when no account exists; closing sign-up sends a create-account request
 * with the entered name. When the object is destroyed with userDestroy set and a NetDataManager
 * instance exists, a logout is started.
 */
using UnityEngine;

public class UI_SwitchAccount : UIBase
{
	public UILabel labelRuby;
	public UILabel labelCombatLevel;
	public UILabel labelHigestChapter;
	public UILabel labelCombatLevelExp;
	public UILabel labelUserName;
	public UILabel labelMessage1;
	public UILabel labelMessage2;
	public UISprite spriteCombatLevelExp;
	public UITexture textureCombatLevelMark;
	private cGC_VALRARIX_LOGIN_RES _valrarixLoginRes;
	public bool userDestroy;
	public void Init()
	{
		UI_Connecting uI = Singleton<UIManager>.Instance.GetUI<UI_Connecting>("Connecting");
		if (null != uI)
		{
			uI.FadeIn();
		}
		this._valrarixLoginRes = Singleton<NetDataManager>.Instance.Login.valrarixLoginRes;
		// Without a login response, the labels keep their authored text.
		if (this._valrarixLoginRes != null)
		{
			int message1TextId = 3042;
			int message2TextId = 3043;
			// Text 55 on Android and 56 elsewhere is inserted into both messages.
			int key = (!ProjectA.Util.IsPlatform_Andriod()) ? 56 : 55;
			string platformText = Singleton<GameDataManager>.Instance.textDataHandler.GetText(key);
			this.labelMessage1.text = string.Format(Singleton<GameDataManager>.Instance.textDataHandler.GetText(message1TextId), platformText);
			this.labelMessage2.text = string.Format(Singleton<GameDataManager>.Instance.textDataHandler.GetText(message2TextId), platformText);
			this.labelUserName.text = this._valrarixLoginRes.playerName;
			this.labelRuby.text = string.Format("{0:n0}", this._valrarixLoginRes.ruby);
			this.labelCombatLevel.text = this._valrarixLoginRes.legionLevel.ToString();
			// The label's own text id is reused as a format, with the last stage order number as
			// its argument.
			this.labelHigestChapter.text = Singleton<GameDataManager>.Instance.textDataHandler.GetText(this.labelHigestChapter.GetTextId(), new object[]
			{
				this._valrarixLoginRes.lastStageOrderNumber
			});
			this.UpdateExp();
			this.UpdateTitleIcon();
		}
	}
	public void UpdateExp()
	{
		// At max level the exp label shows a fixed text and the fill sprite is left unchanged.
		if (Singleton<GameDataManager>.Instance.DefCombatLevelDataHandler.IsMaxLevel(this._valrarixLoginRes.legionLevel))
		{
			this.labelCombatLevelExp.text = Singleton<GameDataManager>.Instance.textDataHandler.GetText(2333);
		}
		else
		{
			float num = (float)Singleton<GameDataManager>.Instance.DefCombatLevelDataHandler.FindExpMax(this._valrarixLoginRes.legionLevel);
			this.labelCombatLevelExp.text = string.Format("{0:n0}", this._valrarixLoginRes.legionExp);
			// The fill is exp over the level's exp cap, e.g. 300 of 1200 gives 0.25.
			this.spriteCombatLevelExp.fillAmount = (float)this._valrarixLoginRes.legionExp / num;
		}
	}
	public void UpdateTitleIcon()
	{
		CombatGradeData data = Singleton<GameDataManager>.Instance.CombatGradeDataHandler.GetData(this._valrarixLoginRes.legionGrade);
		if (data == null)
		{
			return;
		}
		this.textureCombatLevelMark.mainTexture = Singleton<GameDataManager>.Instance.iconTextureDataHandler.GetIconTexture(data.icon);
	}
	/// <summary>
	/// Falls back to the client's default title when the achievement is missing, its reward is not
	/// a title, or the title lookup returns null.
	/// </summary>
	public TitleData FindTitleData(int achievementID)
	{
		TitleData titleData = null;
		AchievementData data = Singleton<GameDataManager>.Instance.achievementDataHandler.GetData(achievementID);
		if (data != null && data.rewardType == EAchieveRewardType.Title)
		{
			titleData = Singleton<GameDataManager>.Instance.titleDataHandler.GetData(data.reward_Val1);
		}
		if (titleData == null)
		{
			int defaultTitleID = Singleton<GameDataManager>.Instance.ClientConstant.constantData.Client.DefaultTitleID;
			titleData = Singleton<GameDataManager>.Instance.titleDataHandler.GetData(defaultTitleID);
		}
		return titleData;
	}
	public void OnClickYes()
	{
		Singleton<UIManager>.Instance.CreateSwitchAccountMessageBox(true);
		this.Hide();
	}
	public void OnClickNo()
	{
		this.Hide();
		if (!Singleton<NetDataManager>.Instance.isExistMyAccount)
		{
			UI_SignUp uI_SignUp = Singleton<UIManager>.Instance.CreateUI<UI_SignUp>("SignUp", true, true, null, true);
			// The handler sends the create request with the name given when sign-up closes.
			uI_SignUp.OnCloseEventListener += new UI_SignUp.CloseEvent(this.SendPacketCreateAccount);
		}
		// Marks the close as made by the user, so OnDestroy starts the logout.
		this.userDestroy = true;
	}
	private void SendPacketCreateAccount(string playerName)
	{
		cCG_USER_CREATE_GAME_DATA_REQ createRequest = new cCG_USER_CREATE_GAME_DATA_REQ();
		createRequest.playerName = playerName;
		createRequest.lang = Singleton<LocalizeManager>.Instance.GetLanguageTag();
		Singleton<NetManager>.Instance.SendPacket(ePacketOpcode.CG_USER_CREATE_GAME_DATA_REQ, ePacketOpcode.GC_USER_CREATE_GAME_DATA_RES, createRequest, true);
		// Records the requested name as the player id being created, after the request is sent.
		Singleton<NetDataManager>.Instance.creatingPlayerId = playerName;
	}
	public void Hide()
	{
		Singleton<UIManager>.Instance.DestroyUI("SwitchAccount");
	}
	public override bool AndroidBackButton()
	{
		this.userDestroy = true;
		return base.AndroidBackButton();
	}
	protected override void OnDestroy()
	{
		base.OnDestroy();
		// Destruction through OnClickYes leaves userDestroy false, so no logout happens.
		if (!this.userDestroy)
		{
			return;
		}
		if (Singleton<NetDataManager>.IsExistInstance())
		{
			Benzene.Instance.Logout(new BenzeneCallBack.BenzeneLogoutCallBack());
		}
	}
}
