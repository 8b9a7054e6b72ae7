/*
 * Runs the defeat screen for a failed stage. Show records the stage, decides whether the next
 * stage can be played, fades the panel in and fills the clear-condition rows. It then starts
 * UpdateFlow, which waits, reveals the free-item progress and then shows the button group. Tapping
 * the panel calls Skip, which cuts the fade and the coroutine short and does the remaining reveals
 * at once. The buttons lead to a retry through the stage-enter window, to the scenario lobby, or
 * to the PlayNextListener callback; retry and lobby release _timerKey and reset it to 0.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

public class UI_Defeat : UIBase
{
    public GameObject DefeatObj;
    public UIButton buttonPlayAgain;
    public UIButton buttonGotoLobby;
    public UIButton buttonPlayNext;
    public UISprite spriteComplete1;
    public UISprite spriteComplete2;
    public UISprite spriteIncomplete1;
    public UISprite spriteIncomplete2;
    public GameObject spriteCheckBg2;
    public UILabel labelCondition1;
    public UILabel labelCondition2;
    public UIFreeItemGroup freeItemGroup;

    public TweensPlayer tweensPlayer;

    public GameObject groupButton;


    /// <summary>
    /// True while the fade-in runs; cleared by AppearComplete when the processor finishes.
    /// </summary>
    private bool _isAppearing = false;
    /// <summary>
    /// Set by the first Skip so that later taps do nothing.
    /// </summary>
    private bool _isSkip = false;
    private int _timerKey = 0;
    private int _retryStageId;
    private int _gaiendScroll;
    private int _failedCount;

    public int condition2TextId = 551;
    public float appearTime = 3.0f;

    public System.Action PlayNextListener;
    
    //-----------------------------------------------------------------------------------------
    public override void Awake()
    {
        base.Awake();
        // Hides the in-game pause button while this screen is up, if that UI exists.
        UIBase ui = Singleton<UIManager>.Instance.GetUI("PauseButton");

        if (null != ui)
        {
            ui.gameObject.SetActive(false);
        }
    }

    //-----------------------------------------------------------------------------------------
    private void SetVisibleDefeat(bool visible)
    {
        if (DefeatObj != null)
        {
            DefeatObj.SetActive(visible);
        }

        if (!visible)
        {
            return;
        }
    }

    //-----------------------------------------------------------------------------------------
    public void Show(int failedCount, int gainedScroll)
    {
        // The stage to retry is read from StageManager at the moment the screen opens.
        _retryStageId = Singleton<StageManager>.Instance.currentStageId;
        _gaiendScroll = gainedScroll;

        buttonPlayAgain.isEnabled = true;
        buttonGotoLobby.isEnabled = true;

        StageData currentStageData = Singleton<GameDataManager>.Instance.StageTable.GetData(Singleton<StageManager>.Instance.currentStageId);
        StageData latestStageData = Singleton<GameDataManager>.Instance.StageTable.GetData(Singleton<PlayDataManager>.Instance.LatestUnlockedStage.stageGuid);

        // PlayNext is enabled only when the latest unlocked stage has unlock info and its order
        // comes after the current one. Current order 5 with latest 7 gives 6 <= 7, enabled;
        // current 7 gives 8 <= 7, disabled. If no latest stage data is found, the button keeps its
        // previous state.
        if (latestStageData != null)
        {
            // Play next btn
            buttonPlayNext.isEnabled = (Singleton<PlayDataManager>.Instance.GetUnlockedStageInfo(latestStageData.id) != null) &&
                                       (currentStageData.orderId + 1 <= latestStageData.orderId);
        }

        NGUITools.SetActive(this.gameObject, true);

        UIPanel ui = GetComponent<UIPanel>();
        // Alpha starts at 0 and the processor raises it to 1 at rate 1/appearTime, calling
        // AppearComplete at the end.
        ui.alpha = 0.0f;
        Singleton<UIAlphaProcessor>.Instance.AddUI(ui, 0.0f, 1.0f, 1.0f / appearTime, AppearComplete);
        _isAppearing = true;

        if (_timerKey != 0)
        {
            _timerKey = Singleton<TimeManager>.Instance.SetTimeScale(0.5f);
        }

        _failedCount = failedCount;
        SetCondition();
        SetVisibleDefeat(true);

        freeItemGroup.Init(Singleton<StageManager>.Instance.currentStageData, Singleton<PlayDataManager>.Instance.GetUnlockedStageInfo(Singleton<StageManager>.Instance.currentStageId), true);

        tweensPlayer.PlayTween_ChildrenByAction(UITweener.ActionType.Show, false);

        // The shop HUD is created only when it is not already open, and it is parented under the
        // top stage window.
        if (null == Singleton<UIManager>.Instance.GetUI("InGameShopHUD"))
        {
            Singleton<UIManager>.Instance.CreateUI("InGameShopHUD", true, true, Singleton<UIManager>.Instance.topStageWindowUI.transform, true);
        }

        // The sequence runs as a coroutine so that Skip can halt it with StopAllCoroutines.
        StartCoroutine(UpdateFlow());

        
    }

    //-----------------------------------------------------------------------------------------
    private IEnumerator UpdateFlow()
    {
        // Order: wait 3 seconds, show the free-item progress, then after another 0.6 seconds
        // reveal the buttons. Each nested IEnumerator runs to its end before the next one starts.
        yield return new WaitForSeconds(3.0f);
        
        yield return UpdateFreeItem();

        yield return ShowButtons();
    }

    //-----------------------------------------------------------------------------------------
    private IEnumerator UpdateFreeItem()
    {
        // Waits one frame before updating the free-item display.
        yield return null;
        freeItemGroup.ShowFreeItemPointAdd();
        freeItemGroup.ShowFreeItemFulled();

    }

    private IEnumerator ShowButtons()
    {
        yield return new WaitForSeconds(0.6f);
        
        groupButton.SetActive(true);
    }

    //-----------------------------------------------------------------------------------------
    private void SkipUpdateFreeItem()
    {
        freeItemGroup.ShowFreeItemPointAdd();
        freeItemGroup.ShowFreeItemFulled();
    }

    private void SkipShowButtons()
    {
        groupButton.SetActive(true);
    }

    private StageData getStageData()
    {
        // Stage data in priority order: a StageSetup on the scene object named Stage wins, then
        // StageManager's current stage, and stage 1 only when the current stage is missing and no
        // StageSetup is found.
        var stageData = Singleton<StageManager>.Instance.currentStageData;
        if (stageData == null)
        {
            stageData = Singleton<GameDataManager>.Instance.StageTable.GetStageData(1);
        }

        var go = GameObject.Find("Stage");
        if (null != go)
        {
            var stageSetup = go.GetComponent<StageSetup>();
            if (null != stageSetup)
            {
                stageData = Singleton<GameDataManager>.Instance.StageTable.GetStageData(stageSetup.stageId);
            }
        }

        return stageData;
    }

    //-----------------------------------------------------------------------------------------
    private void SetCondition()
    {
        StageData stageData = this.getStageData();
        int clearCondition = -1;

        // A nonzero clearCondition means the stage has a condition besides the score, so two rows
        // are used; otherwise only the score row is shown.
        if (stageData.clearCondition != 0)
        {
            NGUITools.SetActive(this.labelCondition2.gameObject, true);

            clearCondition = stageData.clearCondition;

            // Set Message
            int _condition = 1;

            // Rows are numbered in order. With condition text, the extra condition is row 1 and
            // the score row is row 2. Without it, row 1 is blank and the score row is numbered 1.
            if (stageData.clearConditionTextID != 0)
            {
                this.labelCondition1.text = string.Format(Singleton<GameDataManager>.Instance.textDataHandler.GetText(368), _condition,
                    Singleton<GameDataManager>.Instance.textDataHandler.GetTextData(stageData.clearConditionTextID).text);
                _condition++;
            }
            else
            {
                this.labelCondition1.text = string.Empty;
            }

            // The score row formats the text for condition2TextId with clearScore, then wraps it
            // in text 368 together with the row number.
            this.labelCondition2.text = string.Format(Singleton<GameDataManager>.Instance.textDataHandler.GetText(368), _condition,
                string.Format(Singleton<GameDataManager>.Instance.textDataHandler.GetTextData(condition2TextId).text, stageData.clearScore));

            // The check and cross sprites follow the defeat flags in NetDataManager, so each row
            // shows exactly one of its pair.
            NGUITools.SetActive(this.spriteComplete1.gameObject, Singleton<NetDataManager>.Instance.defeatConditionComplete);
            NGUITools.SetActive(this.spriteComplete2.gameObject, Singleton<NetDataManager>.Instance.defeatScoreComplete);
            NGUITools.SetActive(this.spriteIncomplete1.gameObject, !Singleton<NetDataManager>.Instance.defeatConditionComplete);
            NGUITools.SetActive(this.spriteIncomplete2.gameObject, !Singleton<NetDataManager>.Instance.defeatScoreComplete);
        }
        else
        {
            // Single-condition layout: the score condition goes on row 1 with the number "1", and
            // the second row, its sprites and its check background are all hidden.
            NGUITools.SetActive(this.labelCondition2.gameObject, false);

            TextData textData = Singleton<GameDataManager>.Instance.textDataHandler.GetTextData(this.condition2TextId);
            this.labelCondition1.text = string.Format(Singleton<GameDataManager>.Instance.textDataHandler.GetText(368), "1",
                string.Format(Singleton<GameDataManager>.Instance.textDataHandler.GetTextData(this.condition2TextId).text, stageData.clearScore));

            NGUITools.SetActive(this.spriteComplete1.gameObject, Singleton<NetDataManager>.Instance.defeatScoreComplete);
            NGUITools.SetActive(this.spriteComplete2.gameObject, false);
            NGUITools.SetActive(this.spriteIncomplete1.gameObject, !Singleton<NetDataManager>.Instance.defeatScoreComplete);
            NGUITools.SetActive(this.spriteIncomplete2.gameObject, false);

            NGUITools.SetActive(this.spriteCheckBg2.gameObject, false);
            NGUITools.SetActive(this.labelCondition2.gameObject, false);
        }
    }

    //-----------------------------------------------------------------------------------------
    private void AppearComplete(UIRect ui, float finalAlpha)
    {
        // Completion callback from UIAlphaProcessor when the fade-in reaches full alpha.
        _isAppearing = false;
    }

    //-----------------------------------------------------------------------------------------
    private void Skip()
    {
        // Runs only once; any later call returns at once.
        if (_isSkip)
        {
            return;
        }

        _isSkip = true;

        // Stops the fade-in and forces full alpha, so the screen is fully visible immediately.
        Singleton<UIAlphaProcessor>.Instance.Remove(gameObject);

        UIPanel ui = GetComponent<UIPanel>();
        ui.alpha = 1.0f;

        // StopAllCoroutines halts UpdateFlow before its remaining steps are run directly.
        StopAllCoroutines();
        SkipUpdateFreeItem();
        SkipShowButtons();
    }

    //-----------------------------------------------------------------------------------------
    public void OnClickPanel()
    {
        Skip();
    }

    //-----------------------------------------------------------------------------------------
    public void OnRetry()
    {
        // Releases the time scale held under _timerKey, which is then reset to 0 further down.
        Singleton<TimeManager>.Instance.ReleaseTimeScale(_timerKey);

        Singleton<PlayDataManager>.Instance.RestartGame = true;

        // Marks the next entry as a restart and opens stage entry for the current stage with the
        // Defeat open type.
        Singleton<UIManager>.Instance.CreateStageEnter(Singleton<StageManager>.Instance.currentStageData, StageEnterOpenType.Defeat);

        _timerKey = 0;
        
        Singleton<PlayDataManager>.Instance.ReserveScenarionEnter = false;
    }

    //-----------------------------------------------------------------------------------------
    public void OnGotoLobby()
    {
        // All three buttons are disabled first, so no other action can start while the lobby scene
        // loads.
        buttonPlayAgain.isEnabled = false;
        buttonGotoLobby.isEnabled = false;
        buttonPlayNext.isEnabled = false;

        // 타임스케일 원래 값으로.
        Singleton<TimeManager>.Instance.ReleaseTimeScale(_timerKey);

        Singleton<PlayDataManager>.Instance.RestartGame = false;
        
        // The scenario-mode request is sent only when the scenario play list is not empty.
        if(Singleton<PlayDataManager>.Instance.ScenarioPlayStageDataList.Count != 0)
        {
            cCG_USER_GAME_DATA_SCENARIO_MODE_REQ msg = new cCG_USER_GAME_DATA_SCENARIO_MODE_REQ();
            Singleton<NetManager>.Instance.SendPacket(ePacketOpcode.CG_USER_GAME_DATA_SCENARIO_MODE_REQ, ePacketOpcode.GC_USER_GAME_DATA_SCENARIO_MODE_RES, msg);
        }

        GameModeLobby._InitLobbyMode = GameModeLobby.LobbyMode.ScenarioLobby;
        Singleton<SceneManager>.Instance.LoadSceneByName(Singleton<SceneManager>.Instance.settingVariable.lobbySceneName);

        _timerKey = 0;
        
        Singleton<PlayDataManager>.Instance.ReserveScenarionEnter = false;
    }

    //-----------------------------------------------------------------------------------------
    public void OnPlayNext()
    {
        UIPanel ui = GetComponent<UIPanel>();

        // Any running fade is removed first, then a fade from 1 to 0 starts at rate 3 with no
        // completion callback.
        Singleton<UIAlphaProcessor>.Instance.Remove( ui.gameObject );
        Singleton<UIAlphaProcessor>.Instance.AddUI(ui, 1.0f, 0.0f, 3.0f, null);

        OnFinish(PlayNextListener);
    }

    //-----------------------------------------------------------------------------------------
    private void OnFinish(System.Action listener)
    {
        // Stops any pending UpdateFlow steps before calling the listener; a null listener is
        // simply skipped.
        StopAllCoroutines();

        if (listener != null)
        {
            listener();
        }
    }
    
    //-----------------------------------------------------------------------------------------
    void OnClickgotoRubyShop()
    {
        Singleton<UIManager>.Instance.CreateShop(EShopType.Ruby);

    }
    //-----------------------------------------------------------------------------------------
    void OnClickCancle()
    {
        
    }

    //-----------------------------------------------------------------------------------------
    void finishedVictory()
    {
        // Looks up the end scenario for the current stage. With none, it goes straight to the
        // lobby; otherwise it plays the dialog and goes to the lobby when dialogEndListener fires.
        StageData stageData = Singleton<StageManager>.Instance.currentStageData;
        SceneData sceneData = Singleton<ScenarioDataManager>.Instance.GetSceneDataByID(stageData.endScenarioChapterID, stageData.endScenarioSceneID);

        //체크하는 시나리오 데이터가 없다면.
        if (sceneData == null)
        {
            gotoSelectStageScene();
        }
        else
        {
            //UIManager에서 가지고 있는 topStageUI의 오브젝트가 enable/disable하는 불쌍한 인물임.
            //일부러 여기서 꺼준다!
            Singleton<UIManager>.Instance.topStageUI.gameObject.SetActive(false);

            Singleton<UIManager>.Instance.CreateDialog();
            Singleton<UIManager>.Instance.Dialog.ShowWithDelay(sceneData, 0.1f, string.Empty, false);
            Singleton<UIManager>.Instance.Dialog.dialogEndListener += gotoSelectStageScene;
        }
    }

    void gotoSelectStageScene()
    {
        // Unlike OnGotoLobby, this always sends the scenario-mode request before loading the
        // lobby.
        cCG_USER_GAME_DATA_SCENARIO_MODE_REQ msg = new cCG_USER_GAME_DATA_SCENARIO_MODE_REQ();
        Singleton<NetManager>.Instance.SendPacket(ePacketOpcode.CG_USER_GAME_DATA_SCENARIO_MODE_REQ, ePacketOpcode.GC_USER_GAME_DATA_SCENARIO_MODE_RES, msg);

        GameModeLobby._InitLobbyMode = GameModeLobby.LobbyMode.ScenarioLobby;
        Singleton<SceneManager>.Instance.LoadSceneByName(Singleton<SceneManager>.Instance.settingVariable.lobbySceneName);
    }

    public override bool AndroidBackButton()
    {
        // The back button goes straight to the lobby through gotoSelectStageScene and returns
        // true.
        gotoSelectStageScene();
        return true;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        // Cancels any Invoke still pending under the name PlayExpUpdate on this component.
        CancelInvoke("PlayExpUpdate");
    }
}
