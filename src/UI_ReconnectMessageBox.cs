/*
 * Reconnection overlay that asks the player to retry or quit, runs the retry handler matching
 * NetManager's pending failure type, and then follows NetManager's retry state each frame to show
 * disconnect, reconnecting and connected text. Init must run before Show so the state starts as
 * Disconnect with no previous state. Show can freeze game time through TimeManager and keeps the
 * returned id for Hide and OnDestroy to release. Every wait here counts unscaled time so it still
 * ends while the time scale is zero.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UI_ReconnectMessageBox : UIBase
{
    public UILabel uiMessageLabel;
    public UILabel uiConnectingMessageLabel;
    public GameObject uiSwordLoading;

    ReconnectMsgBoxType reconnectMsgBoxType;
    ReconnectMsgBoxType preReconnectMsgBoxType;
    /// <summary>
    /// Id from TimeManager.SetTimeScale, or 0 when Show was told not to stop time; OnDestroy
    /// releases only a nonzero id.
    /// </summary>
    int timerID;
    bool isTimeStop;
    bool isShow;
    bool isShowRequestMessageBox;
    float continuousConnectedTime;

    public string requestStartMessage;
    public string requestingMessage;
    public string requestEndMessage;

    public Dictionary<TryReconnectType, TryReconnectHandler> _tryReconnectHandlers = new Dictionary<TryReconnectType, TryReconnectHandler>(); // 메시지 창의 "예" 버튼에서 실행시키려는 핸들러들을 저장하기 위한 Dictionary

    public override void Awake()
    {
        _tryReconnectHandlers.Add(TryReconnectType.BenzeneInit, new BenzeneInitTryReconnectHandler());
        _tryReconnectHandlers.Add(TryReconnectType.BenzeneDeviceLogin, new BenzeneLoginTryReconnectHandler());
        _tryReconnectHandlers.Add(TryReconnectType.ServerDisconnect, new ServerDisconnectTryReconnectHandler());
    }

    public void Init(bool isTimeStop)
    {
        this.isTimeStop = isTimeStop;
        reconnectMsgBoxType = ReconnectMsgBoxType.Disconnect;
        // None as the previous state makes the first Update see a change and run the Disconnect
        // branch.
        preReconnectMsgBoxType = ReconnectMsgBoxType.None;
        Singleton<UIManager>.Instance.SetParentTransform(this.transform, Singleton<UIManager>.Instance.transform);
    }

    public bool IsShow()
    {
        return isShow;
    }

    public void Show()
    {
        gameObject.SetActive(true);
        uiConnectingMessageLabel.gameObject.SetActive(false);
        
        if(isTimeStop == true)
        {
            timerID = Singleton<TimeManager>.Instance.SetTimeScale(0);
        }
        else
        {
            timerID = 0;
        }
            
        isShow = true;

        ShowRequestMessageBox();
    }

    public void OnTryReconnonect()
    {
        TryReconnectType netTryReconnectType = Singleton<NetManager>.Instance.tryReconnectInfo.tryReconnectType;

        if (netTryReconnectType != TryReconnectType.None)
        {
            // NetManager's tryReconnectType must be one of the three keys added in Awake, since
            // the Dictionary indexer throws KeyNotFoundException for any other value.
            _tryReconnectHandlers[netTryReconnectType].TryReconnect();
        }
    }

    public void Hide()
    {
        isShow = false;
        
        Singleton<TimeManager>.Instance.ReleaseTimeScale(timerID);
        gameObject.SetActive(false);
    }

    public void MsgYes(UI_MessageBox msgBox)
    {
        // Set before the handler runs so the next Update shows the connecting label straight away
        // instead of the disconnect text.
        reconnectMsgBoxType = ReconnectMsgBoxType.Reconnecting;

        msgBox.Hide();
        isShowRequestMessageBox = false;

        OnTryReconnonect();
    }

    public void MsgNo(UI_MessageBox msgBox)
    {
        isShowRequestMessageBox = false;

        Singleton<UIManager>.Instance.ReleaseAskingTerminate();
        msgBox.Hide();
        
        Application.Quit();
    }

    public void ShowRequestMessageBox()
    {
        isShowRequestMessageBox = true;

        uiSwordLoading.SetActive(false);

        // MsgYes and MsgNo are passed by name as the yes and no handlers, with this gameObject as
        // their target.
        var requestMessage_2 = Singleton<UIManager>.Instance.MessageBox(Singleton<GameDataManager>.Instance.textDataHandler.GetText(3038), Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(1081), gameObject, MsgBoxYesNoType.Retry, "MsgYes", "MsgNo", true);
        
        if( requestMessage_2 != null)
        {
            isShowRequestMessageBox = true;
        }
    }

    void Update()
    {
        // While the retry prompt is up the state machine is frozen, so nothing changes until
        // MsgYes or MsgNo clears the flag.
        if(isShowRequestMessageBox == true)
        {
            return;
        }

        bool isChangedState = false;

        // TryReady means the last retry failed again, so the box drops back to Disconnect and asks
        // once more.
        if(Singleton<NetManager>.Instance.tryReconnectInfo.tryReconnectState == TryReconnectState.TryReady)
        {
            SetDisconnect();
            ShowRequestMessageBox();
            return;
        }
        // No pending failure type, or a successful retry, both count as connected.
        if(Singleton<NetManager>.Instance.tryReconnectInfo.tryReconnectType == TryReconnectType.None)
        {
            reconnectMsgBoxType = ReconnectMsgBoxType.Connected;
        }
        else if(Singleton<NetManager>.Instance.tryReconnectInfo.tryReconnectState == TryReconnectState.Success)
        {
            reconnectMsgBoxType = ReconnectMsgBoxType.Connected;
        }

        if (preReconnectMsgBoxType != reconnectMsgBoxType)
        {
            isChangedState = true;
        }

        switch (reconnectMsgBoxType)
        {
            case ReconnectMsgBoxType.Disconnect:
                if (isChangedState == true)
                {
                    // Each state change stops coroutines first so a pending DisconnectComplete or
                    // ConnectedComplete from the old state cannot change the state or hide the box
                    // later.
                    StopAllCoroutines();

                    uiMessageLabel.gameObject.SetActive(true);
                    uiConnectingMessageLabel.gameObject.SetActive(false);

                    uiMessageLabel.text = Singleton<GameDataManager>.Instance.textDataHandler.GetText(3031);

                    // After 0.5 unscaled seconds DisconnectComplete moves the state to
                    // Reconnecting, which the next Update sees as a change.
                    StartCoroutine(DisconnectComplete());
                }
                break;

            case ReconnectMsgBoxType.Reconnecting:
                if (isChangedState == true)
                {
                    uiSwordLoading.SetActive(true);
                    StopAllCoroutines();

                    uiMessageLabel.gameObject.SetActive(false);
                    uiConnectingMessageLabel.gameObject.SetActive(true);
                }
                break;

            case ReconnectMsgBoxType.Connected:
                if (isChangedState == true)
                {
                    StopAllCoroutines();

                    uiMessageLabel.gameObject.SetActive(true);
                    uiConnectingMessageLabel.gameObject.SetActive(false);

                    uiMessageLabel.text = Singleton<GameDataManager>.Instance.textDataHandler.GetText(3032);

                    // ConnectedComplete hides the box 0.5 unscaled seconds after the connected
                    // text appears.
                    StartCoroutine(ConnectedComplete());
                }
                break;
        }

        // Remembering the state makes each branch above run its setup once per transition rather
        // than every frame.
        preReconnectMsgBoxType = reconnectMsgBoxType;
    }
    
    public ReconnectMsgBoxType GetReconnectMsgBoxType()
    {
        return this.reconnectMsgBoxType;
    }

    public void SetDisconnect()
    {
        // Stopping coroutines here keeps an earlier ConnectedComplete from hiding the box that is
        // about to ask again.
        StopAllCoroutines();
        reconnectMsgBoxType = ReconnectMsgBoxType.Disconnect;
        preReconnectMsgBoxType = ReconnectMsgBoxType.None;
    }

    public IEnumerator DisconnectComplete()
    {
        yield return StartCoroutine(WaitForSecondsByUnscaledTime(0.5f));

        reconnectMsgBoxType = ReconnectMsgBoxType.Reconnecting;
    }

    public IEnumerator ConnectedComplete()
    {
        yield return StartCoroutine(WaitForSecondsByUnscaledTime(0.5f));

        Hide();
    }

    public IEnumerator WaitForSecondsByUnscaledTime(float time)
    {
        float sumTime = 0;
        // Sums TimeManager's unscaled delta once per frame; at 60 frames per second a 0.5 wait
        // ends after about 30 frames, even with the time scale at 0.
        while(sumTime < time)
        {
            yield return null;
            sumTime += TimeManager.GetUnscaledDeltaTime();
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        this.StopAllCoroutines();

        if(timerID != 0)
        Singleton<TimeManager>.Instance.ReleaseTimeScale(timerID);
    }
}
