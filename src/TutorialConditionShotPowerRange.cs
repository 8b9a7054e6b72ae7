/*
 * Passes when the player has released the power gauge with the launcher's shot power inside the
 * guide range, and before passing it clamps that power into the narrower range. While the gauge is
 * being touched, or the gauge UI is missing, the condition stays false. Clamping writes both the
 * launcher and the gauge so they show the same value.
 */
using UnityEngine;

public class TutorialConditionShotPowerRange : TutorialCondition
{
    public float rangeMin;

    public float rangeMax;

    public float guideRangeMin;

    public float guideRangeMax;

    private SoldierLauncher _soldierLauncher;

    public override void Init()
    {
        base.Init();
        // The launcher is found by its scene path. UpdateCondition uses it without a null check,
        // so that object must exist at Init.
        this._soldierLauncher = GameObject.Find("Stage/StageDeviceRoot/PF_SoldierLauncher").GetComponent<SoldierLauncher>();
    }

    public override bool UpdateCondition()
    {
        UI_PowerGauge3 ui = Singleton<UIManager>.Instance.GetUI<UI_PowerGauge3>("PowerGauge3");
        if (ui == null)
        {
            return false;
        }
        if (ui.IsTouching())
        {
            return false;
        }
        float shotPower = this._soldierLauncher.shotPower;
        // Example: with guide range 0.2–0.9 and range 0.4–0.6, a power of 0.8 becomes 0.6 and the
        // check passes, while 0.95 fails and is left unchanged.
        if (shotPower >= this.guideRangeMin && shotPower <= this.guideRangeMax)
        {
            if (shotPower > this.rangeMax)
            {
                this._soldierLauncher.shotPower = this.rangeMax;
                Singleton<UIManager>.Instance.GetUI<UI_PowerGauge3>("PowerGauge3").SetCurrentPower(this.rangeMax);
            }
            else if (shotPower < this.rangeMin)
            {
                this._soldierLauncher.shotPower = this.rangeMin;
                Singleton<UIManager>.Instance.GetUI<UI_PowerGauge3>("PowerGauge3").SetCurrentPower(this.rangeMin);
            }
            return true;
        }
        return false;
    }
}
