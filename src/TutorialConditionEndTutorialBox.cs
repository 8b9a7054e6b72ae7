/*
 * Waits for the tutorial box UI to signal its end, then becomes true one second later through a
 * named Invoke of DelayedEnd. The box reference is kept so that OnDestroy unsubscribes from the
 * same instance it subscribed to.
 */
using UnityEngine;

public class TutorialConditionEndTutorialBox : TutorialCondition
{
    private bool _ended;

    private UI_TutorialBox _box;

    public override void Init()
    {
        base.Init();
        // Without the box UI there is no completion source, and the condition stays false.
        if (Singleton<UIManager>.Instance.GetUI("TutorialBox") == null)
        {
            return;
        }
        this._box = Singleton<UIManager>.Instance.GetUI<UI_TutorialBox>("TutorialBox");
        this._box.endListener += this.EndTutorialBox;
    }

    private void OnDestroy()
    {
        if (this._box != null)
        {
            this._box.endListener -= this.EndTutorialBox;
        }
    }

    public override bool UpdateCondition()
    {
        return this._ended;
    }

    private void EndTutorialBox()
    {
        base.Invoke("DelayedEnd", 1f);
    }

    private void DelayedEnd()
    {
        this._ended = true;
    }
}
