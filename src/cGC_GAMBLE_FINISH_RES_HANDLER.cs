/*
 * Handles the server's reply when a gamble round finishes. RecvPacket deserializes the reply into
 * the res field and runs two checks in order: CheckGambleResultCodeByFinsihPacket first, then
 * PacketErrorMsg.CheckResultCode. Either check can stop processing. On success it copies score and
 * rank figures into the shared NetDataManager.Gamble state, then swaps the scoremeter UI for the
 * result UI. The gamble-specific check runs first so its codes get their own message box that
 * leads back to the score challenge lobby, instead of the generic error handling.
 */
using UnityEngine;
using JsonFx.Json;

public class cGC_GAMBLE_FINISH_RES_HANDLER : RecvPacketHandler
{
    /// <summary>
    /// Holds the most recent deserialized reply; each RecvPacket call overwrites it.
    /// </summary>
    private cGC_GAMBLE_FINISH_RES res;

    public cGC_GAMBLE_FINISH_RES_HANDLER() { }

    public override ePacketOpcode GetOpcode() { return ePacketOpcode.GC_GAMBLE_FINISH_RES; }

    public override void RecvPacket(string packetData)
    {
        res = JsonReader.Deserialize<cGC_GAMBLE_FINISH_RES>(packetData);

        if (CheckGambleResultCodeByFinsihPacket(res.resultCode))
        {
            return;
        }
        if (PacketErrorMsg.CheckResultCode(res.resultCode))
        {
            return;
        }

        // bestScore only rises. With bestScore 900 and res.score 850 it stays 900, while score on
        // the next line still becomes 850.
        if (Singleton<NetDataManager>.Instance.Gamble.bestScore < res.score)
        {
            Singleton<NetDataManager>.Instance.Gamble.bestScore = res.score;
        }
        Singleton<NetDataManager>.Instance.Gamble.score = res.score;
        Singleton<NetDataManager>.Instance.Gamble.beforeRank = res.beforeRank;
        Singleton<NetDataManager>.Instance.Gamble.beforeRankScore = res.beforeRankScore;
        Singleton<NetDataManager>.Instance.Gamble.afterRank = res.afterRank;
        Singleton<NetDataManager>.Instance.Gamble.afterRankScore = res.afterRankScore;
        Singleton<NetDataManager>.Instance.Gamble.bRenewalRecord = res.bRenewalRecord;
        Singleton<NetDataManager>.Instance.Gamble.beforePercent = res.beforePercent;
        Singleton<NetDataManager>.Instance.Gamble.afterPercent = res.afterPercent;
        // percent and rank take the after-values, so the general gamble fields show the standing
        // after this round, while the before-values stay available separately.
        Singleton<NetDataManager>.Instance.Gamble.percent = res.afterPercent;
        Singleton<NetDataManager>.Instance.Gamble.rank = res.afterRank;
        Singleton<NetDataManager>.Instance.Gamble.groupList = res.groupList;

        // The scoremeter is removed before the result UI is shown. The result UI is created only
        // when GetUI finds none, so a repeated reply does not stack a second copy.
        Singleton<UIManager>.Instance.DestroyUI("GambleScoremeter");

        if (Singleton<UIManager>.Instance.GetUI<UI_GambleResult>() == null)
            Singleton<UIManager>.Instance.CreateUI("GambleResult", false, true, null, true);

        Singleton<GambleManager>.Instance.reserveLocalNotification();

        // When GetSoldierCount is zero or less, the analytics event named by the token string is
        // sent through AdjustEvent.
        if (Singleton<StageManager>.Instance.GetSoldierCount() <= 0)
            Benzene.Instance.AdjustEvent("ADJUST_EVENT_TOKEN_NO_DEATH_GAMBLE");
    }

    /// <summary>
    /// Returns true when resultCode is one of six gamble codes, after showing that code's message
    /// with LoadMainScoreChallengeLobbyScene as the callback on the UIEventHandler object. Any
    /// other code returns false and leaves handling to the caller.
    /// </summary>
    public bool CheckGambleResultCodeByFinsihPacket(int resultCode)
    {
        switch ((eResultCode)resultCode)
        {
            case eResultCode.GAMBLE_NEED_NOT_CALCULATE:
                Singleton<UIManager>.Instance.MessageBox(Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(1000), Singleton<UIEventHandler>.Instance.gameObject,
                    "LoadMainScoreChallengeLobbyScene");
                return true;
            case eResultCode.GAMBLE_NEED_CALCULATE:
                Singleton<UIManager>.Instance.MessageBox(Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(1003), Singleton<UIEventHandler>.Instance.gameObject,
                    "LoadMainScoreChallengeLobbyScene");
                return true;
            case eResultCode.GAMBLE_HASNT_ENTER_STAGE:
                Singleton<UIManager>.Instance.MessageBox(Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(1621), Singleton<UIEventHandler>.Instance.gameObject,
                    "LoadMainScoreChallengeLobbyScene");
                return true;
            case eResultCode.GAMBLE_IS_NOT_OPEN:
                Singleton<UIManager>.Instance.MessageBox(Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(1622), Singleton<UIEventHandler>.Instance.gameObject,
                    "LoadMainScoreChallengeLobbyScene");
                return true;
            case eResultCode.GAMBLE_NOT_ENOUGH_RUBY:
                Singleton<UIManager>.Instance.MessageBox(Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(1623), Singleton<UIEventHandler>.Instance.gameObject,
                    "LoadMainScoreChallengeLobbyScene");
                return true;
            case eResultCode.GAMBLE_RESULT_IS_TOO_LATE:
                Singleton<UIManager>.Instance.MessageBox(Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(152), Singleton<UIEventHandler>.Instance.gameObject,
                    "LoadMainScoreChallengeLobbyScene");
                return true;
        }

        return false;
    }
}
