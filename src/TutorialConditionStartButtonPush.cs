/*
 * Puts the stage into the WaitStart phase at Init, then waits for the launcher UI's start button.
 * Subscription is retried on each UpdateCondition until the SoldierLauncher UI exists, and
 * _regiterEvent prevents a second registration. OnDestroy removes the handler only if it was
 * added.
 */
using UnityEngine;

public class TutorialConditionStartButtonPush : TutorialCondition
{
    private bool _buttonPushed;

    private bool _regiterEvent;

    public override void Init()
    {
        base.Init();
        Singleton<StageManager>.Instance.SetPhase(StagePhase.WaitStart);
    }

    public override bool UpdateCondition()
    {
        // The launcher UI may not exist yet at Init, so registration is attempted here on each
        // check until it succeeds.
        if (!this._regiterEvent)
        {
            this.AddEvent();
        }
        return this._buttonPushed;
    }

    private void ButtonPushed()
    {
        this._buttonPushed = true;
    }

    private void AddEvent()
    {
        if (Singleton<UIManager>.Instance.GetUI("SoldierLauncher") == null)
        {
            return;
        }
        Singleton<UIManager>.Instance.GetUI<UI_SoldierLauncher>("SoldierLauncher").PushStartButtonListener += this.ButtonPushed;
        this._regiterEvent = true;
    }

    private void OnDestroy()
    {
        if (this._regiterEvent && Singleton<UIManager>.IsExistInstance() && Singleton<UIManager>.Instance.GetUI("SoldierLauncher") != null)
        {
            Singleton<UIManager>.Instance.GetUI<UI_SoldierLauncher>("SoldierLauncher").PushStartButtonListener -= this.ButtonPushed;
        }
    }
}
