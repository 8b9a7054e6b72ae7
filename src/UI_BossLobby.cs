using System.Collections;
using UnityEngine;

/// <summary>
/// Boss-challenge sub-lobby. The two boss pages (original and scenario boss of the current rotation)
/// are picked with OnClickOriginalBoss / OnClickScenarioBoss; the screen shows the picked boss, its
/// record times, the player's best time and rank, the tickets and the time left in the round.
/// Deck opens "BossHeroes", ranking opens "BossRanking", and attack spends a ticket with
/// CG_BOSS_BEGIN_ATTACK_REQ; the reply calls MoveToBossAttackScene.
/// </summary>
public class UI_BossLobby : UIBase
{
	public string _EnterSoundName;

	public UILabel labelBossName;
	public UILabel labelRecordTime1;
	public UILabel labelRecordTime2;
	public UILabel labelBestClearTime;
	public UILabel labelRank;
	public UILabel labelBossTicket;
	public UILabel labelRemainTime;
	public UILabel labelCondition;

	public UIButton _AttackButton;

	public GameObject _PanelBossInfo = null;
	public GameObject _PanelMyInfo = null;

	private eBossModeType _selectBossType = eBossModeType.BossModeType_Original;
	private bool _initialized = false;
	private bool _lockAttackButton = false;
	private bool _requested = false;

	public void Initialize()
	{
		// Entering asks for the boss data once; its reply (cGC_USER_GAME_DATA_BOSS_RES_HANDLER) calls Initialize again.
		if (!_requested)
		{
			_requested = true;
			Singleton<NetManager>.Instance.SendPacket(ePacketOpcode.CG_USER_GAME_DATA_BOSS_REQ, ePacketOpcode.GC_USER_GAME_DATA_BOSS_RES, new cCG_USER_GAME_DATA_BOSS_REQ(), false);
		}
		_initialized = true;

		SetVisibleSubUI(true);

		if (eBossModeType.BossModeType_Invalid != Singleton<NetDataManager>.Instance.Boss.reqBossType)
		{
			_selectBossType = Singleton<NetDataManager>.Instance.Boss.reqBossType;
		}

		Singleton<BossManager>.Instance.SetBossStateType();
		Refresh();
	}

	void OnEnable()
	{
		if (Singleton<BossManager>.IsExistInstance())
		{
			Singleton<BossManager>.Instance.AddChangeBossTicketListener(updateBossTicket);
		}

		// Coming back from the deck screen redraws with the deck's changes.
		if (_initialized)
		{
			Refresh();
		}
	}

	void OnDisable()
	{
		_lockAttackButton = false;
		_requested = false;

		if (Singleton<BossManager>.IsExistInstance())
		{
			Singleton<BossManager>.Instance.SubChangeBossTicketListener(updateBossTicket);
		}
	}

	void Update()
	{
		if (!_initialized)
		{
			return;
		}

		// Asks for new boss data when the round has ended, and redraws when the state changed.
		Singleton<BossManager>.Instance.UpdateBossNextOpenTime();
		if (Singleton<BossManager>.Instance.SetBossStateType())
		{
			Refresh();
		}
		updateRemainTime();
	}

	private void Refresh()
	{
		BossInfo bossInfo = Singleton<NetDataManager>.Instance.Boss;
		BossAttackRotationData rotationData = GetRotationData(_selectBossType);

		StageData stageData = (null != rotationData) ? Singleton<GameDataManager>.Instance.StageTable.GetData(rotationData.stageId) : null;
		labelBossName.text = (null != stageData) ? stageData.name : "-";

		// Record times are in seconds, clear times in milliseconds.
		labelRecordTime1.text = (null != rotationData) ? ToTimeText(rotationData.recordTime1 * 1000L) : "-";
		labelRecordTime2.text = (null != rotationData) ? ToTimeText(rotationData.recordTime2 * 1000L) : "-";

		int bestClearTime = (eBossModeType.BossModeType_Original == _selectBossType) ? bossInfo.originalBossBestClearTime : bossInfo.scenarioBossBestClearTime;
		labelBestClearTime.text = (0 < bestClearTime) ? ToTimeText(bestClearTime) : "-";

		labelRank.text = Singleton<BossManager>.Instance.IsApplyUser(_selectBossType)
			? string.Format(Singleton<GameDataManager>.Instance.textDataHandler.GetText(10041), Singleton<BossManager>.Instance.GetRankPercent(_selectBossType))
			: "-";

		bool locked = IsLocked(rotationData);
		labelCondition.gameObject.SetActive(locked);
		if (locked)
		{
			labelCondition.text = Singleton<GameDataManager>.Instance.textDataHandler.GetText(rotationData.conditionTextId);
		}

		updateBossTicket(Singleton<BossManager>.Instance.GetBossTicket(), Singleton<BossManager>.Instance.GetMaxBossTicket());
		updateRemainTime();
		updateBookPage();
	}

	private void updateBossTicket(int curTicket, int maxTicket)
	{
		labelBossTicket.text = string.Format("{0}/{1}", curTicket, maxTicket);
	}

	/// <summary>
	/// Time to the end of the round, or to the next round during the calculation window. The attack
	/// button works only while the round is open and the picked boss is not locked.
	/// </summary>
	private void updateRemainTime()
	{
		UIBossStateType state = Singleton<BossManager>.Instance.GetBossStateType();
		float remainSec = (UIBossStateType.Open == state)
			? Singleton<BossManager>.Instance.GetRemainBossCloseTime()
			: Singleton<BossManager>.Instance.GetRemainCalculationTime();

		System.DateTime time = new System.DateTime((long)(remainSec * System.TimeSpan.TicksPerSecond));
		labelRemainTime.text = time.ToString("HH:mm:ss");

		if (!_lockAttackButton)
		{
			bool canAttack = (UIBossStateType.Open == state) && !IsLocked(GetRotationData(_selectBossType));
			if (_AttackButton.isEnabled != canAttack)
			{
				_AttackButton.isEnabled = canAttack;
			}
		}
	}

	/// <summary>
	/// Marks the picked page on the boss book in the lobby scene, whose materials OnClickBossEnter
	/// filled: material 0 is the scenario boss page, material 1 the original boss page.
	/// </summary>
	private void updateBookPage()
	{
		GameObject openBook = GameObject.Find("BossBook_Skin");
		if (null == openBook)
		{
			return;
		}

		Transform page = ProjectA.Util.SearchHierarchyNode(openBook.transform, "BossPageImage");
		SkinnedMeshRenderer renderMesh = (null != page) ? page.GetComponent<SkinnedMeshRenderer>() : null;
		if (null == renderMesh)
		{
			return;
		}

		Material[] mats = renderMesh.materials;
		if (null == mats || mats.Length < 2)
		{
			return;
		}
		mats[0].SetFloat("_Select", (eBossModeType.BossModeType_Scenario == _selectBossType) ? 1f : 0f);
		mats[1].SetFloat("_Select", (eBossModeType.BossModeType_Original == _selectBossType) ? 1f : 0f);
	}

	public void OnClickOriginalBoss()
	{
		SelectBoss(eBossModeType.BossModeType_Original);
	}

	public void OnClickScenarioBoss()
	{
		SelectBoss(eBossModeType.BossModeType_Scenario);
	}

	private void SelectBoss(eBossModeType bossModeType)
	{
		if (IsLobbyMoving() || _selectBossType == bossModeType)
		{
			return;
		}
		_selectBossType = bossModeType;
		Refresh();
	}

	public void OnClickDeck()
	{
		if (IsLobbyMoving())
		{
			return;
		}

		Singleton<UIManager>.Instance.CreateUI<UI_BossHeroes>("BossHeroes", true);

		// UI_BossHeroes.OnClose turns the lobby back on.
		GameModeLobby gameModeLobby = Singleton<GameFramework>.Instance.GetGameMode() as GameModeLobby;
		if (gameModeLobby)
		{
			gameModeLobby.SetEnableUI(GameModeLobby.LobbyMode.BossLobby, false);
		}
	}

	public void OnClickRanking()
	{
		if (IsLobbyMoving())
		{
			return;
		}

		UI_BossRanking ui = Singleton<UIManager>.Instance.CreateUI<UI_BossRanking>("BossRanking", false, true, null, true);
		if (null == ui)
		{
			return;
		}

		// The tab index is the mode value minus one.
		ui.btBossTab.defaultTab = (int)_selectBossType - 1;
		if (eBossModeType.BossModeType_Original == _selectBossType)
		{
			ui.OnTabOriginalBoss();
		}
		else
		{
			ui.OnTabScenarioBoss();
		}
	}

	public void OnClickAttack()
	{
		if (IsLobbyMoving())
		{
			return;
		}

		if (UIBossStateType.WaitCalculation == Singleton<BossManager>.Instance.GetBossStateType())
		{
			if (null == Singleton<UIManager>.Instance.GetUI<UI_BossChallengeCalculation>())
			{
				Singleton<UIManager>.Instance.CreateUI<UI_BossChallengeCalculation>("BossChallengeCalculation", false, true, null, true);
			}
			return;
		}

		// Out of tickets: the same purchase offer as the result screen, with the time to the next
		// free round.
		if (Singleton<BossManager>.Instance.GetBossTicket() <= 0)
		{
			StoreData bossTicketData = Singleton<GameDataManager>.Instance.storeDataHandler.FindFirstStoreDataByType(StoreItemType.BossTicket);
			if (null == bossTicketData)
			{
				return;
			}

			System.DateTime time = new System.DateTime((long)(Singleton<BossManager>.Instance.GetRemainBossNextOpenTime() * System.TimeSpan.TicksPerSecond));
			string text = string.Format(Singleton<GameDataManager>.Instance.textDataHandler.GetText(449), time.Hour, time.Minute, time.Second);
			string text2 = Singleton<GameDataManager>.Instance.textDataHandler.GetText(448, bossTicketData.price);
			Singleton<UIManager>.Instance.MessageBox(string.Format("{0}\n\n{1}", text2, text), gameObject, "buyBossTicket", string.Empty, false);
			return;
		}

		requestBossAttack(_selectBossType);
	}

	private void requestBossAttack(eBossModeType bossModeType)
	{
		cCG_BOSS_BEGIN_ATTACK_REQ sendData = new cCG_BOSS_BEGIN_ATTACK_REQ();
		// Stored before sending so the scoremeter and result screens read the same mode.
		Singleton<NetDataManager>.Instance.Boss.reqBossType = bossModeType;
		sendData.bossModeType = (int)bossModeType;
		Singleton<NetManager>.Instance.SendPacket(ePacketOpcode.CG_BOSS_BEGIN_ATTACK_REQ, ePacketOpcode.GC_BOSS_BEGIN_ATTACK_RES, sendData, true);

		StartCoroutine(onClickAttackButtonEvent());
	}

	/// <summary>
	/// Loads the boss stage of the rotation for that mode; the begin-attack reply calls it.
	/// </summary>
	public void MoveToBossAttackScene(eBossModeType bossModeType)
	{
		Singleton<SoundManager>.Instance.PlaySE(_EnterSoundName, 1.0f);

		BossAttackRotationData rotationData = GetRotationData(bossModeType);
		if (null == rotationData)
		{
			return;
		}

		StageData stageData = Singleton<GameDataManager>.Instance.StageTable.GetData(rotationData.stageId);
		if (null == stageData)
		{
			return;
		}

		Singleton<StageManager>.Instance.currentStageId = stageData.id;
		Singleton<SceneManager>.Instance.LoadStageSceneByName(stageData.sceneName, stageData.id, StageMode.Boss);
		Singleton<PlayDataManager>.Instance.StageStartPacketSent = true;
	}

	void buyBossTicket()
	{
		StoreData storeData = Singleton<GameDataManager>.Instance.storeDataHandler.FindFirstStoreDataByType(StoreItemType.BossTicket);
		if (null == storeData || PaymentType.Ruby != storeData.payment)
		{
			return;
		}

		if (Singleton<PlayDataManager>.Instance.UserData.ruby >= storeData.price)
		{
			cCG_PURCHASE_STORE_ITEM_REQ sendData = new cCG_PURCHASE_STORE_ITEM_REQ();
			sendData.storeGuid = storeData.id;
			Singleton<NetManager>.Instance.SendPacket(ePacketOpcode.CG_PURCHASE_STORE_ITEM_REQ, ePacketOpcode.GC_PURCHASE_STORE_ITEM_RES, sendData, true);
		}
		else
		{
			// msg 14: not enough ruby, go to the ruby shop?
			Singleton<UIManager>.Instance.MessageBox(Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(14), gameObject, "OnMsgBoxGotoRubyShop", "OnMsgBoxCancel");
		}
	}

	void OnMsgBoxGotoRubyShop()
	{
		Singleton<UIManager>.Instance.CreateShop(EShopType.Ruby);
	}

	void OnMsgBoxCancel()
	{
	}

	/// <summary>
	/// The button stays locked for releaseTime seconds so a second tap cannot spend another ticket.
	/// </summary>
	private IEnumerator onClickAttackButtonEvent(float releaseTime = 5.0f)
	{
		_lockAttackButton = true;
		_AttackButton.isEnabled = false;

		yield return new WaitForSeconds(releaseTime);

		_lockAttackButton = false;
	}

	/// <summary>
	/// A boss whose condition stage was never cleared cannot be attacked.
	/// </summary>
	private bool IsLocked(BossAttackRotationData rotationData)
	{
		if (null == rotationData || 0 >= rotationData.conditionStageId)
		{
			return false;
		}

		cUnlockedStageInfo stageInfo = Singleton<PlayDataManager>.Instance.GetUnlockedStageInfo(rotationData.conditionStageId);
		return null == stageInfo || ClearType.Clear_Not == stageInfo.bestClearingTypeEver;
	}

	private BossAttackRotationData GetRotationData(eBossModeType bossModeType)
	{
		BossInfo bossInfo = Singleton<NetDataManager>.Instance.Boss;
		int guid = (eBossModeType.BossModeType_Original == bossModeType) ? bossInfo.originalBossRotationGuid : bossInfo.scenarioBossRotationGuid;
		return Singleton<GameDataManager>.Instance.BossAttackRotationDataHandler.GetData(guid);
	}

	private static string ToTimeText(long milliseconds)
	{
		// 83500 ms reads 01:23.500; minutes wrap after 59.
		return new System.DateTime(milliseconds * System.TimeSpan.TicksPerMillisecond).ToString("mm:ss.fff");
	}

	private bool IsLobbyMoving()
	{
		GameModeLobby gameMode = Singleton<GameFramework>.Instance.GetGameMode() as GameModeLobby;
		return (null != gameMode) && gameMode.IsMoving;
	}

	public void SetVisibleSubUI(bool visible)
	{
		SetVisiblePanels(visible, _PanelBossInfo, _PanelMyInfo);
	}

	/// <summary>
	/// Showing turns the panels on and tweens them in, hiding tweens them out, with the castle-defense
	/// lobby's Type4/Type5 tweens; the score-challenge lobby's panels use it too.
	/// </summary>
	public static void SetVisiblePanels(bool visible, params GameObject[] panels)
	{
		foreach (GameObject panel in panels)
		{
			if (visible)
			{
				panel.SetActive(true);
			}
			UI_CastleDefenseLobby.PlayTweens(panel, visible ? UITweener.ActionType.Type5 : UITweener.ActionType.Type4,
				visible ? UITweener.ActionType.Type4 : UITweener.ActionType.Type5, !visible);
		}
	}
}
