/*
 * Starts a gamble stage from the server reply. After the result-code check it sets ruby, resolves
 * the returned stage guid to stage data, and loads that scene in Gamble mode. It then marks the
 * start packet as sent, stores the reward groups, and closes the gamble lobby and result views if
 * they are open.
 */
using JsonFx.Json;
using UnityEngine;

public class cGC_GAMBLE_BEGIN_RES_HANDLER : RecvPacketHandler
{
	/// <summary>
	/// Holds the most recent reply and stays set after RecvPacket returns.
	/// </summary>
	cGC_GAMBLE_BEGIN_RES res;

	public cGC_GAMBLE_BEGIN_RES_HANDLER() { }

	public override ePacketOpcode GetOpcode()
	{ return ePacketOpcode.GC_GAMBLE_BEGIN_RES; }

	public override void RecvPacket( string packetData )
	{
		res = JsonReader.Deserialize<cGC_GAMBLE_BEGIN_RES>( packetData );

		if ( PacketErrorMsg.CheckResultCode( res.resultCode ) )
			return;

		Singleton<PlayDataManager>.Instance.UserData.ruby = res.finalRuby;

		StageData stageData = Singleton<GameDataManager>.Instance.StageTable.GetStageData( res.stageGuid );
		Singleton<StageManager>.Instance.currentStageId = stageData.id;
		Singleton<SceneManager>.Instance.LoadStageSceneByName( stageData.sceneName, Singleton<StageManager>.Instance.currentStageId, StageMode.Gamble );

		Singleton<PlayDataManager>.Instance.StageStartPacketSent = true;

		Singleton<NetDataManager>.Instance.Gamble.groupList = res.rewardGroupList;

		if ( null != Singleton<UIManager>.Instance.GetUI<UI_GambleLobby>() )
			Singleton<UIManager>.Instance.DestroyUI( "GambleLobby" );

		if ( null != Singleton<UIManager>.Instance.GetUI<UI_GambleResult>() )
			Singleton<UIManager>.Instance.DestroyUI( "GambleResult" );
	}
}
