using System.Collections;
using UnityEngine;

/// <summary>
/// Score-challenge sub-lobby: the player's best score and rank, the entrance fee, the time left in
/// the round, the reward of each rank group, and the start button that sends CG_GAMBLE_BEGIN_REQ
/// (the reply loads the stage in Gamble mode and closes this screen).
/// </summary>
public class UI_GambleLobby : UIBase
{
	public UILabel labelBestScore;
	public UILabel labelRank;
	public UILabel labelEntranceFee;
	public UILabel labelAccumulatedRuby;
	public UILabel labelRemainTime;

	// One entry per reward group, from the best group down.
	public UI_GambleReward[] uiGambleRewards;

	public UIButton _EnterButton;

	public GameObject _PanelMyInfo = null;
	public GameObject _PanelRewardInfo = null;

	private bool _lockEnterButton = false;

	public void Initialize()
	{
		// Entering asks for the score-challenge data (as UI_BossLobby does); its reply redraws this screen.
		Singleton<GambleManager>.Instance.SendGambleDataReq();
		SetVisibleSubUI(true);
		RefreshGambleLobby();
	}

	/// <summary>
	/// Redraws from NetDataManager.Gamble; the game-data reply calls it after each update.
	/// </summary>
	public void RefreshGambleLobby()
	{
		GambleInfo gamble = Singleton<NetDataManager>.Instance.Gamble;

		labelBestScore.text = gamble.bestScore.ToString("n0");
		labelRank.text = Singleton<GambleManager>.Instance.IsApplyUser()
			? string.Format(Singleton<GameDataManager>.Instance.textDataHandler.GetText(10041), gamble.percent)
			: "-";
		labelEntranceFee.text = Singleton<GameDataManager>.Instance.GameConstant.constantData.ScoreChallenge.EntranceFee.ToString("n0");
		labelAccumulatedRuby.text = gamble.accumulatedRuby.ToString("n0");

		// Best group (smallest percent) first.
		cGambleRewardGroupInfo[] groups = (null != gamble.groupList) ? System.Array.FindAll(gamble.groupList, g => null != g) : new cGambleRewardGroupInfo[0];
		System.Array.Sort(groups, (a, b) => a.percent.CompareTo(b.percent));
		for (int i = 0; i < uiGambleRewards.Length; ++i)
		{
			SetReward(uiGambleRewards[i], (i < groups.Length) ? groups[i] : null);
		}

		UpdateRemainTime();
	}

	void Update()
	{
		UpdateRemainTime();
	}

	/// <summary>
	/// Shows the time to the next phase; the start button is enabled only while the round runs.
	/// </summary>
	private void UpdateRemainTime()
	{
		GambleState state = Singleton<GambleManager>.Instance.GetGambleState();

		float remainSec = 0f;
		switch (state)
		{
			case GambleState.Preparing:		remainSec = Singleton<GambleManager>.Instance.GetRemainGambleNextStartTime(); break;
			case GambleState.Proceeding:	remainSec = Singleton<GambleManager>.Instance.GetRemainGambleCloseTime(); break;
			case GambleState.Processing:	remainSec = Singleton<GambleManager>.Instance.GetRemainCalculationTime(); break;
		}

		// Seconds become ticks so the time reads HH:mm:ss; it wraps after 24 hours.
		System.DateTime time = new System.DateTime((long)(remainSec * System.TimeSpan.TicksPerSecond));
		labelRemainTime.text = time.ToString("HH:mm:ss");

		if (false == _lockEnterButton)
		{
			bool canStart = (GambleState.Proceeding == state);
			if (_EnterButton.isEnabled != canStart)
			{
				_EnterButton.isEnabled = canStart;
			}
		}
	}

	public void OnStartGamble()
	{
		GameModeLobby gameMode = Singleton<GameFramework>.Instance.GetGameMode() as GameModeLobby;
		if (null != gameMode && gameMode.IsMoving)
		{
			return;
		}

		if (RequestGambleBegin(gameObject))
		{
			StartCoroutine(onClickEnterButtonEvent());
		}
	}

	/// <summary>
	/// Checks the round and the entrance fee, then sends the begin request; used by the lobby and
	/// by the result screen's retry. A failed check shows a message box whose buttons call
	/// OnMsgBoxGotoRubyShop / OnMsgBoxCancel on target. Returns true when the request was sent.
	/// </summary>
	public static bool RequestGambleBegin(GameObject target)
	{
		if (GambleState.Proceeding != Singleton<GambleManager>.Instance.GetGambleState())
		{
			Singleton<UIManager>.Instance.MessageBox(Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(1622));
			return false;
		}

		if (Singleton<PlayDataManager>.Instance.UserData.ruby < Singleton<GameDataManager>.Instance.GameConstant.constantData.ScoreChallenge.EntranceFee)
		{
			// msg 14: not enough ruby, go to the ruby shop?
			Singleton<UIManager>.Instance.MessageBox(Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(14), target, "OnMsgBoxGotoRubyShop", "OnMsgBoxCancel");
			return false;
		}

		cCG_GAMBLE_BEGIN_REQ req = new cCG_GAMBLE_BEGIN_REQ();
		Singleton<NetManager>.Instance.SendPacket(ePacketOpcode.CG_GAMBLE_BEGIN_REQ, ePacketOpcode.GC_GAMBLE_BEGIN_RES, req, true);
		return true;
	}

	/// <summary>
	/// Ruby icon and amount when the group pays ruby, otherwise the item's icon and count; no group
	/// or an empty reward hides the icon and the count.
	/// </summary>
	public static void SetReward(UI_GambleReward reward, cGambleRewardGroupInfo group)
	{
		if (null == reward)
		{
			return;
		}

		Texture icon = null;
		long count = 0;
		if (null != group && 0 != group.ruby)
		{
			icon = Singleton<GameDataManager>.Instance.iconTextureDataHandler.GetIconTexture("Global_Ruby");
			count = group.ruby;
		}
		else if (null != group)
		{
			ItemData itemData = Singleton<GameDataManager>.Instance.itemDataHandler.GetData(group.itemGuid);
			icon = (null != itemData) ? Singleton<GameDataManager>.Instance.iconTextureDataHandler.GetIconTexture(itemData.icon) : null;
			count = group.itemCount;
		}

		bool show = (0 != count);
		if (null != reward.texRewardIcons)
		{
			reward.texRewardIcons.gameObject.SetActive(show);
			reward.texRewardIcons.mainTexture = icon;
		}
		if (null != reward.lbRewardCount)
		{
			reward.lbRewardCount.gameObject.SetActive(show);
			reward.lbRewardCount.text = count.ToString("n0");
		}
	}

	/// <summary>
	/// The button stays locked for releaseTime seconds so a second tap cannot send another request.
	/// </summary>
	private IEnumerator onClickEnterButtonEvent(float releaseTime = 5.0f)
	{
		_lockEnterButton = true;
		_EnterButton.isEnabled = false;

		yield return new WaitForSeconds(releaseTime);

		_lockEnterButton = false;
	}

	void OnDisable()
	{
		_lockEnterButton = false;
	}

	void OnMsgBoxGotoRubyShop()
	{
		Singleton<UIManager>.Instance.CreateShop(EShopType.Ruby);
	}

	void OnMsgBoxCancel()
	{
	}

	public void SetVisibleSubUI(bool visible)
	{
		UI_BossLobby.SetVisiblePanels(visible, _PanelMyInfo, _PanelRewardInfo);
	}
}
