/*
 * Applies the reply to a bonus soldier call made during a stage. The tutorial step is copied
 * whatever the result. When CheckResultCode returns false, play resumes, color correction stops,
 * the granted soldiers and the final ruby balance are applied, a sound plays, launcher MP is
 * refilled if that UI exists and an analytics event is sent. Otherwise the reinforcement is
 * declined through OnReinforcementNo.
 */
using UnityEngine;

public class cGC_SCENARIO_CALL_BONUS_SOLDIER_RES_HANDLER : RecvPacketHandler
{
	public cGC_SCENARIO_CALL_BONUS_SOLDIER_RES_HANDLER()
	{
	}

	public override ePacketOpcode GetOpcode()
	{
		return ePacketOpcode.GC_SCENARIO_CALL_BONUS_SOLDIER_RES;
	}

	public override void RecvPacket(string packetData)
	{
		cGC_SCENARIO_CALL_BONUS_SOLDIER_RES res = JsonFx.Json.JsonReader.Deserialize<cGC_SCENARIO_CALL_BONUS_SOLDIER_RES>(packetData);
		Singleton<PlayDataManager>.Instance.UserData.tutorialCompleteStageOrderId = res.itemTutorialStep;
		if (!PacketErrorMsg.CheckResultCode(res.resultCode))
		{
			Singleton<StageManager>.Instance.SetReinforcementType(ReinforcementType.ReadyReinforcementUI);
			Singleton<StageManager>.Instance.PlayResume();
			Singleton<CameraManager>.Instance.StopColorCorrection();
			Singleton<StageManager>.Instance.AddSoldierCount(res.gainedBonusSoldierCount);
			Singleton<PlayDataManager>.Instance.UserData.ruby = res.finalRuby;
			Singleton<SoundManager>.Instance.PlaySE(Singleton<SoundManager>.Instance.settingVariable.BonusSoldierSuccessSound, 1f);
			if (Singleton<UIManager>.Instance.GetUI("SoldierLauncher") != null)
			{
				Singleton<UIManager>.Instance.GetUI<UI_SoldierLauncher>("SoldierLauncher").RefillMp(1f);
			}
			Benzene.Instance.AdjustEvent("ADJUST_EVENT_TOKEN");
		}
		else
		{
			Singleton<StageManager>.Instance.OnReinforcementNo();
		}
	}
}
