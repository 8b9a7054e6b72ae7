/*
 * Handles the boss ranking reward response: it clears the pending-calculation flag for the given
 * mode, stores the final ruby total, and either reports that the reward went to the mailbox or
 * shows a ruby reward popup. It then refreshes the calculation UI. Once neither mode is pending,
 * it requests the full boss data again, and cGC_USER_GAME_DATA_BOSS_RES_HANDLER reloads the boss
 * state.
 */
using JsonFx.Json;

public class cGC_BOSS_GET_RANKING_REWARD_RES_HANDLER : RecvPacketHandler
{
	public cGC_BOSS_GET_RANKING_REWARD_RES_HANDLER()
	{
	}

	public override ePacketOpcode GetOpcode()
	{
		return ePacketOpcode.GC_BOSS_GET_RANKING_REWARD_RES;
	}

	private cGC_BOSS_GET_RANKING_REWARD_RES res;

	public override void RecvPacket(string packetData)
	{
		this.res = JsonReader.Deserialize<cGC_BOSS_GET_RANKING_REWARD_RES>(packetData);
		if (PacketErrorMsg.CheckResultCode(this.res.resultCode))
		{
			return;
		}

		// Mode 1 clears the original-boss flag and 2 the scenario flag. Other values clear
		// neither, so the request at the end may not be sent.
		if (1 == this.res.bossModeType)
		{
			Singleton<NetDataManager>.Instance.Boss.needCalOriginalBoss = false;
		}
		else if (2 == this.res.bossModeType)
		{
			Singleton<NetDataManager>.Instance.Boss.needCalScenarioBoss = false;
		}

		//보상
		Singleton<PlayDataManager>.Instance.UserData.ruby = this.res.finalRuby;
		Singleton<PlayDataManager>.Instance.UserData.Invalidate();

		//팝업
		if (this.res.isRewardSentToMailbox)
		{
			Singleton<UIManager>.Instance.MessageBox(Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(1351), false);
		}
		else
		{
			// The popup is fetched or created, but filled only when gainedRuby is nonzero; a zero
			// gain leaves it without an entry.
			UI_RewardPopup rewardPopup = Singleton<UIManager>.Instance.GetOrCreateUI<UI_RewardPopup>("RewardPopup", true, true);
			if (null != rewardPopup)
			{
				if (0 != this.res.gainedRuby)
				{
					Singleton<PlayDataManager>.Instance.UserData.InvalidateRuby();
					rewardPopup.CreatePopup(ItemType.Ruby, (int)this.res.gainedRuby);
				}
			}
		}
		UI_BossChallengeCalculation uibossChallengeCalculation = Singleton<UIManager>.Instance.GetUI<UI_BossChallengeCalculation>("BossChallengeCalculation");
		if (uibossChallengeCalculation != null)
		{
			uibossChallengeCalculation.RefreshBossChallengeCalculation();
		}

		// Both flags must be false. Example: the original reward is collected while the scenario
		// one is still pending, so no request goes out until the scenario reward also arrives.
		if (true == !Singleton<NetDataManager>.Instance.Boss.needCalOriginalBoss
		&& true == !Singleton<NetDataManager>.Instance.Boss.needCalScenarioBoss)
		{
			cCG_USER_GAME_DATA_BOSS_REQ req = new cCG_USER_GAME_DATA_BOSS_REQ();
			Singleton<NetManager>.Instance.SendPacket(ePacketOpcode.CG_USER_GAME_DATA_BOSS_REQ,
			ePacketOpcode.GC_USER_GAME_DATA_BOSS_RES, req, false);
		}
	}
}
