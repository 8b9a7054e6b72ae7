/*
 * Passes when the launcher UI reports a special shot. The UI is looked up on each check and cached
 * once found, so it may appear after Init.
 */
using UnityEngine;

public class TutorialConditionUseSuperSoldier : TutorialCondition
{
    private UI_SoldierLauncher _Launcher;

    public override void Init()
    {
        base.Init();
    }

    public override bool UpdateCondition()
    {
        if (null == this._Launcher)
        {
            this._Launcher = Singleton<UIManager>.Instance.GetUI<UI_SoldierLauncher>("SoldierLauncher");
        }
        return !(null == this._Launcher) && this._Launcher.CheckSpecialShot();
    }
}
