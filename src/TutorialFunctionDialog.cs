/*
 * Opens a scripted tutorial dialog scene. It first releases any time-scale hold left by an earlier
 * dialog, can hide the top stage UI and score meter, and ends a running special shot on the
 * soldier launcher. The inspector flags then set the dialog's close trigger, skip button, label
 * colour, outline and time freeze. The freeze key is stored on the tutorial manager so the next
 * dialog step can release it, and the dialog's end listener is wired to the manager's end handler.
 */
using UnityEngine;
using ProjectA;

public class TutorialFunctionDialog : TutorialFunction
{
    public int sceneId;

    public bool triggerCloseDialog;

    public bool useBBCode;

    public bool useOutlineBlack;

    public bool showIngameUIAtEnd = true;

    public bool freezeTimeScale = true;

    public bool hideTopStageUI = true;

    public bool useSkip = true;

    protected override void OnUpdateFunction()
    {
        // A nonzero key is a time-scale hold taken by an earlier dialog step; it is released
        // before a new hold may be taken at the end of this method.
        if (Singleton<TutorialManager>.Instance.DialogTimerKey != 0)
        {
            Singleton<TimeManager>.Instance.ReleaseTimeScale((ETimeScaleKey)Singleton<TutorialManager>.Instance.DialogTimerKey);
        }

        // 상단 UI를 가려서 이걸 보여줄지 여부. 일반적으로 가려야 되지만, 라운지 보여줄 땐 이걸 안가림.
        if (hideTopStageUI)
        {
            Singleton<UIManager>.Instance.topStageUI.alpha = 0f;
            // The untyped lookup guards the typed one, so the score meter is only touched when it
            // exists.
            if (null != Singleton<UIManager>.Instance.GetUI("Scoremeter"))
            {
                UI_Scoremeter ui = Singleton<UIManager>.Instance.GetUI<UI_Scoremeter>("Scoremeter");
                ui.gameObject.SetActive(false);
            }
        }
        if (null != Singleton<UIManager>.Instance.GetUI<UI_SoldierLauncher>("SoldierLauncher"))
        {
            Singleton<UIManager>.Instance.GetUI<UI_SoldierLauncher>("SoldierLauncher").EndSpecialShot();
        }

        Singleton<PlayDataManager>.Instance.ScenarioPlayDataType = ScenarioPlayType.None;

        Singleton<UIManager>.Instance.CreateTutorialDialog();
        Singleton<UIManager>.Instance.Dialog.Show(sceneId, string.Empty, showIngameUIAtEnd);
        // Subscribed right after Show, so the tutorial manager's EndDialog runs when this dialog
        // finishes.
        Singleton<UIManager>.Instance.Dialog.dialogEndListener += Singleton<TutorialManager>.Instance.EndDialog;

        Singleton<UIManager>.Instance.Dialog.triggerCloseDialog = triggerCloseDialog;

        if (!useSkip)
        {
            Singleton<UIManager>.Instance.Dialog.objectSkip.gameObject.SetActive(false);
        }

        if (useBBCode)
        {
            Singleton<UIManager>.Instance.Dialog.labelTalk.color = Color.white;
        }

        // UseOutline is written on both branches, so an outline setting from a previous dialog
        // never carries into this one.
        if (useOutlineBlack)
        {
            Singleton<UIManager>.Instance.Dialog.labelTalk.effectStyle = UILabel.Effect.Outline;
            Singleton<UIManager>.Instance.Dialog.labelTalk.effectColor = Color.black;
            Singleton<UIManager>.Instance.Dialog.UseOutline = true;
        }
        else
        {
            Singleton<UIManager>.Instance.Dialog.UseOutline = false;
        }

        // 대화하는 동안 시간을 멈추게 하는지 옵션
        if (freezeTimeScale)
            Singleton<TutorialManager>.Instance.DialogTimerKey = Singleton<TimeManager>.Instance.SetTimeScale(0f);
        else
            Singleton<PlayDataManager>.Instance.FreezeTimeScale = false;
    }
}
