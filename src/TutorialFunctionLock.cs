/*
 * Disables one stage control chosen by lockType: touch on the power gauge, the launcher's start
 * button, or the launcher's special soldier. If the matching UI is not open, nothing happens.
 */
using UnityEngine;
using ProjectA;

public class TutorialFunctionLock : TutorialFunction
{
    /// <summary>
    /// Each value maps to one case below; a value without a case does nothing when run.
    /// </summary>
    public enum LockType
    {
        PowerGauge,
        StartButton,
        SpecialSoldier,
    }

    public LockType lockType;

    protected override void OnUpdateFunction()
    {
        switch (lockType)
        {
            case LockType.PowerGauge:
                {
                    UI_PowerGauge3 ui = Singleton<UIManager>.Instance.GetUI<UI_PowerGauge3>("PowerGauge3");
                    if (null != ui)
                    {
                        ui.SetEnableTouch(false);
                    }
                }
                break;
            case LockType.StartButton:
                {
                    // StartButton and SpecialSoldier both act on the soldier launcher UI, each
                    // through its own call.
                    UI_SoldierLauncher ui = Singleton<UIManager>.Instance.GetUI<UI_SoldierLauncher>("SoldierLauncher");
                    if (null != ui)
                    {
                        ui.EnableStartButton(false);
                    }
                }
                break;
            case LockType.SpecialSoldier:
                {
                    UI_SoldierLauncher ui = Singleton<UIManager>.Instance.GetUI<UI_SoldierLauncher>("SoldierLauncher");
                    if (null != ui)
                    {
                        ui.DisableSpecialSoldier();
                    }
                }
                break;
        }

    }
}
