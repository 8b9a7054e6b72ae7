/*
 * Loads the tutorial stage directly and runs its scripted tutorial. OnInit resets camera and time,
 * loads the tutorial stage in Scenario mode and builds the stage UI with the start button and
 * gauge touch disabled. It then runs TutorialObject1, which must exist in the scene. With an
 * uninitialized network manager, Update waits for device login and goes through sign-up when no
 * account id is saved before sending the login request. Leaving the scene removes the stage UI and
 * notifies the tutorial manager; Exit resets time scale and unsubscribes.
 */
using UnityEngine;

public class GameModeTutorial : GameModeBase
{
	/// <summary>
	/// Set only when OnInit initialized the network manager itself; Update does nothing while it is
	/// false.
	/// </summary>
	private bool _isNeedSendPacket;
	/// <summary>
	/// Makes the login check run at most once per OnInit, even while sign-up is still open.
	/// </summary>
	private bool _isSentLoginPacket;

	protected override void OnInit()
	{
		base.OnInit();

		Singleton<StageManager>.Instance.Init();

		Singleton<CameraManager>.Instance.ResetCamera();
		Singleton<TimeManager>.Instance.ResetTimeScale();

		StageData stageData = Singleton<GameDataManager>.Instance.StageTable.GetTutorialStage();

		Singleton<StageManager>.Instance.LoadStage(stageData.id, StageMode.Scenario);
		Singleton<UIManager>.Instance.CreateStageUIAll();

		Singleton<UIManager>.Instance.GetUI<UI_SoldierLauncher>("SoldierLauncher").EnableStartButton(false);
		Singleton<UIManager>.Instance.GetUI<UI_PowerGauge3>("PowerGauge3").SetEnableTouch(false);

		if (false == Singleton<NetManager>.Instance.Initialized())
		{
			_isNeedSendPacket = true;

			Singleton<NetManager>.Instance.Init();
			_isSentLoginPacket = false;
		}

		Singleton<SceneManager>.Instance.OnLeaveSceneEventListener += OnLeaveScene;

		Singleton<UIManager>.Instance.topStageUI.gameObject.SetActive(true);

		Singleton<TutorialManager>.Instance.StopTutorial = false;

		GameObject obj = GameObject.Find("TutorialObject1");
		TutorialObject to = obj.GetComponent<TutorialObject>();
		to.Execute();

		Singleton<SoundManager>.Instance.PlayBGM(stageData.bgm);
	}

	void Update()
	{
		if (false == _isNeedSendPacket)
		{
			return;
		}

		if (_isSentLoginPacket)
		{
			return;
		}

		if (!Singleton<BenzeneManager>.Instance.IsDeviceLogin)
		{
			return;
		}

		_isSentLoginPacket = true;
		CheckSendLoginPacket();
	}

	private void CheckSendLoginPacket()
	{
		// PlayerPrefs.GetString returns an empty string for a missing key, which routes a first
		// run to sign-up.
		string accountId = PlayerPrefs.GetString("AccountID");
		if (accountId.Length == 0)
		{
			UI_SignUp ui = Singleton<UIManager>.Instance.CreateUI<UI_SignUp>("SignUp", true, true);
			ui.OnCloseEventListener += CreateUserId;
			return;
		}

		SendLoginPacket();
	}

	/// <summary>
	/// An empty name from sign-up opens it again and resubscribes; a non-empty name goes straight
	/// to the login request.
	/// </summary>
	private void CreateUserId(string playerName)
	{
		if (playerName.Length == 0)
		{
			UI_SignUp ui = Singleton<UIManager>.Instance.CreateUI<UI_SignUp>("SignUp", true, true);
			ui.OnCloseEventListener += CreateUserId;
			return;
		}

		SendLoginPacket();
	}

	private void SendLoginPacket()
	{
		Singleton<NetManager>.Instance.SendPacket(ePacketOpcode.CG_USER_LOGIN_REQ, ePacketOpcode.GC_USER_LOGIN_RES, new cCG_USER_LOGIN_REQ());
	}

	private void OnLeaveScene()
	{
		// Release Scene Objects
		//
		RemoveStageUI();
	}

	private void RemoveStageUI()
	{
		if (null != Singleton<UIManager>.Instance.GetUI("SoldierLauncher"))
		{
			Singleton<UIManager>.Instance.GetUI<UI_SoldierLauncher>("SoldierLauncher").Release();

			Singleton<UIManager>.Instance.DestroyUI("SoldierLauncher");
		}
		Singleton<UIManager>.Instance.DestroyUI("VictoryCondition");
		Singleton<UIManager>.Instance.DestroyUI("PowerGauge");
		Singleton<UIManager>.Instance.DestroyUI("Scoremeter");
		Singleton<UIManager>.Instance.DestroyUI("WaveScoremeter");

		Singleton<UIManager>.Instance.DestroyUI("CastleDefenseInGameDeck");
		Singleton<UIManager>.Instance.DestroyUI("ScreenCover");

		
		Singleton<TutorialManager>.Instance.LeaveScene();
	}

	public override void Exit()
	{
		base.Exit();
		Singleton<TimeManager>.Instance.ResetTimeScale();

		Singleton<SceneManager>.Instance.OnLeaveSceneEventListener -= OnLeaveScene;
	}
}
