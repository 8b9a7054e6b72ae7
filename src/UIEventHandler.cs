/*
 * Callbacks that message boxes and buttons invoke: restart, finish, quit and mission-failed
 * answers, plus lobby scene loads. Most answer handlers hide the box they receive, then act on
 * shared singletons according to the current stage type or stage mode. The lobby loaders all open
 * the same lobby scene and differ only in the static start mode they set first.
 */
using UnityEngine;

public class UIEventHandler : Singleton<UIEventHandler> {

   public void OnRestartYes(UI_MessageBox msgBox) {
      msgBox.Hide();
      // Stage type 4 restarts locally: the tutorial is halted, the current scene name is kept as
      // the restart target, and the stage scene is reloaded in Scenario mode. Any other stage asks
      // the server to begin the stage again.
      if (Singleton<StageManager>.Instance.currentStageData != null &&
         Singleton<StageManager>.Instance.currentStageData.stageType == 4) {
         Singleton<TutorialManager>.Instance.StopTutorial = true;   // 실차단 튜토리얼 중지.
         Singleton<UIManager>.Instance.RestartSceneName = Application.loadedLevelName;

         Singleton<SceneManager>.Instance.LoadStageSceneByName(Singleton<StageManager>.Instance.currentStageData.sceneName, Singleton<StageManager>.Instance.currentStageId, StageMode.Scenario);
      } else {
         // The request is kept on NetDataManager's Scenario object, next to the restartStage flag,
         // so both stay reachable after this call returns. The pause menu is shown afterward.
         Singleton<NetDataManager>.Instance.Scenario.scenarioBeginStageReq = new cCG_SCENARIO_BEGIN_STAGE_REQ();
         Singleton<NetDataManager>.Instance.Scenario.scenarioBeginStageReq.stageGuid = Singleton<StageManager>.Instance.currentStageData.id;
         Singleton<NetDataManager>.Instance.restartStage = true;
         Singleton<NetManager>.Instance.SendPacket(ePacketOpcode.CG_SCENARIO_BEGIN_STAGE_REQ,
                                                   ePacketOpcode.GC_SCENARIO_BEGIN_STAGE_RES,
                                                   Singleton<NetDataManager>.Instance.Scenario.scenarioBeginStageReq);

         Singleton<UIManager>.Instance.ShowPauseMenu();
      }
   }

   public void OnGambleFinishYes(UI_MessageBox msgBox) {
      msgBox.Hide();

      // Outside gamble mode this answer only closes the box.
      if (Singleton<StageManager>.Instance.stageMode == StageMode.Gamble) {
         // 타이머 멈추고, 스코어 보여주고 끝낸다고 서버에 보낸다.
         cCG_GAMBLE_FINISH_REQ packet = new cCG_GAMBLE_FINISH_REQ();
         packet.score = Singleton<StageManager>.Instance.GetScore();
         Singleton<NetManager>.Instance.SendPacket(ePacketOpcode.CG_GAMBLE_FINISH_REQ, ePacketOpcode.GC_GAMBLE_FINISH_RES, packet);
      }
   }

   public void OnCastleDefenseFinishYes(UI_MessageBox msgBox) {
      msgBox.Hide();

      // Only raises the give-up flag; outside castle defense mode the box is just hidden.
      if (Singleton<StageManager>.Instance.stageMode == StageMode.CastleDefense) {
         Singleton<StageManager>.Instance.StagePlayGiveUp = true;
      }
   }


   public void OnRestartNo(UI_MessageBox msgBox) {
      msgBox.Hide();

      // Declining a type-4 restart lets the tutorial resume, undoing the stop set in OnRestartYes.
      // The pause button is then shown again with the button type it already had.
      if (Singleton<StageManager>.Instance.currentStageData != null &&
          Singleton<StageManager>.Instance.currentStageData.stageType == 4) {
            Singleton<TutorialManager>.Instance.StopTutorial = false;
      }

      UI_PauseButton pauseButton = Singleton<UIManager>.Instance.GetUI<UI_PauseButton>("PauseButton");
      if (pauseButton != null)
         pauseButton.Show(pauseButton.currentButtonType);
   }


   public void OnMissionFailed(UI_MessageBox msgBox) {
      msgBox.Hide();
      // Only records the current scene as the restart target; no scene is loaded here.
      Singleton<UIManager>.Instance.RestartSceneName = Application.loadedLevelName;
   }

   public void OnGameQuitYes(UI_MessageBox msgBox) {
      // The pending-termination state is released before the box closes, on both the yes and the
      // no answer.
      Singleton<UIManager>.Instance.ReleaseAskingTerminate();

      msgBox.Hide();

      Application.Quit();
   }

   public void OnGameQuitNo(UI_MessageBox msgBox) {
      Singleton<UIManager>.Instance.ReleaseAskingTerminate();

      msgBox.Hide();
   }

   public void LoadLobbyScene() {
      // _InitLobbyMode is static and must be set before the load, since it is all that tells these
      // five loaders apart.
      GameModeLobby._InitLobbyMode = GameModeLobby.LobbyMode.ScenarioLobby;    // 기본 스테이지 선택 화면
      Singleton<SceneManager>.Instance.LoadSceneByName(Singleton<SceneManager>.Instance.settingVariable.lobbySceneName);
   }

   public void LoadBossLobbyScene() {
      GameModeLobby._InitLobbyMode = GameModeLobby.LobbyMode.BossLobby;  // Boss Zone으로 이동
      Singleton<SceneManager>.Instance.LoadSceneByName(Singleton<SceneManager>.Instance.settingVariable.lobbySceneName);
   }

   public void LoadMainLobbyScene() {
		GameModeLobby._InitLobbyMode = GameModeLobby.LobbyMode.MainLobby;
		Singleton<SceneManager>.Instance.LoadSceneByName(Singleton<SceneManager>.Instance.settingVariable.lobbySceneName);
	}	

   public void LoadMainScoreChallengeLobbyScene(){
		GameModeLobby._InitLobbyMode = GameModeLobby.LobbyMode.ScoreChallengeLobby;
		Singleton<SceneManager>.Instance.LoadSceneByName(Singleton<SceneManager>.Instance.settingVariable.lobbySceneName);
	}

   public void LoadCastleDefenceLobbyScene() {
        GameModeLobby._InitLobbyMode = GameModeLobby.LobbyMode.CastleDefenseLobby;
        Singleton<SceneManager>.Instance.LoadSceneByName(Singleton<SceneManager>.Instance.settingVariable.lobbySceneName);
   }

   #region Create Account

   /// <summary>
   /// This handler does not hide the box. It only tells the sign-up UI, if one exists, that the
   /// name is taken.
   /// </summary>
   public void CreateAccountErrorComfirm(UI_MessageBox msgBox) {
      UI_SignUp signUp = Singleton<UIManager>.Instance.GetUI<UI_SignUp>("SignUp");

      if (null != signUp) {
         signUp.OnNameExistsAlready();
      }
   }

   #endregion
   #region SNS Connect

   private void SnsConnect(UI_MessageBox msgBox) {
      // Without a Facebook connection, the old session is torn down and a new connect is started
      // with a null argument. With a connection, the friend list is requested instead.
      if (!Singleton<BenzeneManager>.Instance.IsBenzeneFaceBookConnected()) {
         Singleton<BenzeneManager>.Instance.BenzeneFaceBookSnsDisConnect();
         Singleton<SnsConnectManager>.Instance.SnsConnect(null);
      } else {
         Singleton<SnsConnectManager>.Instance.ReqFriendList();
      }
   }

   #endregion
}
