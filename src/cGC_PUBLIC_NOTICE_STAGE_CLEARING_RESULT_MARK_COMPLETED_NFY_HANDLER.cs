/// <summary>
/// Deserializes a public-notice packet and, when the LineNotice UI exists and the packet's stage
/// guid resolves to stage data, queues a scenario-lobby notice of type
/// StageClearResultMarkCompleted that is formatted with the player name and the stage name.
/// </summary>
public class cGC_PUBLIC_NOTICE_STAGE_CLEARING_RESULT_MARK_COMPLETED_NFY_HANDLER : RecvPacketHandler
{
	public cGC_PUBLIC_NOTICE_STAGE_CLEARING_RESULT_MARK_COMPLETED_NFY_HANDLER()
	{
	}

	public override ePacketOpcode GetOpcode()
	{
		return ePacketOpcode.GC_PUBLIC_NOTICE_STAGE_CLEARING_RESULT_MARK_COMPLETED_NFY;
	}

	public override void RecvPacket(string packetData)
	{
		cGC_PUBLIC_NOTICE_STAGE_CLEARING_RESULT_MARK_COMPLETED_NFY res = JsonFx.Json.JsonReader.Deserialize<cGC_PUBLIC_NOTICE_STAGE_CLEARING_RESULT_MARK_COMPLETED_NFY>(packetData);
		StageData stageData = Singleton<GameDataManager>.Instance.StageTable.GetStageData(res.stageGuid);
		// Without a LineNotice UI the notice is dropped here; it is not queued for later.
		if (null != Singleton<UIManager>.Instance.GetUI("LineNotice"))
		{
			if (stageData != null)
			{
				Singleton<UIManager>.Instance.GetUI<UI_LineNotice>("LineNotice").AddPublicNotice(GameModeType.ScenarioLobby, EPublicNoticeType.StageClearResultMarkCompleted, new object[]
				{
					res.playerName,
					stageData.name
				});
			}
		}
	}
}
