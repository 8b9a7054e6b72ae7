/*
 * Sets up the stage-selection lobby when the mode starts, and tears it down when the scene is left
 * or the mode exits. OnInit resets the restart and current-stage state. It marks basic user data
 * as awaited with a timestamp, creates the lobby, notice and global menu UI, turns on the
 * selection cameras and the shelf, and starts the lobby manager. When the network manager is not
 * initialized yet, it fills thirty placeholder unlocked-stage entries before initializing it.
 * OnLeaveScene, subscribed in OnInit, restores the camera effects and destroys the shelf; Exit
 * removes the lobby UI, the lobby manager and that subscription.
 */
using UnityEngine;

public class GameModeSelectStage : GameModeBase
{
	private bool isSentLoginPacket;

	protected override void OnInit()
	{
		base.OnInit();

		Singleton<PlayDataManager>.Instance.RestartGame = false;

		Singleton<NetDataManager>.Instance.waitingUserGameDataBasic = true;
		// The wait flag is paired with the real time at which it was raised, so whoever reads it
		// can measure how long the basic user data has been pending.
		Singleton<NetDataManager>.Instance.waitingUserGameDataBasicTime = Time.realtimeSinceStartup;
		// Removing before adding means a repeated OnInit on this instance does not attach a second
		// OnLeaveScene handler.
		Singleton<SceneManager>.Instance.OnLeaveSceneEventListener -= OnLeaveScene;
		Singleton<SceneManager>.Instance.OnLeaveSceneEventListener += OnLeaveScene;

		Singleton<UIManager>.Instance.CreateUI("ScenarioLobby", true, true);
		Singleton<UIManager>.Instance.CreateUI("LineNotice", true, true);

		NGUITools.SetActive(Singleton<UIManager>.Instance.uiSelectStage3dCamera.gameObject, true);
		NGUITools.SetActive(Singleton<UIManager>.Instance.uiSelectStage2dCamera.gameObject, true);
		Singleton<UIManager>.Instance.heroCardCamera.gameObject.SetActive(true);

		// -1 clears the selected stage; GameModeStage.OnInit later reads currentStageId to look up
		// its stage data.
		Singleton<StageManager>.Instance.currentStageId = -1;

		// The glow post-effect on the game camera stays off while in the lobby; OnLeaveScene turns
		// it back on.
		var glowEffect = Singleton<CameraManager>.Instance.GetGameCamera().gameObject.GetComponent<GlowEffect>();
		if (null != glowEffect)
		{
			glowEffect.enabled = false;
		}

		// The component is added to a new GameObject before Init is called through the singleton;
		// Exit later destroys the GameObject reached through that same singleton.
		var obj = new GameObject("ScenarioLobbyManager");
		obj.AddComponent<ScenarioLobbyManager>();
		Singleton<ScenarioLobbyManager>.Instance.Init();


		// The global menu is created only when absent, because Exit keeps it alive when
		// GetGameModeType reports Lobby.
		if (null == Singleton<UIManager>.Instance.GetUI("GlobalMenu"))
		{
			Singleton<UIManager>.Instance.CreateUI<UI_GlobalMenu>("GlobalMenu", true, true);
		}
		Singleton<UIManager>.Instance.GetUI<UI_GlobalMenu>("GlobalMenu").SetMode(UI_GlobalMenu.Mode.Scenario);

		// Without an initialized network manager, 30 placeholder entries are built. Index i gets
		// stageGuid i + 1, so index 0 gets guid 1 and index 29 gets guid 30, and every entry gets
		// bestClearingTypeEver 2. Theme unlocks are then recomputed from those entries, level is
		// set to 1, and only then is the manager initialized.
		if (!Singleton<NetManager>.Instance.Initialized())
		{
			int stageCount = 30;
			Singleton<PlayDataManager>.Instance.UserData.unlockedStageInfoArray = new cUnlockedStageInfo[stageCount];
			for (int i = 0; i < stageCount; i++)
			{
				Singleton<PlayDataManager>.Instance.UserData.unlockedStageInfoArray[i] = new cUnlockedStageInfo();
				Singleton<PlayDataManager>.Instance.UserData.unlockedStageInfoArray[i].bestClearingTypeEver = 2;
				Singleton<PlayDataManager>.Instance.UserData.unlockedStageInfoArray[i].stageGuid = (int)i + 1;
			}

			Singleton<PlayDataManager>.Instance.UpdateThemeUnlock();

			Singleton<PlayDataManager>.Instance.UserData.level = 1;

			Singleton<NetManager>.Instance.Init();
			isSentLoginPacket = false;
		}

		Singleton<ScenarioLobbyManager>.Instance.MapSelectable = true;

		// GameObject.Find returns null when no active object has this name, so the scene must
		// contain an active SelectStageObjects carrying a UI_BookShelf before this runs.
		var boomShelf = GameObject.Find("SelectStageObjects");
		var shelfComponent = boomShelf.GetComponent<UI_BookShelf>();
		shelfComponent.enabled = true;

		// Tutorial.
		//
		PlayTutorial();
	}

	/// <summary>
	/// Tutorial mode is always cleared first; the enter-stage tutorial plays only while the first
	/// scenario guide is incomplete, and nothing plays once it is complete.
	/// </summary>
	public void PlayTutorial()
	{
		Singleton<PlayDataManager>.Instance.IsTutorialMode = false;

		if (!Singleton<TutorialManager>.Instance.IsTutorialComplete_ScenarioGuide1())
		{
			// Enter StageTutorial1
			//
			Singleton<TutorialManager>.Instance.PlayTutorial("Tutorial_EnterStage1", false);
		}
	}


	/// <summary>
	/// Undoes the OnInit scene setup. It re-enables the glow and hides the three cameras. It clears
	/// the zoom flag, puts the camera back at its source position and stops its tween, so the next
	/// entry starts unzoomed. It zeroes and disables the sketch blend, then destroys the shelf
	/// through UI_BookShelf.Instance.
	/// </summary>
	private void OnLeaveScene()
	{
		// Release Scene Objects
		//
		var glowEffect = Singleton<CameraManager>.Instance.GetGameCamera().gameObject.GetComponent<GlowEffect>();
		if (null != glowEffect)
		{
			glowEffect.enabled = true;
		}

		Singleton<UIManager>.Instance.uiSelectStage3dCamera.gameObject.SetActive(false);
		Singleton<UIManager>.Instance.uiSelectStage2dCamera.gameObject.SetActive(false);
		Singleton<UIManager>.Instance.heroCardCamera.gameObject.SetActive(false);

		Singleton<UIManager>.Instance.selectStageCameraAnim.SetBool("Zoom_01", false);
		Singleton<UIManager>.Instance.selectStageCameraAnim.transform.position = Singleton<UIManager>.Instance.selectStageCameraSrcPos;

		LTweenMotionPlayer tweenPlayer = Singleton<UIManager>.Instance.selectStageCameraAnim.GetComponent<LTweenMotionPlayer>();
		tweenPlayer.Stop();


		var fx = Singleton<UIManager>.Instance.uiSelectStage3dCamera.GetComponent<FX_Sketch>();
		fx.Blend = 0.0f;
		fx.enabled = false;

		Object.Destroy( UI_BookShelf.Instance.gameObject);
	}

	public override void Exit()
	{
		base.Exit();
		Singleton<UIManager>.Instance.DestroyUI("ScenarioLobby");
		Object.Destroy(Singleton<ScenarioLobbyManager>.Instance.gameObject);
		// Drops the handler added in OnInit so a later scene change does not call back into this
		// exited mode.
		Singleton<SceneManager>.Instance.OnLeaveSceneEventListener -= OnLeaveScene;

		// The global menu survives only when the reported mode type is Lobby; every other case
		// destroys it.
		if (Singleton<GameFramework>.Instance.GetGameModeType() != GameModeType.Lobby)
		{
			Singleton<UIManager>.Instance.DestroyUI("GlobalMenu");
		}
	}

	/// <summary>
	/// Receives the name typed into the sign-up UI. An empty name opens sign-up again and
	/// resubscribes, so this repeats until a non-empty name arrives. That name is stored as
	/// creatingPlayerId before the login request goes out.
	/// </summary>
	private void CreateUserId(string playerName)
	{
		if (playerName.Length == 0)
		{
			UI_SignUp ui = Singleton<UIManager>.Instance.CreateUI<UI_SignUp>("SignUp", true, true);
			ui.OnCloseEventListener += CreateUserId;
			return;
		}
		Singleton<NetDataManager>.Instance.creatingPlayerId = playerName;

		SendLoginPacket(playerName);
	}


	private void SendLoginPacket()
	{
		// PlayerPrefs.GetString returns an empty string when the key is missing, so a first run
		// with no saved account goes to sign-up instead of login.
		string accountId = PlayerPrefs.GetString("AccountID");
		if (accountId.Length == 0)
		{
			UI_SignUp ui = Singleton<UIManager>.Instance.CreateUI<UI_SignUp>("SignUp", true, true);
			ui.OnCloseEventListener += CreateUserId;
			return;
		}

		SendLoginPacket(accountId);
	}

	private void SendLoginPacket(string playerName)
	{
		cCG_USER_LOGIN_REQ requestPacket = new cCG_USER_LOGIN_REQ();

		Singleton<NetManager>.Instance.SendPacket(ePacketOpcode.CG_USER_LOGIN_REQ, ePacketOpcode.GC_USER_LOGIN_RES, requestPacket);
	}

	private void DialogComplete()
	{
	}

	private bool IsPlayableScenario(ScenarioSetup setup)
	{
		return true;
	}
}
