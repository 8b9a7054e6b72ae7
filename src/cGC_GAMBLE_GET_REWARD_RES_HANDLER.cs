/*
 * Applies the reward the server grants when gamble rewards are claimed. After the generic result
 * check, it writes rank, score and reward fields into NetDataManager.Gamble and the final ruby and
 * item totals into the user data, then clears needCal. It next shows either a mail notice or a
 * reward popup, refreshes any open calculation screens, and finally requests fresh gamble data
 * from the server.
 */
using UnityEngine;
using JsonFx.Json;

public class cGC_GAMBLE_GET_REWARD_RES_HANDLER : RecvPacketHandler
{
    private cGC_GAMBLE_GET_REWARD_RES res;

    public cGC_GAMBLE_GET_REWARD_RES_HANDLER() { }

    public override ePacketOpcode GetOpcode() { return ePacketOpcode.GC_GAMBLE_GET_REWARD_RES; }

    public override void RecvPacket(string packetData)
    {
        res = JsonReader.Deserialize<cGC_GAMBLE_GET_REWARD_RES>(packetData);

        if (PacketErrorMsg.CheckResultCode(res.resultCode))
        {
            return;
        }

        Singleton<NetDataManager>.Instance.Gamble.rank = res.rank;
        // bestScore is set to rankScore outright, without the comparison the finish handler uses.
        Singleton<NetDataManager>.Instance.Gamble.bestScore = res.rankScore;
        Singleton<NetDataManager>.Instance.Gamble.totalUserCount = res.totalUserCount;
        // finalRuby and finalItemList are server totals that replace the local values rather than
        // adding to them.
        Singleton<PlayDataManager>.Instance.UserData.ruby = res.finalRuby;
        Singleton<NetDataManager>.Instance.Gamble.percent = res.percent;
        Singleton<NetDataManager>.Instance.Gamble.rewardRuby = res.rewardRuby;
        Singleton<NetDataManager>.Instance.Gamble.rewardItemGuid = res.rewardItemGuid;
        Singleton<NetDataManager>.Instance.Gamble.rewardItemCount = res.rewardItemCount;
        Singleton<PlayDataManager>.Instance.UserData.SetScenarioItemList(res.finalItemList);
        // needCal is cleared here. Unless one of the refresh calls below sets it again, the check
        // at the end of this method therefore sends the gamble data request.
        Singleton<NetDataManager>.Instance.Gamble.needCal = false;

        Singleton<PlayDataManager>.Instance.UserData.Invalidate();
        
        // When bRewardMail is true the reward goes to mail and only a message is shown. Otherwise
        // the popup shows the ruby reward if it is non-zero, else the item count, and nothing when
        // both are zero.
        if(true == res.bRewardMail)
        {
            Singleton<UIManager>.Instance.MessageBox(Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(1351), false);
        }
        else
        {
            var rewardPopupUI = Singleton<UIManager>.Instance.GetOrCreateUI<UI_RewardPopup>("RewardPopup", true);
            if (null != rewardPopupUI)
            {
                if (0 != res.rewardRuby)
                {
                    Singleton<PlayDataManager>.Instance.UserData.InvalidateRuby();
                    rewardPopupUI.CreatePopup(ItemType.Ruby, (int)res.rewardRuby);
                }
                else if (0 != res.rewardItemCount)
                {
                    rewardPopupUI.CreatePopup(ItemType.InitializeTicket, res.rewardItemCount);
                }
            }
        }

        UI_ScoreChallengeCalculation scoreChallengeCalculation = Singleton<UIManager>.Instance.GetUI<UI_ScoreChallengeCalculation>("ScoreChallengeCalculation");
        if (null != scoreChallengeCalculation)
        {
            scoreChallengeCalculation.RefreshScoreChallengeCalculation();
        }

        UI_ScoreChallengeCalculationRuby scoreChallengeCalculationRuby = Singleton<UIManager>.Instance.GetUI<UI_ScoreChallengeCalculationRuby>("ScoreChallengeCalculationRuby");
        if (null != scoreChallengeCalculationRuby)
        {
            scoreChallengeCalculationRuby.RefreshScoreChallengeCalculation();
        }

        // Requests the full gamble data after the claim, so later screens read server values
        // rather than the partial fields set above.
        if (true != Singleton<NetDataManager>.Instance.Gamble.needCal)
        {
            cCG_USER_GAME_DATA_GAMBLE_REQ packet = new cCG_USER_GAME_DATA_GAMBLE_REQ();
            Singleton<NetManager>.Instance.SendPacket(ePacketOpcode.CG_USER_GAME_DATA_GAMBLE_REQ, ePacketOpcode.GC_USER_GAME_DATA_GAMBLE_RES, packet);
        }
    }
}
