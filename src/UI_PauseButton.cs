/*
 * Pause or exit button for a stage. In Pause mode, Show freezes time through PlayDataManager
 * unless it is already frozen, and Hide unfreezes only what Show froze. In Exit mode, its click
 * asks for confirmation in castle defense and gamble and passes the answer to UIEventHandler.
 * Clearing the stage hides it.
 */
using UnityEngine;

public class UI_PauseButton : UIBase
{
    public enum ePauseButtonType
    {
        Pause,
        Exit
    }

    /// <summary>
    /// True only if Show set FreezeTimeScale, so Hide does not unfreeze time that something else
    /// froze.
    /// </summary>
    private bool _freezeTimeBySelf;

    public UIButton buttonPause;
    public UIButton buttonExit;
    public ePauseButtonType currentButtonType;
    public UI_MessageBox msgExit;

    public UIPanel Panel
    {
        get;
        set;
    }

    void Awake()
    {
        Panel = GetComponent<UIPanel>();

        // Unsubscribed in OnDestroy.
        Singleton<StageManager>.Instance.OnStageClearSuccessEvent += Notify_StageClearEvent;
    }

    public void Show(ePauseButtonType pauseButtonType = ePauseButtonType.Pause)
    {
        gameObject.SetActive(true);

        currentButtonType = pauseButtonType;

        if (pauseButtonType == ePauseButtonType.Pause)
        {
            if (!Singleton<PlayDataManager>.Instance.FreezeTimeScale)
            {
                Singleton<PlayDataManager>.Instance.FreezeTimeScale = true;
                _freezeTimeBySelf = true;
            }
            buttonPause.gameObject.SetActive(true);
            buttonExit.gameObject.SetActive(false);
        }
        else
        {
            buttonPause.gameObject.SetActive(false);
            buttonExit.gameObject.SetActive(true);
        }
    }

    public void Hide()
    {
        gameObject.SetActive(false);

        if (_freezeTimeBySelf)
        {
            Singleton<PlayDataManager>.Instance.FreezeTimeScale = false;
        }
        _freezeTimeBySelf = false;
    }

    public void OnClickPauseExit()
    {
        switch (Singleton<StageManager>.Instance.stageMode)
        {
            case StageMode.CastleDefense:
            case StageMode.Gamble:
                // The message box calls back by method name on this gameObject, so
                // OnNotify_MessageExit and OnNotify_MessageCancel must keep their names; other
                // modes do nothing here.
                msgExit = Singleton<UIManager>.Instance.MessageBox(Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(1624), this.gameObject, "OnNotify_MessageExit", "OnNotify_MessageCancel");
                break;
        }
    }

    public void OnClickPauseButton()
    {
        Singleton<UIManager>.Instance.ShowPauseMenu();
    }

    public void OnNotify_MessageExit(UI_MessageBox msgBox)
    {
        switch (Singleton<StageManager>.Instance.stageMode)
        { 
            case StageMode.Gamble:
                    Singleton<UIEventHandler>.Instance.OnGambleFinishYes(msgBox);
                    break;     
            case StageMode.CastleDefense:
                Singleton<UIEventHandler>.Instance.OnCastleDefenseFinishYes(msgBox);
                break;
        }

        msgExit = null;
    }

    public void OnNotify_MessageCancel(UI_MessageBox msgBox)
    {
        switch (Singleton<StageManager>.Instance.stageMode)
        {
            case StageMode.CastleDefense:
            case StageMode.Gamble:
                Singleton<UIEventHandler>.Instance.OnRestartNo(msgBox);
                break;
        }

        msgExit = null;
    }

    public void Notify_StageClearEvent()
    {
        Hide();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        // Checked first so that a missing StageManager is not reached through Instance; an open
        // exit box is hidden along with the unsubscribe.
        if (Singleton<StageManager>.IsExistInstance() == true)
        {
            Singleton<StageManager>.Instance.OnStageClearSuccessEvent -= Notify_StageClearEvent;

            if (null != msgExit)
            {
                msgExit.Hide();
                msgExit = null; 
            }
        }
    }
}
