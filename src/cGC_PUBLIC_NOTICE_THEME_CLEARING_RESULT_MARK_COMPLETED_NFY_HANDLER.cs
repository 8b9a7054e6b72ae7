/*
 * Reads the theme-clear notice from JSON with JsonFx, looks up the theme by its guid, and adds a
 * public notice to the LineNotice UI for the scenario lobby. The notice carries the player name
 * and the theme id.
 */
using JsonFx.Json;

public class cGC_PUBLIC_NOTICE_THEME_CLEARING_RESULT_MARK_COMPLETED_NFY_HANDLER : RecvPacketHandler
{
	public override ePacketOpcode GetOpcode()
	{
		return ePacketOpcode.GC_PUBLIC_NOTICE_THEME_CLEARING_RESULT_MARK_COMPLETED_NFY;
	}

	public override void RecvPacket(string packetData)
	{
		cGC_PUBLIC_NOTICE_THEME_CLEARING_RESULT_MARK_COMPLETED_NFY outPacket = JsonReader.Deserialize<cGC_PUBLIC_NOTICE_THEME_CLEARING_RESULT_MARK_COMPLETED_NFY>(packetData);
		ThemeData themeData = Singleton<GameDataManager>.Instance.ThemeTable.GetThemeData(outPacket.themeGuid);

		// When GetUI returns null or the guid matches no theme, the handler does nothing.
		if (null != Singleton<UIManager>.Instance.GetUI("LineNotice") && null != themeData)
		{
			Singleton<UIManager>.Instance.GetUI<UI_LineNotice>("LineNotice").AddPublicNotice(GameModeType.ScenarioLobby, EPublicNoticeType.ThemeClearResultMarkCompleted, new object[] { outPacket.playerName, themeData.id });
		}
	}
}
