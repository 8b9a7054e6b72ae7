/*
 * Drives a stage from loading to the in-game UI. OnInit prepares stage, camera and time, then
 * picks a login path or a delayed stage-start request from the network state. It resolves the
 * stage data and mode, starts a tutorial, and either shows a prologue dialog first or starts the
 * cinematic at once. The cinematic coroutine waits for the stage to load and ends in
 * ShowVictoryCondition, which plays the music and builds the in-game UI directly or after the
 * victory-condition UI closes. Update sends the login once the device is logged in, and that login
 * schedules the stage-start request.
 */
using UnityEngine;
using System.Collections;

public class GameModeStage : GameModeBase
{
	/// <summary>
	/// Only the stage with this id qualifies for the assault soldier tutorial in
	/// DoInvokeAssaultTutorial.
	/// </summary>
	const int TutorialStageId = 1005;
	const int TutorialChapterId = 3;
	const int TutorialSceneId = 78;

	const int ButtonWidth = 120;
	const int ButtonHeight = 70;
	const int Interval = 12;
	// Debugging

	private bool isNeedSendPacket;
	/// <summary>
	/// Makes Update send the login request at most once after each fresh network start in OnInit.
	/// </summary>
	private bool isSentLoginPacket;
	private StageData _stageData;

	private bool showGUI;

	/// <summary>
	/// Scene holding the start cinematic; ShowVictoryCondition unloads it only when this is
	/// non-empty.
	/// </summary>
	private string	_cinematicSceneName	= string.Empty;

	private Rect	_showPowerRect;
	private Rect	_showAlphaRect;
	private Rect	_alphaUpRect;
	private Rect	_alphaDownRect;
	private Rect	_alwaysAlphaRect;
	private Rect	_releaseAphaRect;
	private Rect	_touchHalfAlphaRect;

	protected override void OnInit()
	{
		base.OnInit();

		Singleton<SceneManager>.Instance.OnLeaveSceneEventListener += OnLeaveScene;

		Singleton<StageManager>.Instance.Init();

		Singleton<CameraManager>.Instance.ResetCamera();
		Singleton<TimeManager>.Instance.ResetTimeScale();

		Singleton<UIManager>.Instance.DestroyUI("QuestCompleteAlram");

		// There are two start paths. A fresh network manager is started and Update sends the
		// login, which then schedules the stage-start packet. An existing connection whose
		// stage-start packet is not yet sent schedules it directly after 0.5 seconds. If it was
		// already sent, neither path runs. Invoke finds the method by its name string, so renaming
		// SendStartStagePacket breaks this without a compile error.
		if (!Singleton<NetManager>.Instance.Initialized())
		{
			isNeedSendPacket = true;

			Singleton<NetManager>.Instance.StartNetManager();
			isSentLoginPacket = false;
		}
		else if (!Singleton<PlayDataManager>.Instance.StageStartPacketSent)
		{
			isNeedSendPacket = false;
			Invoke("SendStartStagePacket", 0.5f);
		}

		StageMode stageMode = StageMode.Scenario;
		// Stage data comes from the current stage id. When that yields null, the id on the Stage
		// object's StageSetup is used and the mode stays Scenario; otherwise the mission-battle
		// flag picks MissionBattle over Scenario. Later code reads _stageData fields, so one of
		// the two lookups must return data.
		_stageData = Singleton<GameDataManager>.Instance.StageTable.GetStageData(Singleton<StageManager>.Instance.currentStageId);
		if (_stageData == null)
		{
			GameObject stageObject = GameObject.Find("Stage");
			if (null != stageObject)
			{
				StageSetup stageSetup = stageObject.GetComponent<StageSetup>();
				if (null != stageSetup)
				{
					_stageData = Singleton<GameDataManager>.Instance.StageTable.GetStageData(stageSetup.stageId);
					stageMode = StageMode.Scenario;
				}
			}
		}
		else
		{
			if (Singleton<PlayDataManager>.Instance.IsMissionModeBattle == true)
			{
				stageMode = StageMode.MissionBattle;
			}
			else
			{
				stageMode = StageMode.Scenario;
			}
		}

		// A TutorialObject1 in the scene takes precedence: its tutorial runs with StopTutorial
		// cleared and PlayTutorial is skipped. Without it, only Scenario mode plays the item
		// guides.
		var tutorialObject = GameObject.Find("TutorialObject1");

		if (null != tutorialObject)
		{
			Singleton<TutorialManager>.Instance.StopTutorial = false;
			TutorialObject to = tutorialObject.GetComponent<TutorialObject>();
			to.Execute();
		}
		else
		{
			if (stageMode == StageMode.Scenario)
				PlayTutorial();
		}

		// Outside a Unity test start, a Scenario stage with non-zero start chapter and scene ids
		// and an unseen prologue opens the dialog and returns early. StartCinematic then comes
		// from dialogEndListener, and the top stage UI is not activated on that path. Missing
		// scene data shows an error box and falls through to the cinematic.
		if (!Singleton<PlayDataManager>.Instance.startUnityTest)
		{
			if (StageMode.Scenario == stageMode && 0 != _stageData.startScenarioChapterID && 0 != _stageData.startScenarioSceneID)
			{
				SceneData sceneData = Singleton<ScenarioDataManager>.Instance.GetSceneDataByID(_stageData.startScenarioChapterID, _stageData.startScenarioSceneID);
				if (null == sceneData)
				{
					Singleton<UIManager>.Instance.MessageBox("SceneData Error! ChapterID: " + _stageData.startScenarioChapterID + " SceneID: " + _stageData.startScenarioSceneID);
				}
				else
				{
					if (!Singleton<ScenarioDataManager>.Instance.HasSeenScenario(_stageData.orderId, ScenarioSeenType.Prologue))
					{
						Singleton<PlayDataManager>.Instance.ScenarioPlayStageNo = _stageData.orderId;
						Singleton<PlayDataManager>.Instance.ScenarioPlayDataType = ScenarioPlayType.Prologue;

						Singleton<UIManager>.Instance.CreateDialog();
						// The prologue is marked seen as soon as the dialog shows, so entering
						// this stage again skips it.
						Singleton<UIManager>.Instance.Dialog.dialogShowListener += SetScenarioSeenPrologue;
						// Removing then adding keeps StartCinematic attached once to the shared
						// dialog, even if an earlier entry had attached it.
						Singleton<UIManager>.Instance.Dialog.dialogEndListener -= StartCinematic;
						Singleton<UIManager>.Instance.Dialog.dialogEndListener += StartCinematic;
						return;
					}
				}
			}
		}

		StartCinematic();
		Singleton<UIManager>.Instance.topStageUI.gameObject.SetActive(true);
	}

	private void SetScenarioSeenPrologue()
	{
		Singleton<ScenarioDataManager>.Instance.SetScenarioSeenData(_stageData.orderId, ScenarioSeenType.Prologue);
	}


	/// <summary>
	/// Returns at once when the third item guide is complete. Otherwise it compares the stage order
	/// id with the three configured order numbers, and on a match plays that guide only if it is
	/// incomplete. For example, an order id equal to ItemTutorialStageOrderNumber[1] plays the
	/// explosion guide unless guide 2 is done.
	/// </summary>
	public void PlayTutorial()
	{
		Singleton<PlayDataManager>.Instance.IsTutorialMode = false;

		if (Singleton<TutorialManager>.Instance.IsTutorialComplete_InGameItemGuide3())
			return;

		if (_stageData.orderId == Singleton<GameDataManager>.Instance.GameConstant.constantData.Scenario.ItemTutorialStageOrderNumber[0])
		{
			if (false == Singleton<TutorialManager>.Instance.IsTutorialComplete_InGameItemGuide1())
				Singleton<TutorialManager>.Instance.PlayTutorial("Tutorial_ScenarioInGameItemGuideStrengthen", false);
		}
		else if (_stageData.orderId == Singleton<GameDataManager>.Instance.GameConstant.constantData.Scenario.ItemTutorialStageOrderNumber[1])
		{
			if (false == Singleton<TutorialManager>.Instance.IsTutorialComplete_InGameItemGuide2())
				Singleton<TutorialManager>.Instance.PlayTutorial("Tutorial_ScenarioInGameItemGuideExplosion", false);
		}
		else if (_stageData.orderId == Singleton<GameDataManager>.Instance.GameConstant.constantData.Scenario.ItemTutorialStageOrderNumber[2])
		{
			if (false == Singleton<TutorialManager>.Instance.IsTutorialComplete_InGameItemGuide3())
				Singleton<TutorialManager>.Instance.PlayTutorial("Tutorial_ScenarioInGameItemGuideLightning", false);
		}
	}

	private void StartCinematic()
	{
		// Cleared before the coroutine fills it, so a stage without scene data unloads nothing in
		// ShowVictoryCondition.
		_cinematicSceneName = string.Empty;
		StartCoroutine("Coroutine_StartCinematic");
	}

	/// <summary>
	/// Looks up the scene by start scene id alone, polls once per frame until the stage reports
	/// loaded, then passes ShowVictoryCondition to the stage manager's StartCinematic.
	/// </summary>
	private IEnumerator Coroutine_StartCinematic()
	{
		SceneData sceneData = Singleton<ScenarioDataManager>.Instance.GetSceneDataByID(_stageData.startScenarioSceneID);
		if (null != sceneData)
		{
			_cinematicSceneName = sceneData.cinematicSceneName;
		}
		while (!Singleton<StageManager>.Instance.IsLoadStage())
		{
			yield return null;
		}
		Singleton<StageManager>.Instance.StartCinematic(ShowVictoryCondition);
	}

	/// <summary>
	/// CastleDefense and Gamble build the in-game UI and enter NotifyVictoryCondition at once.
	/// Every other mode shows the victory-condition UI and builds the in-game UI when it closes.
	/// Deck atlases are built first for CastleDefense and Boss; OnLeaveScene destroys both.
	/// </summary>
	public void ShowVictoryCondition()
	{
		if( false == string.IsNullOrEmpty(_cinematicSceneName))
		{
			UnityEngine.SceneManagement.SceneManager.UnloadScene(_cinematicSceneName);
		}

		Singleton<SoundManager>.Instance.PlayBGM(_stageData.bgm);

		if (Singleton<StageManager>.Instance.stageMode == StageMode.CastleDefense ||
			Singleton<StageManager>.Instance.stageMode == StageMode.Gamble)
		{
			// Upload the deck icons to the texture
			//
			if ( Singleton<StageManager>.Instance.stageMode == StageMode.CastleDefense )
			{
				CastleDefenseUtil.BuildDeckAtlas();
			}

			OnCreateIngameUI();
			Singleton<StageManager>.Instance.SetPhase(StagePhase.NotifyVictoryCondition);
		}
		else
		{
			if ( Singleton<StageManager>.Instance.stageMode == StageMode.Boss )
			{
				CastleDefenseUtil.BuildBossDeckAtlas();
			}
			UI_VictoryCondition ui = Singleton<UIManager>.Instance.CreateUI<UI_VictoryCondition>("VictoryCondition", true, true);
			ui.OnCloseEvent += OnCreateIngameUI;
		}
		// Clearing this lets the next OnInit with a live connection schedule a fresh stage-start
		// request.
		Singleton<PlayDataManager>.Instance.StageStartPacketSent = false;
	}

	/// <summary>
	/// Relies on CreateStageUIAll having made SoldierLauncher, since its gameObject is read without
	/// a null check. A tracker is attached to it, loaded, and given its tracker, indicator and
	/// reserve flags.
	/// </summary>
	private void OnCreateIngameUI()
	{
		Singleton<UIManager>.Instance.CreateStageUIAll();

		StageSoldierTracker stageSoldierTracker = Singleton<UIManager>.Instance.GetUI<UI_SoldierLauncher>("SoldierLauncher").gameObject.AddComponent<StageSoldierTracker>();
		if (stageSoldierTracker != null)
		{
			stageSoldierTracker.LoadObject();

			stageSoldierTracker.SetTrakerEnable(true);
			stageSoldierTracker.SetIndicatorEnable(true);
			stageSoldierTracker.SetIndicatorReserve(true);
		}
	}
	/// <summary>
	/// Schedules the assault tutorial one second later, only for stage 1005 while its cleared grade
	/// is still 0.
	/// </summary>
	private void DoInvokeAssaultTutorial()
	{
		if (_stageData.id != TutorialStageId)
		{
			return;
		}
		if (Singleton<PlayDataManager>.Instance.GetStageClearedGrade(_stageData.id) != 0)
		{
			return;
		}
		Invoke("StartAssaultSoldierTutorial", 1.0f);
	}


	/// <summary>
	/// Holds the key returned by SetTimeScale, which AssaultTutorialComplete hands back to
	/// ReleaseTimeScale; it starts at -1 before any key is taken.
	/// </summary>
	private int tutorialTimeKey = -1;
	/// <summary>
	/// Time is frozen at scale 0 before the tutorial UI appears; the UI's close event releases that
	/// freeze. The special soldier is enabled and the first tutorial texture is shown.
	/// </summary>
	private void StartAssaultSoldierTutorial()
	{
		tutorialTimeKey = Singleton<TimeManager>.Instance.SetTimeScale(0.0f);

		Singleton<UIManager>.Instance.CreateUI("AssaultSoldierTutorial", true, true);
		Singleton<UIManager>.Instance.GetUI<UI_AssaultSoldierTutorial>("AssaultSoldierTutorial").OnCloseEvent += AssaultTutorialComplete;

		Singleton<UIManager>.Instance.GetUI<UI_SoldierLauncher>("SoldierLauncher").EnableSpecialSoldier();

		ShowTutorial1();
	}

	/// <summary>
	/// Reactivates the gauge, pause button, score meter and soldier launcher, which must all exist,
	/// then shows the first tutorial texture again.
	/// </summary>
	private void TutorialEnd()
	{
		NGUITools.SetActive(Singleton<UIManager>.Instance.GetUI("PowerGauge3").gameObject, true);
		NGUITools.SetActive(Singleton<UIManager>.Instance.GetUI("PauseButton").gameObject, true);
		NGUITools.SetActive(Singleton<UIManager>.Instance.GetUI("Scoremeter").gameObject, true);
		NGUITools.SetActive(Singleton<UIManager>.Instance.GetUI("SoldierLauncher").gameObject, true);

		ShowTutorial1();
	}

	private void ShowTutorial1()
	{
		Singleton<UIManager>.Instance.GetUI<UI_AssaultSoldierTutorial>("AssaultSoldierTutorial").UpdateFirstTexture();
	}

	private void AssaultTutorialComplete()
	{
		Singleton<TimeManager>.Instance.ReleaseTimeScale(tutorialTimeKey);
	}

	private void SendLoginPacket()
	{
		cCG_USER_LOGIN_REQ requestPacket = new cCG_USER_LOGIN_REQ();
		Singleton<NetManager>.Instance.SendPacket(ePacketOpcode.CG_USER_LOGIN_REQ, ePacketOpcode.GC_USER_LOGIN_RES, requestPacket);


		// The stage-start request is delayed 0.5 seconds behind the login and found by name, like
		// the one in OnInit.
		Invoke("SendStartStagePacket", 0.5f);
	}

	/// <summary>
	/// Scans every theme's stage list for the stage id. The last matching theme sets themeID, and
	/// it stays 0 when none match; stage 1005 listed in theme 3 gives 3. The request is kept on
	/// NetDataManager with only stageGuid set, restartStage is cleared, and it is sent expecting
	/// the begin-stage response.
	/// </summary>
	void SendStartStagePacket()
	{
		int themeID = 0;

		int stageID = _stageData.id;

		for (int indexA = 0, countA = Singleton<GameDataManager>.Instance.ThemeTable.GetCount(); indexA < countA; indexA++)
		{
			var theme = Singleton<GameDataManager>.Instance.ThemeTable.GetThemeDataByIndex(indexA);

			for (int indexB = 0; indexB < theme.stageArray.Length; indexB++)
			{
				if (stageID.Equals(theme.stageArray[indexB]))
				{
					themeID = theme.id;
				}
			}
		}

		Singleton<NetDataManager>.Instance.Scenario.scenarioBeginStageReq = new cCG_SCENARIO_BEGIN_STAGE_REQ();
		Singleton<NetDataManager>.Instance.Scenario.scenarioBeginStageReq.stageGuid = stageID;
		Singleton<NetDataManager>.Instance.restartStage = false;
		Singleton<NetManager>.Instance.SendPacket(ePacketOpcode.CG_SCENARIO_BEGIN_STAGE_REQ, ePacketOpcode.GC_SCENARIO_BEGIN_STAGE_RES, Singleton<NetDataManager>.Instance.Scenario.scenarioBeginStageReq);
	}

	private void OnLeaveScene()
	{
		// Release Scene Objects
		//
		RemoveStageUI();

		Singleton<AtlasManager>.Instance.DestroyAtlas(AtlasManager.AtlasName.Deck);
		Singleton<AtlasManager>.Instance.DestroyAtlas(AtlasManager.AtlasName.BossDeck);

		// The tutorial manager is told about the scene change only while tutorial mode is on.
		if (Singleton<PlayDataManager>.Instance.IsTutorialMode == true)
		{
			Singleton<TutorialManager>.Instance.LeaveScene();
		}
	}

	/// <summary>
	/// The soldier launcher is released before it is destroyed, and only when present; the
	/// remaining DestroyUI calls run whether or not each UI exists.
	/// </summary>
	private void RemoveStageUI()
	{
		if (null != Singleton<UIManager>.Instance.GetUI("SoldierLauncher"))
		{
			Singleton<UIManager>.Instance.GetUI<UI_SoldierLauncher>("SoldierLauncher").Release();

			Singleton<UIManager>.Instance.DestroyUI("SoldierLauncher");
		}
		Singleton<UIManager>.Instance.DestroyUI("VictoryCondition");
		Singleton<UIManager>.Instance.DestroyUI("PowerGauge3");
		Singleton<UIManager>.Instance.DestroyUI("Scoremeter");
		Singleton<UIManager>.Instance.DestroyUI("WaveScoremeter");

		Singleton<UIManager>.Instance.DestroyUI("CastleDefenseInGameDeck");
		Singleton<UIManager>.Instance.DestroyUI("ScreenCover");

		Singleton<UIManager>.Instance.DestroyVictory();
	}

	/// <summary>
	/// Checked each frame: it sends the login once after a fresh network start, and only after
	/// BenzeneManager reports a device login.
	/// </summary>
	void Update()
	{
		if (false == isNeedSendPacket)
		{
			return;
		}

		if (isSentLoginPacket)
		{
			return;
		}

		if (!Singleton<BenzeneManager>.Instance.IsDeviceLogin)
		{
			return;
		}

		isSentLoginPacket = true;
		SendLoginPacket();
	}

	public override void Exit()
	{
		base.Exit();

		// Each manager is touched only when its instance exists. This clears the develop tutorial
		// counter, removes the OnInit subscription, and checks the scenario play data for saving.
		if (Singleton<TutorialManager>.IsExistInstance())
			Singleton<TutorialManager>.Instance.TutorialNeedPlay_Develop = 0;

		if (Singleton<SceneManager>.IsExistInstance())
		{
			Singleton<SceneManager>.Instance.OnLeaveSceneEventListener -= OnLeaveScene;
		}

		if (Singleton<PlayDataManager>.IsExistInstance())
		{
			Singleton<PlayDataManager>.Instance.CheckSaveScenarioPlayData();
		}
	}

	private void DialogComplete()
	{
	}

	/// <summary>
	/// Rejects a scenario that is switched off in its setup, one whose restart scene name equals
	/// the loaded level, or one whose chapter and scene were already played; every other scenario
	/// is accepted.
	/// </summary>
	private bool IsPlayableScenario(ScenarioSetup setup)
	{
		if (false == setup.playScenario)
		{
			return false;
		}
		if (Singleton<UIManager>.Instance.RestartSceneName.Equals(Application.loadedLevelName))
		{
			return false;
		}

		if (Singleton<PlayDataManager>.Instance.WasPlayedScenario(setup.chapterID, setup.sceneID))
		{
			return false;
		}

		return true;
	}


	private void OnSpecialShotTutorial()
	{
	}
}
