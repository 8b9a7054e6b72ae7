/*
 * Handles the boss battle finish response. Boss-specific failure codes are checked first, showing
 * a popup whose callback returns to the boss lobby; then the generic check runs. On success it
 * stores rubies and the clear time. For the mode that was requested, it updates the best clear
 * time, rank, user count and rank change. It then stores the inventory, closes the scoremeter and
 * opens the result popup once.
 */
using JsonFx.Json;

public class cGC_BOSS_FINISH_ATTACK_RES_HANDLER : RecvPacketHandler
{
	public cGC_BOSS_FINISH_ATTACK_RES_HANDLER()
	{
	}

	public override ePacketOpcode GetOpcode()
	{
		return ePacketOpcode.GC_BOSS_FINISH_ATTACK_RES;
	}

	private cGC_BOSS_FINISH_ATTACK_RES res;

	public override void RecvPacket(string packetData)
	{
		this.res = JsonReader.Deserialize<cGC_BOSS_FINISH_ATTACK_RES>(packetData);

		// This runs before the generic check so that these codes get the popup that returns to the
		// lobby, not the generic handling.
		if (CheckBossResultCodeByFinsihPacket(this.res.resultCode))
		{
			return;
		}

		if (PacketErrorMsg.CheckResultCode(this.res.resultCode))
		{
			return;
		}

		//보상
		Singleton<PlayDataManager>.Instance.UserData.ruby = this.res.finalRuby;

		Singleton<PlayDataManager>.Instance.UserData.Invalidate();

		// The stored clear time is read back by the best-time comparisons below.
		Singleton<NetDataManager>.Instance.Boss.clearTimeInMillisecs = this.res.clearTimeInMillisecs;

		// Only the original and scenario boss types update rank data; any other type skips
		// straight to the inventory update.
		if (eBossModeType.BossModeType_Original == Singleton<NetDataManager>.Instance.Boss.reqBossType)
		{
			// A clear time of 0 never replaces the best time, and a stored best of 0 counts as no
			// record yet. Example: best 90000, clear 85000 gives a new best of 85000; a clear of
			// 95000 leaves 90000.
			if (0 != Singleton<NetDataManager>.Instance.Boss.clearTimeInMillisecs)
			{
				if (0 == Singleton<NetDataManager>.Instance.Boss.originalBossBestClearTime
					|| Singleton<NetDataManager>.Instance.Boss.originalBossBestClearTime >
					Singleton<NetDataManager>.Instance.Boss.clearTimeInMillisecs)
				{
					Singleton<NetDataManager>.Instance.Boss.originalBossBestClearTime =
						Singleton<NetDataManager>.Instance.Boss.clearTimeInMillisecs;
				}
			}
			long oldRank = this.res.oldRanking;
			Singleton<NetDataManager>.Instance.Boss.originalRank = this.res.newRanking;
			Singleton<NetDataManager>.Instance.Boss.originalTotalUserCount = this.res.totalRankingUserCount;
			long curRank = this.res.newRanking;
			// An old rank of 0 means no previous rank, so the change is the negative new rank:
			// first ranking at 25 gives -25. Otherwise old minus new, so moving from 10 to 7 gives
			// +3. The long difference is cast to int.
			if (0 == this.res.oldRanking)
			{
				Singleton<NetDataManager>.Instance.Boss.rankChanged = (int)-curRank;
			}
			else
			{
				Singleton<NetDataManager>.Instance.Boss.rankChanged = (int)(oldRank - curRank);
			}
		}
		else if (eBossModeType.BossModeType_Scenario == Singleton<NetDataManager>.Instance.Boss.reqBossType)
		{
			if (0 != Singleton<NetDataManager>.Instance.Boss.clearTimeInMillisecs)
			{
				// Same rule as the original-boss branch, applied to the scenario best time.
				if (0 == Singleton<NetDataManager>.Instance.Boss.scenarioBossBestClearTime ||
					Singleton<NetDataManager>.Instance.Boss.scenarioBossBestClearTime >
					Singleton<NetDataManager>.Instance.Boss.clearTimeInMillisecs)
				{
					Singleton<NetDataManager>.Instance.Boss.scenarioBossBestClearTime =
						Singleton<NetDataManager>.Instance.Boss.clearTimeInMillisecs;
				}
			}
			long oldRank = this.res.oldRanking;
			Singleton<NetDataManager>.Instance.Boss.scenarioRank = this.res.newRanking;
			Singleton<NetDataManager>.Instance.Boss.scenarioTotalUserCount = this.res.totalRankingUserCount;
			long curRank = this.res.newRanking;
			// Same rank-change rule as above: 0 means unranked before; otherwise old minus new.
			if (0 == this.res.oldRanking)
			{
				Singleton<NetDataManager>.Instance.Boss.rankChanged = (int)-curRank;
			}
			else
			{
				Singleton<NetDataManager>.Instance.Boss.rankChanged = (int)(oldRank - curRank);
			}
		}

		Singleton<PlayDataManager>.Instance.UserData.SetScenarioInventory(this.res.finalInventoryInfo);

		Singleton<UIManager>.Instance.DestroyUI("BossScoremeter");
		// The result popup is created only if none is already shown, so a repeated response does
		// not stack a second one.
		if (Singleton<UIManager>.Instance.GetUI<UI_BossResult>() == null)
		{
			UI_BossResult ui = Singleton<UIManager>.Instance.CreateUI<UI_BossResult>("BossResult", false, true);
			// A nonzero ruby gain takes priority and shows the ruby amount; otherwise the item
			// count is shown with the same item guid.
			if (0 != this.res.gainedRuby)
			{
				ui.SetGainedItem(this.res.gainedItemGuid, (int)this.res.gainedRuby);
			}
			else
			{
				ui.SetGainedItem(this.res.gainedItemGuid, this.res.gainedItemCount);
			}
		}

	}

	/// <summary>
	/// Returns true after showing a popup for each listed boss error. Every popup calls
	/// LoadBossLobbyScene on the UIEventHandler object when closed. Any other code returns false,
	/// so the caller goes on to the generic check.
	/// </summary>
	public bool CheckBossResultCodeByFinsihPacket(int resultCode)
	{
		eResultCode eRes = (eResultCode)resultCode;
		switch (eRes)
		{
			case eResultCode.BOSS_LOADING_SCHEDULE_INFO:
				{
					Singleton<UIManager>.Instance.MessageBox(Singleton<GameDataManager>.Instance.textDataHandler.GetText(467),
						Singleton<UIEventHandler>.Instance.gameObject, "LoadBossLobbyScene", false);
					return true;
				}
			case eResultCode.BOSS_INVALID_BOSS:
				{
					Singleton<UIManager>.Instance.MessageBox(Singleton<GameDataManager>.Instance.textDataHandler.GetText(468),
						Singleton<UIEventHandler>.Instance.gameObject, "LoadBossLobbyScene", false);
					return true;
				}
			case eResultCode.BOSS_NOT_ENOUGH_TICKET:
				{
					Singleton<UIManager>.Instance.MessageBox(Singleton<GameDataManager>.Instance.textDataHandler.GetText(469),
						Singleton<UIEventHandler>.Instance.gameObject, "LoadBossLobbyScene", false);
					return true;
				}
			case eResultCode.BOSS_NEED_TO_GET_REWARD_FIRST:
				{
					Singleton<UIManager>.Instance.MessageBox(Singleton<GameDataManager>.Instance.textDataHandler.GetText(470),
						Singleton<UIEventHandler>.Instance.gameObject, "LoadBossLobbyScene", false);
					return true;
				}
			case eResultCode.BOSS_CANT_FINISH_BATTLE_BECAUSE_LEAGUE_ENDED:
				{
					Singleton<UIManager>.Instance.MessageBox(Singleton<GameDataManager>.Instance.textDataHandler.GetText(471),
						Singleton<UIEventHandler>.Instance.gameObject, "LoadBossLobbyScene", false);
					return true;
				}
			case eResultCode.BOSS_NO_LEAGUE_REWARD_TO_GET:
				{
					Singleton<UIManager>.Instance.MessageBox(Singleton<GameDataManager>.Instance.textDataHandler.GetText(472),
						Singleton<UIEventHandler>.Instance.gameObject, "LoadBossLobbyScene", false);
					return true;
				}
			// This case takes its text from messageDataHandler; the other cases use
			// textDataHandler.
			case eResultCode.BOSS_CANT_START_BATTLE_DUE_TO_CALCULATION_TIME:
				{
					Singleton<UIManager>.Instance.MessageBox(Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(31332),
						Singleton<UIEventHandler>.Instance.gameObject, "LoadBossLobbyScene", false);
					return true;
				}
			case eResultCode.BOSS_TWO_OR_MORE_HEROES_IN_THE_SAME_SLOT:
				{
					Singleton<UIManager>.Instance.MessageBox(Singleton<GameDataManager>.Instance.textDataHandler.GetText(474),
						Singleton<UIEventHandler>.Instance.gameObject, "LoadBossLobbyScene", false);
					return true;
				}
			case eResultCode.BOSS_NON_EXISTING_HERO_DEPLOYED:
				{
					Singleton<UIManager>.Instance.MessageBox(Singleton<GameDataManager>.Instance.textDataHandler.GetText(475),
						Singleton<UIEventHandler>.Instance.gameObject, "LoadBossLobbyScene", false);
					return true;
				}
			case eResultCode.BOSS_YOU_ALREADY_HAVE_BOSS_TICKET:
				{
					//cGC_BOSS_FINISH_ATTACK_RES 에서 보스티켓이 이미 넘어왔는데 다시 보스티켓 받은 경우 에러창 
					Singleton<UIManager>.Instance.MessageBox(Singleton<GameDataManager>.Instance.textDataHandler.GetText(476),
						Singleton<UIEventHandler>.Instance.gameObject, "LoadBossLobbyScene", false);
					return true;
				}
			case eResultCode.BOSS_MODE_IS_NOT_OPEN:
				{
					Singleton<UIManager>.Instance.MessageBox(Singleton<GameDataManager>.Instance.textDataHandler.GetText(477),
						Singleton<UIEventHandler>.Instance.gameObject, "LoadBossLobbyScene", false);
					return true;
				}
			default:
				{
					return false;
				}
		}
	}
}
