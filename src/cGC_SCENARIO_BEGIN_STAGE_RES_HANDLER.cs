/*
 * Handles the server's reply to a scenario begin-stage request. It checks the reply against the
 * pending request held in NetDataManager, then copies into the play-data singletons the stage's
 * best records, the total score, random-box rewards, scroll state and challenge count. It then
 * either loads the stage scene at once or waits for the stage-select camera animation to finish.
 * The pending request is shared state: EnterStage in the finish-stage handler creates it, and
 * LoadStageScene clears it after starting the load, so a later animation event finds nothing to
 * load.
 */
using UnityEngine;

public class cGC_SCENARIO_BEGIN_STAGE_RES_HANDLER : RecvPacketHandler
{
	/// <summary>
	/// Ensures LoadStageScene is subscribed to the camera's OnEventComplete only once for the
	/// lifetime of this handler instance; later lobby starts rely on that first subscription.
	/// </summary>
	private bool delegateRegistered;

	public cGC_SCENARIO_BEGIN_STAGE_RES_HANDLER()
	{
	}

	public override ePacketOpcode GetOpcode()
	{
		return ePacketOpcode.GC_SCENARIO_BEGIN_STAGE_RES;
	}

	public override void RecvPacket(string packetData)
	{
		cGC_SCENARIO_BEGIN_STAGE_RES res = JsonFx.Json.JsonReader.Deserialize<cGC_SCENARIO_BEGIN_STAGE_RES>(packetData);
		// A true result from CheckResultCode discards the pending request and stops; everything
		// below runs only when it returns false.
		if (PacketErrorMsg.CheckResultCode(res.resultCode))
		{
			Singleton<NetDataManager>.Instance.Scenario.scenarioBeginStageReq = null;
		}
		else if (Singleton<NetDataManager>.Instance.Scenario.scenarioBeginStageReq == null)
		{
			Singleton<UIManager>.Instance.MessageBox(string.Format("Err Code: {0}, Please try again.", -2), false);
		}
		else
		{
			Singleton<NetDataManager>.Instance.Scenario.scenarioBeginStageRes = res;
			Singleton<PlayDataManager>.Instance.NewThemeUnlocked = false;
			// The stage is taken from the stored request, not from the reply.
			StageData stageData = Singleton<GameDataManager>.Instance.StageTable.GetStageData(Singleton<NetDataManager>.Instance.Scenario.scenarioBeginStageReq.stageGuid);
			if (stageData == null)
			{
				Singleton<UIManager>.Instance.MessageBox(string.Format("Err Code: {0}, Please Try again.", Singleton<NetDataManager>.Instance.Scenario.scenarioBeginStageReq.stageGuid), false);
			}
			else
			{
				Singleton<ScenarioLobbyManager>.Instance.MapSelectable = false;
				cUnlockedStageInfo unlockedStageInfo = Singleton<PlayDataManager>.Instance.GetUnlockedStageInfo(stageData.id);
				// A stage with no unlocked record starts with zero best clear, best score and free
				// item points.
				if (unlockedStageInfo == null)
				{
					Singleton<PlayDataManager>.Instance.ScenarioBeginStageBestClear = 0;
					Singleton<PlayDataManager>.Instance.ScenarioBeginStageBestScore = 0;
					Singleton<PlayDataManager>.Instance.ScenarioBeginStageFreeItemPoint = 0;
				}
				else
				{
					Singleton<PlayDataManager>.Instance.ScenarioBeginStageBestClear = unlockedStageInfo.bestClearingTypeEver;
					Singleton<PlayDataManager>.Instance.ScenarioBeginStageBestScore = unlockedStageInfo.highestScore;
					Singleton<PlayDataManager>.Instance.ScenarioBeginStageFreeItemPoint = unlockedStageInfo.freeItemPoint;
				}
				// Sums highestScore over every unlocked stage, and a null array gives 0. For
				// records scoring 100 and 250, the total is 350.
				int num = 0;
				for (int i = 0; Singleton<PlayDataManager>.Instance.UserData.unlockedStageInfoArray != null && i < Singleton<PlayDataManager>.Instance.UserData.unlockedStageInfoArray.Length; i++)
				{
					num += Singleton<PlayDataManager>.Instance.UserData.unlockedStageInfoArray[i].highestScore;
				}
				Singleton<PlayDataManager>.Instance.ScenarioBeginStageTotalScore = num;
				Singleton<NetDataManager>.Instance.Scenario.scenarioFinishStageRes = null;
				Singleton<PlayDataManager>.Instance.ScenarioBeginStageId = stageData.id;
				Singleton<PlayDataManager>.Instance.IsMissionModeBattle = false;
				Singleton<PlayDataManager>.Instance.ScenarioBeginItemGuidFromRandomBox = res.itemGuidFromRandomBox;
				Singleton<PlayDataManager>.Instance.ScenarioBeginBuffGuidFromRandomBox = res.buffGuidFromRandomBox;
				Singleton<StageManager>.Instance.minChallengeCountForBonusSoldier = res.minChallengeCountForBonusSoldier;
				Singleton<ScrollManager>.Instance.ResetConstractPoint(res.scroll, (long)res.remainingTimeForNextScrollInSecs);
				cUnlockedStageInfo[] unlockedStageInfoArray = Singleton<PlayDataManager>.Instance.UserData.unlockedStageInfoArray;
				if (unlockedStageInfoArray != null)
				{
					for (int j = 0; j < unlockedStageInfoArray.Length; j++)
					{
						// Only the first record matching this stage receives the server's
						// challengeCount.
						if (unlockedStageInfoArray[j].stageGuid == stageData.id)
						{
							unlockedStageInfoArray[j].challengeCount = res.challengeCount;
							break;
						}
					}
				}
				// Beginning the stage that is already current without a restart skips every scene
				// step, and only the test flag refreshes the challenge count. PlayAgain and
				// EnterStage set restartStage, which forces the else path.
				if (stageData.id == Singleton<StageManager>.Instance.currentStageId && !Singleton<NetDataManager>.Instance.restartStage)
				{
					if (Singleton<PlayDataManager>.Instance.startUnityTest)
					{
						Singleton<StageManager>.Instance.SetCurrentStageChallenageCount();
					}
				}
				else
				{
					Singleton<ScrollManager>.Instance.UpdateScroll();
					if (Singleton<PlayDataManager>.Instance.StartScenarioByLobby)
					{
						UI_BookShelf.Instance.OnStageEnter();
						UI_StageEnter uI = Singleton<UIManager>.Instance.GetUI<UI_StageEnter>("StageEnter");
						Singleton<UIManager>.Instance.selectStageCameraAnim.SetBool("Zoom_01", true);
						LTweenMotionPlayer component = Singleton<UIManager>.Instance.selectStageCameraAnim.gameObject.GetComponent<LTweenMotionPlayer>();
						// The tween target is the saved stage-enter camera position plus the zoom
						// offset scaled by the UI root's x scale. An offset of (0, 0, 2) at scale
						// 0.5 adds (0, 0, 1).
						component.targetPos = Singleton<PlayDataManager>.Instance.stageEnterCameraTargetPos + Singleton<UIManager>.Instance.selectStageZoomRelativePos * Singleton<UIManager>.Instance.transform.localScale.x;
						component.Play(1f, true);
						Singleton<UIManager>.Instance.OnRewindShow("ScenarioLobby");
						Singleton<UIManager>.Instance.OnRewindShow("GlobalMenu");
						Singleton<UIManager>.Instance.DestroyUI("LineNotice");
					}
					Singleton<UIManager>.Instance.DestroyStageEnter();
					if (Singleton<PlayDataManager>.Instance.StartScenarioByLobby)
					{
						Singleton<PlayDataManager>.Instance.EnableAddClearData = true;
						Singleton<PlayDataManager>.Instance.MultipleClearTestData = false;
						Singleton<PlayDataManager>.Instance.ScenarioPlayStageDataList.Clear();
					}
					Singleton<PlayDataManager>.Instance.ScenarioPlayLastStageId = stageData.id;
					// Lobby starts wait for the select-camera animation to call LoadStageScene.
					// Other starts, such as play again from the finish handler, load immediately.
					if (Singleton<PlayDataManager>.Instance.StartScenarioByLobby)
					{
						Singleton<PlayDataManager>.Instance.ScenarioPlayFirstStageIdFromLobby = stageData.id;
						if (!this.delegateRegistered)
						{
							UI_AnimationEvent component2 = Singleton<UIManager>.Instance.uiSelectStage3dCamera.GetComponent<UI_AnimationEvent>();
							component2.OnEventComplete += new UI_AnimationEvent.AnimationEvent(this.LoadStageScene);
							this.delegateRegistered = true;
						}
					}
					else
					{
						this.LoadStageScene();
					}
				}
			}
		}
	}

	private void LoadStageScene()
	{
		// Returns when no request is pending, which is the case once a previous load has cleared
		// it.
		if (Singleton<NetDataManager>.Instance.Scenario.scenarioBeginStageReq == null)
		{
			return;
		}
		StageData stageData = Singleton<GameDataManager>.Instance.StageTable.GetStageData(Singleton<NetDataManager>.Instance.Scenario.scenarioBeginStageReq.stageGuid);
		Singleton<StageManager>.Instance.currentStageId = stageData.id;
		Singleton<SceneManager>.Instance.LoadStageSceneByName(stageData.sceneName, Singleton<StageManager>.Instance.currentStageId, StageMode.Scenario);
		Singleton<PlayDataManager>.Instance.StageStartPacketSent = true;
		// Clearing the request ends the handshake, so repeated animation events do not load the
		// stage again.
		Singleton<NetDataManager>.Instance.Scenario.scenarioBeginStageReq = null;
	}
}
