/*
 * Handles the castle defense league ranking response: it stores the league member list, opens the
 * ranking UI once if one was requested, notes when the league is already closed, and updates the
 * wave scoremeter UI if it is open.
 */
using JsonFx.Json;

public class cGC_CASTLE_DEFENSE_TOTAL_RANKING_INFO_RES_HANDLER : RecvPacketHandler
{
	public cGC_CASTLE_DEFENSE_TOTAL_RANKING_INFO_RES_HANDLER()
	{
	}

	public override ePacketOpcode GetOpcode()
	{
		return ePacketOpcode.GC_CASTLE_DEFENSE_TOTAL_RANKING_INFO_RES;
	}

	public override void RecvPacket(string packetData)
	{
		cGC_CASTLE_DEFENSE_TOTAL_RANKING_INFO_RES res = JsonReader.Deserialize<cGC_CASTLE_DEFENSE_TOTAL_RANKING_INFO_RES>(packetData);

		if (PacketErrorMsg.CheckResultCode(res.resultCode))
		{
			return;
		}

		Singleton<NetDataManager>.Instance.CastleDefense.SetLeagueMemberList(res.userList);

		// The request flag is cleared after opening, so later ranking responses do not reopen the
		// UI.
		if (Singleton<CastleDefenseManager>.Instance.showRankingListUI)
		{
			Singleton<UIManager>.Instance.GetOrCreateUI<UI_CastleDefenseRanking>("CastleDefenseRanking", true, true);
			Singleton<CastleDefenseManager>.Instance.showRankingListUI = false;
		}

		if (LeagueState.Close == Singleton<CastleDefenseManager>.Instance.leagueState)
		{
			// The flag is only set here, never cleared, while the league is in the Close state.
			Singleton<CastleDefenseManager>.Instance.refreshListAfterLeagueClose = true;
		}

		UI_WaveScoremeter ui = Singleton<UIManager>.Instance.GetUI<UI_WaveScoremeter>("WaveScoremeter");
		if (null != ui)
		{
			ui.UpdateLeagueMember();
		}
	}
}
