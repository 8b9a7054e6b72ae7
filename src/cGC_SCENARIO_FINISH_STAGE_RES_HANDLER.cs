/*
 * Processes the server's result for a finished scenario stage and drives what follows: victory or
 * defeat screens, epilogue dialogs, replaying, the next stage or the lobby. RecvPacket stores the
 * reply, updates scrolls, unlocked stage records, inventory, scores and analytics, then tears down
 * in-game UI; a nonzero clearingType counts as a clear. The victory and defeat screens' listeners
 * route back into private methods that read the stored reply and the three fields kept from the
 * last call. Replaying goes through EnterStage, which sends a new begin-stage request.
 */
using System;
using UnityEngine;
using ProjectA;

public class cGC_SCENARIO_FINISH_STAGE_RES_HANDLER : RecvPacketHandler
{
	/// <summary>
	/// Scroll count gained by the last reply. It is computed on every reply, including defeats, and
	/// passed to both the victory and defeat screens.
	/// </summary>
	private int _gainedScroll;

	/// <summary>
	/// Clearing type and score from the last clear, read by ShowVictory; a defeat leaves the
	/// previous values in place.
	/// </summary>
	private int _clearingType;

	private int _score;

	public cGC_SCENARIO_FINISH_STAGE_RES_HANDLER()
	{
	}

	public override ePacketOpcode GetOpcode()
	{
		return ePacketOpcode.GC_SCENARIO_FINISH_STAGE_RES;
	}

	public override void RecvPacket(string packetData)
	{
		cGC_SCENARIO_FINISH_STAGE_RES res = JsonFx.Json.JsonReader.Deserialize<cGC_SCENARIO_FINISH_STAGE_RES>(packetData);
		Singleton<NetDataManager>.Instance.Scenario.scenarioFinishStageRes = res;
		// A true result from CheckResultCode stops processing here, but the reply stays stored in
		// NetDataManager for PlayAgain.
		if (PacketErrorMsg.CheckResultCode(res.resultCode))
		{
			return;
		}
		Singleton<PlayDataManager>.Instance.UserData.tutorialCompleteStageOrderId = res.itemTutorialStep;
		Singleton<NetDataManager>.Instance.CastleDefense.gainedUnitArray = res.gainedUnitList;
		cGC_GACHA_PURCHASE_RES_HANDLER.AppendUnit(res.gainedUnitList);
		// Difference between the final scroll count and the count held before ResetConstractPoint
		// receives the new value; going from 3 to 5 gives 2.
		this._gainedScroll = res.finalScroll - Singleton<ScrollManager>.Instance.scroll;
		Singleton<ScrollManager>.Instance.ResetConstractPoint(res.finalScroll, (long)res.remainingTimeForNextScrollInSecs);
		// A guid of 0 means no stage was unlocked. Otherwise a fresh record with zeroed stats and
		// the server's power values is added.
		if (res.newlyUnlockedStageGuid != 0)
		{
			cUnlockedStageInfo cUnlockedStageInfo = new cUnlockedStageInfo();
			cUnlockedStageInfo.bestClearingTypeEver = 0;
			cUnlockedStageInfo.highestScore = 0;
			cUnlockedStageInfo.freeItemPoint = 0;
			cUnlockedStageInfo.challengeCount = 0;
			cUnlockedStageInfo.losingStreak = 0;
			cUnlockedStageInfo.maxPower = res.newlyUnlockedStageMaxPower;
			cUnlockedStageInfo.minPower = res.newlyUnlockedStageMinPower;
			cUnlockedStageInfo.startPower = res.newlyUnlockedStageStartPower;
			cUnlockedStageInfo.stageGuid = res.newlyUnlockedStageGuid;
			Singleton<PlayDataManager>.Instance.AddUnlockedStageInfo(cUnlockedStageInfo);
		}
		Singleton<PlayDataManager>.Instance.UpdateThemeUnlock();
		// This record is updated in the clear branch and supplies the previous best clearing type
		// below.
		cUnlockedStageInfo unlockedStageInfo = Singleton<PlayDataManager>.Instance.GetUnlockedStageInfo(Singleton<StageManager>.Instance.currentStageId);
		if (unlockedStageInfo != null)
		{
			unlockedStageInfo.freeItemPoint = res.finalFreeItemPoint;
		}
		// Added on clears and defeats alike.
		Singleton<PlayDataManager>.Instance.UserData.scenarioTotalScore += res.score;
		// A clearingType of 0 takes the defeat path.
		if (res.clearingType != 0)
		{
			this._clearingType = res.clearingType;
			this._score = res.score;
			Singleton<PlayDataManager>.Instance.UserData.SetScenarioInventory(res.finalScenarioInventoryInfo);
			cUnlockedStageInfo unlockedStageInfo2 = Singleton<PlayDataManager>.Instance.GetUnlockedStageInfo(Singleton<StageManager>.Instance.currentStageId);
			if (unlockedStageInfo2 != null)
			{
				unlockedStageInfo2.losingStreak = res.losingStreak;
			}
			if (unlockedStageInfo != null)
			{
				unlockedStageInfo.challengeCount = res.challengeCount;
				unlockedStageInfo.losingStreak = res.losingStreak;
				unlockedStageInfo.minPower = res.newMinPower;
				unlockedStageInfo.maxPower = res.newMaxPower;
				unlockedStageInfo.startPower = res.newStartPower;
				// Keeps the better score: a stored 800 and a new 650 leave 800.
				unlockedStageInfo.highestScore = Mathf.Max(unlockedStageInfo.highestScore, res.score);
			}
			Singleton<NetDataManager>.Instance.CastleDefense.UpdateItemTotalCount();
			if (Singleton<StageManager>.Instance.currentStageData != null)
			{
				int orderId = Singleton<StageManager>.Instance.currentStageData.orderId;
				string stageClearTokenByOrderId = BzAdjustEventToken.GetStageClearTokenByOrderId(orderId);
				if (!string.IsNullOrEmpty(stageClearTokenByOrderId))
				{
					Benzene.Instance.AdjustEvent(stageClearTokenByOrderId);
				}
				string stageClearTokenByOrderID = BzFacebookLogEvent.GetStageClearTokenByOrderID(orderId);
				if (!string.IsNullOrEmpty(stageClearTokenByOrderID))
				{
					Benzene.Instance.FacebookLog(stageClearTokenByOrderID, 1f, BzFacebookLogEvent.GetStageClearParamByOrderID(orderId));
				}
			}
			// When enabled, a stage whose best clearing type rises gets one entry in
			// ScenarioPlayStageDataList holding the old and new best, and an existing entry for
			// the stage is left as it is. With a previous best of 1 and a result of 2, the entry
			// records 1 and 2. The previous best comes from bestClearingTypeEver, which this
			// method does not change.
			if (Singleton<PlayDataManager>.Instance.EnableAddClearData)
			{
				int prevBestClearingType = (unlockedStageInfo != null) ? unlockedStageInfo.bestClearingTypeEver : 0;
				int newBestClearingType = Mathf.Max(prevBestClearingType, res.clearingType);
				if (newBestClearingType > prevBestClearingType)
				{
					MultipleClearStageData multipleClearStageData = null;
					for (int i = 0; i < Singleton<PlayDataManager>.Instance.ScenarioPlayStageDataList.Count; i++)
					{
						if (Singleton<PlayDataManager>.Instance.ScenarioPlayStageDataList[i].stageId == Singleton<StageManager>.Instance.currentStageId)
						{
							multipleClearStageData = Singleton<PlayDataManager>.Instance.ScenarioPlayStageDataList[i];
							break;
						}
					}
					if (multipleClearStageData == null)
					{
						multipleClearStageData = new MultipleClearStageData();
						multipleClearStageData.stageId = Singleton<StageManager>.Instance.currentStageId;
						multipleClearStageData.clearRecord = prevBestClearingType;
						multipleClearStageData.clearRecordNew = newBestClearingType;
						Singleton<PlayDataManager>.Instance.ScenarioPlayStageDataList.Add(multipleClearStageData);
					}
				}
			}
			Singleton<PlayDataManager>.Instance.AddClearedStage(Singleton<StageManager>.Instance.currentStageId, this._clearingType);
			Singleton<PlayDataManager>.Instance.NeedCheckNewRecord = true;
			// The victory delay comes from the StageSetup on the object named Stage; without the
			// object or the component, the screen opens with no delay.
			GameObject gameObject = GameObject.Find("Stage");
			if (null != gameObject)
			{
				StageSetup component = gameObject.GetComponent<StageSetup>();
				if (component != null)
				{
					this.FinishStage(component.stageSettingVariable.successDelayTime);
				}
				else
				{
					this.FinishStage(0f);
				}
			}
			else
			{
				this.FinishStage(0f);
			}
		}
		else
		{
			Singleton<SoundManager>.Instance.PlayBGMImmediatelly("StageFail", false);
			Singleton<PlayDataManager>.Instance.UserData.SetScenarioInventory(res.finalScenarioInventoryInfo);
			cUnlockedStageInfo unlockedStageInfo3 = Singleton<PlayDataManager>.Instance.GetUnlockedStageInfo(Singleton<StageManager>.Instance.currentStageId);
			if (unlockedStageInfo3 != null)
			{
				unlockedStageInfo3.losingStreak = res.losingStreak;
			}
			// The defeat screen's next button moves to the following stage through PlayNext.
			UI_Defeat uI_Defeat = Singleton<UIManager>.Instance.CreateUI<UI_Defeat>("Defeat", true, true, null, true);
			uI_Defeat.PlayNextListener += new Action(this.PlayNext);
			uI_Defeat.Show(res.losingStreak, this._gainedScroll);
		}
		// Runs after both branches, before the in-game UI is torn down.
		this.OpenDailyTaskContent(Singleton<StageManager>.Instance.currentStageId);
		Singleton<PlayDataManager>.Instance.UserData.Invalidate();
		if (null != Singleton<UIManager>.Instance.GetUI("SoldierLauncher"))
		{
			// Release is called before the launcher UI is destroyed.
			Singleton<UIManager>.Instance.GetUI<UI_SoldierLauncher>("SoldierLauncher").Release();
			Singleton<UIManager>.Instance.DestroyUI("SoldierLauncher");
		}
		Singleton<UIManager>.Instance.DestroyUI("PowerGauge3");
		Singleton<UIManager>.Instance.DestroyUI("Scoremeter");
		Singleton<UIManager>.Instance.DestroyUI("WaveScoremeter");
		Singleton<UIManager>.Instance.DestroyUI("ScreenCover");
		Singleton<UIManager>.Instance.DestroyUI("PauseButton");
		Singleton<UIManager>.Instance.DestroyUI("ItemActive");
		// Score balls still in the scene are added to the score before they are destroyed.
		GameObject[] array = GameObject.FindGameObjectsWithTag("ScoreBall");
		for (int j = 0; j < array.Length; j++)
		{
			Singleton<StageManager>.Instance.ApplyAddScoreByObject(array[j]);
			UnityEngine.Object.Destroy(array[j]);
		}
		array = null;
		// A new rank of 0 skips refreshing the friend list.
		if (res.newRank == 0)
		{
			return;
		}
		Singleton<NetDataManager>.Instance.UpdateFacebookFriendList(res.finalSortedFacebookFriendInfoList);
	}

	private void FinishStage(float delay)
	{
		if (Singleton<StageManager>.Instance.currentStageData == null)
		{
			this.ShowVictory(delay);
		}
		else
		{
			this.ShowVictory(delay);
		}
	}

	/// <summary>
	/// If an unseen epilogue starts, loading the lobby waits until the dialog ends; otherwise the
	/// lobby loads at once.
	/// </summary>
	private void FinishedVictoryGotoLobby()
	{
		if (!this.PlayScenario())
		{
			this.GotoScenarioLobbyScene();
		}
		else
		{
			Singleton<UIManager>.Instance.DestroyUI("InGameShopHUD");
			Singleton<UIManager>.Instance.Dialog.dialogEndListener += new Action(this.GotoScenarioLobbyScene);
		}
	}

	private void FinishedVictoryPlayAgain()
	{
		this.PlayAgain();
	}

	/// <summary>
	/// Refreshes achievements only when this stage was newly cleared and its order id equals the
	/// daily achievement activation order number; a missing stage row also returns early.
	/// </summary>
	private void OpenDailyTaskContent(int stageID)
	{
		if (!Util.IsNewCleared(stageID))
		{
			return;
		}
		StageData data = Singleton<GameDataManager>.Instance.StageTable.GetData(stageID);
		if (data == null)
		{
			return;
		}
		if (Singleton<GameDataManager>.Instance.GameConstant.constantData.AchievementDaily.ActivationStageOrderNumber != data.orderId)
		{
			return;
		}
		Singleton<AchievementManager>.Instance.RefreshAchievementList(true, 0f);
	}

	/// <summary>
	/// Same waiting as the lobby route, but PlayNext runs after the epilogue.
	/// </summary>
	private void FinishedVictoryPlayNext()
	{
		if (!this.PlayScenario())
		{
			this.PlayNext();
		}
		else
		{
			Singleton<UIManager>.Instance.DestroyUI("InGameShopHUD");
			Singleton<UIManager>.Instance.Dialog.dialogEndListener += new Action(this.PlayNext);
		}
	}

	/// <summary>
	/// Returns true only when the current stage's end scene exists and its epilogue has not been
	/// seen. It marks the epilogue as seen before showing it, so it plays once. It also hides the
	/// top stage UI and adds a cover screen just before the dialog ends.
	/// </summary>
	private bool PlayScenario()
	{
		StageData currentStageData = Singleton<StageManager>.Instance.currentStageData;
		SceneData sceneDataByID = Singleton<ScenarioDataManager>.Instance.GetSceneDataByID(currentStageData.endScenarioChapterID, currentStageData.endScenarioSceneID);
		if (sceneDataByID == null)
		{
			return false;
		}
		if (Singleton<ScenarioDataManager>.Instance.HasSeenScenario(Singleton<StageManager>.Instance.currentStageData.orderId, ScenarioSeenType.Epilogue))
		{
			return false;
		}
		Singleton<ScenarioDataManager>.Instance.SetScenarioSeenData(Singleton<StageManager>.Instance.currentStageData.orderId, ScenarioSeenType.Epilogue);
		Singleton<UIManager>.Instance.topStageUI.gameObject.SetActive(false);
		Singleton<PlayDataManager>.Instance.ScenarioPlayDataType = ScenarioPlayType.Epilogue;
		Singleton<UIManager>.Instance.CreateDialog();
		Singleton<UIManager>.Instance.Dialog.ShowWithDelay(sceneDataByID, 0.1f, string.Empty, false);
		Singleton<UIManager>.Instance.Dialog.dialogBeforeEndListener += new Action(this.CreateFinalCover);
		return true;
	}

	/// <summary>
	/// Turns the top stage UI back on, passes it to UIAlphaProcessor, then opens the victory screen
	/// with no delay.
	/// </summary>
	private void ShowVictoryWithoutDelay()
	{
		Singleton<UIManager>.Instance.topStageUI.gameObject.SetActive(true);
		Singleton<UIAlphaProcessor>.Instance.AddUI(Singleton<UIManager>.Instance.topStageUI, 0f, 1f, 1f, null);
		this.ShowVictory(0f);
	}

	/// <summary>
	/// Subscribes this handler to all three buttons, then fills the screen from the fields set by
	/// the last reply.
	/// </summary>
	private void ShowVictory(float showDelay)
	{
		UI_Victory uI_Victory = Singleton<UIManager>.Instance.CreateVictoryUI(showDelay);
		uI_Victory.GotoLobbyListener += new Action(this.FinishedVictoryGotoLobby);
		uI_Victory.PlayAgainListener += new Action(this.FinishedVictoryPlayAgain);
		uI_Victory.PlayNextListener += new Action(this.FinishedVictoryPlayNext);
		uI_Victory.Init(this._gainedScroll, this._clearingType, this._score);
	}

	/// <summary>
	/// Requests fresh scenario-mode user data, sets the lobby to open in scenario mode, then loads
	/// the lobby scene.
	/// </summary>
	private void GotoScenarioLobbyScene()
	{
		cCG_USER_GAME_DATA_SCENARIO_MODE_REQ packetStruct = new cCG_USER_GAME_DATA_SCENARIO_MODE_REQ();
		Singleton<NetManager>.Instance.SendPacket(ePacketOpcode.CG_USER_GAME_DATA_SCENARIO_MODE_REQ, ePacketOpcode.GC_USER_GAME_DATA_SCENARIO_MODE_RES, packetStruct, false);
		GameModeLobby._InitLobbyMode = GameModeLobby.LobbyMode.ScenarioLobby;
		Singleton<SceneManager>.Instance.LoadSceneByName(Singleton<SceneManager>.Instance.settingVariable.lobbySceneName);
	}

	/// <summary>
	/// Merges the stored finish reply into the stage's record before replaying. Best clearing type
	/// and score keep the higher value, and every other field is overwritten. Without a record, one
	/// is built from the reply.
	/// </summary>
	private void PlayAgain()
	{
		cUnlockedStageInfo unlockedStageInfo = Singleton<PlayDataManager>.Instance.GetUnlockedStageInfo(Singleton<StageManager>.Instance.currentStageId);
		cGC_SCENARIO_FINISH_STAGE_RES scenarioFinishStageRes = Singleton<NetDataManager>.Instance.Scenario.scenarioFinishStageRes;
		if (unlockedStageInfo != null)
		{
			if (scenarioFinishStageRes != null)
			{
				if (unlockedStageInfo.bestClearingTypeEver < scenarioFinishStageRes.clearingType)
				{
					unlockedStageInfo.bestClearingTypeEver = scenarioFinishStageRes.clearingType;
				}
				if (unlockedStageInfo.highestScore < scenarioFinishStageRes.score)
				{
					unlockedStageInfo.highestScore = scenarioFinishStageRes.score;
				}
				unlockedStageInfo.freeItemPoint = scenarioFinishStageRes.finalFreeItemPoint;
				unlockedStageInfo.challengeCount = scenarioFinishStageRes.challengeCount;
				unlockedStageInfo.losingStreak = scenarioFinishStageRes.losingStreak;
				unlockedStageInfo.maxPower = scenarioFinishStageRes.newMaxPower;
				unlockedStageInfo.minPower = scenarioFinishStageRes.newMinPower;
				unlockedStageInfo.startPower = scenarioFinishStageRes.newStartPower;
			}
		}
		else
		{
			cUnlockedStageInfo cUnlockedStageInfo = new cUnlockedStageInfo();
			cUnlockedStageInfo.bestClearingTypeEver = scenarioFinishStageRes.clearingType;
			cUnlockedStageInfo.highestScore = scenarioFinishStageRes.score;
			cUnlockedStageInfo.freeItemPoint = scenarioFinishStageRes.finalFreeItemPoint;
			cUnlockedStageInfo.challengeCount = scenarioFinishStageRes.challengeCount;
			cUnlockedStageInfo.losingStreak = scenarioFinishStageRes.losingStreak;
			cUnlockedStageInfo.maxPower = scenarioFinishStageRes.newMaxPower;
			cUnlockedStageInfo.minPower = scenarioFinishStageRes.newMinPower;
			cUnlockedStageInfo.startPower = scenarioFinishStageRes.newStartPower;
			Singleton<PlayDataManager>.Instance.AddUnlockedStageInfo(cUnlockedStageInfo);
		}
		Singleton<UIManager>.Instance.DestroyUI("ScreenCover");
		Singleton<PlayDataManager>.Instance.RestartGame = true;
		// restartStage makes the begin-stage handler take its loading path even though the stage
		// id matches the current one.
		Singleton<NetDataManager>.Instance.restartStage = true;
		this.EnterStage(Singleton<StageManager>.Instance.currentStageData);
	}

	private void PlayNext()
	{
		// The next stage is the one whose order id is one higher; if none exists, the player
		// returns to the lobby.
		StageData stageData_OrderID = Singleton<GameDataManager>.Instance.StageTable.GetStageData_OrderID(Singleton<StageManager>.Instance.currentStageData.orderId + 1);
		if (stageData_OrderID == null)
		{
			this.GotoScenarioLobbyScene();
			return;
		}
		Singleton<UIManager>.Instance.DestroyUI("ScreenCover");
		// Both restart flags are cleared before the stage enter screen opens for the next stage.
		Singleton<PlayDataManager>.Instance.RestartGame = false;
		Singleton<NetDataManager>.Instance.restartStage = false;
		Singleton<UIManager>.Instance.CreateStageEnter(stageData_OrderID, StageEnterOpenType.PlayNext);
	}

	/// <summary>
	/// Stores the begin-stage request in NetDataManager, where the begin-stage handler and its
	/// LoadStageScene read the stage guid, then sends it and expects GC_SCENARIO_BEGIN_STAGE_RES in
	/// reply. Setting StartScenarioByLobby to false makes that handler load the scene directly.
	/// </summary>
	private void EnterStage(StageData nextStageData)
	{
		Singleton<NetDataManager>.Instance.Scenario.scenarioBeginStageReq = new cCG_SCENARIO_BEGIN_STAGE_REQ();
		Singleton<NetDataManager>.Instance.Scenario.scenarioBeginStageReq.stageGuid = nextStageData.id;
		Singleton<PlayDataManager>.Instance.UpdateThemeStarCount(nextStageData.id);
		Singleton<PlayDataManager>.Instance.CurrentStageRanking = Singleton<PlayDataManager>.Instance.GetFriendStageRanking(nextStageData.id);
		Singleton<NetDataManager>.Instance.restartStage = true;
		Singleton<PlayDataManager>.Instance.StartScenarioByLobby = false;
		Singleton<NetManager>.Instance.SendPacket(ePacketOpcode.CG_SCENARIO_BEGIN_STAGE_REQ, ePacketOpcode.GC_SCENARIO_BEGIN_STAGE_RES, Singleton<NetDataManager>.Instance.Scenario.scenarioBeginStageReq, true);
	}

	/// <summary>
	/// Added just before the epilogue dialog ends; PlayAgain and PlayNext destroy it again.
	/// </summary>
	private void CreateFinalCover()
	{
		Singleton<UIManager>.Instance.CreateUI("ScreenCover", true, true, Singleton<UIManager>.Instance.transform, true);
	}
}
