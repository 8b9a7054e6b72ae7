/*
 * Handles the boss battle start response: it stores the server's remaining ticket count in both
 * NetDataManager's boss data and BossManager, then starts the battle. If the boss lobby UI is
 * open, the lobby moves to the attack scene and is destroyed; otherwise the current stage's scene
 * is loaded in boss mode.
 */
using JsonFx.Json;

public class cGC_BOSS_BEGIN_ATTACK_RES_HANDLER : RecvPacketHandler
{
	public cGC_BOSS_BEGIN_ATTACK_RES_HANDLER()
	{
	}

	public override ePacketOpcode GetOpcode()
	{
		return ePacketOpcode.GC_BOSS_BEGIN_ATTACK_RES;
	}

	private cGC_BOSS_BEGIN_ATTACK_RES res;

	public override void RecvPacket(string packetData)
	{
		this.res = JsonReader.Deserialize<cGC_BOSS_BEGIN_ATTACK_RES>(packetData);
		if (PacketErrorMsg.CheckResultCode(this.res.resultCode))
		{
			return;
		}

		// The ticket count is kept in two places, and both are set here so they agree.
		Singleton<NetDataManager>.Instance.Boss.bossTicket = this.res.finalBossTicket;
		Singleton<BossManager>.Instance.SetBossTicket(this.res.finalBossTicket);

		Singleton<PlayDataManager>.Instance.UserData.Invalidate();

		BossInfo bossInfo = Singleton<NetDataManager>.Instance.Boss;
		UI_BossLobby ui = Singleton<UIManager>.Instance.GetUI<UI_BossLobby>();
		if (ui != null)
		{
			// The boss type comes from the locally stored request, not from the response.
			ui.MoveToBossAttackScene(bossInfo.reqBossType);
			Singleton<UIManager>.Instance.DestroyUI("BossLobby");
		}
		else
		{
			StageData stageData = Singleton<StageManager>.Instance.currentStageData;
			Singleton<SceneManager>.Instance.LoadStageSceneByName(stageData.sceneName, stageData.id, StageMode.Boss);
			// Set only on this branch, where the scene is loaded directly instead of through the
			// lobby.
			Singleton<PlayDataManager>.Instance.StageStartPacketSent = true;
		}
	}
}
