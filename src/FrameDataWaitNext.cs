/*
 * Pauses a sequence in up to three phases: a before delay, an optional wait for a tap while the
 * dialog shows its touch mark, and an after delay. FrameBegin caches the dialog and resets the
 * phase and timers. Update advances the timers by unscaled time, 2.4 times as fast while touching,
 * and keeps the step running until the Complete phase. Tap moves a waiting step on and plays the
 * dialog's tap sound.
 */
using System;
using UnityEngine;
using System.Xml;
using System.Globalization;

[Serializable]
public class FrameDataWaitNext : FrameData
{
    public FrameDataWaitNext()
    {
        type = FrameDataType.WaitNext;
    }

    public float beforeDelay = 0.1f;
    public float afterDelay = 0.1f;
    /// <summary>
    /// When false, the step skips the tap wait and goes straight from the before delay to the after
    /// delay.
    /// </summary>
    public bool useNextMark = false;

    
    private UI_Dialog _dialog;

    private Phase _phase;
    private float _elapsedTime;
    private float _beforeDelayElapsedTime;
    private float _afterDelayElapsedTime;
    
    public override FrameData Clone()
    {
        FrameDataWaitNext clone = new FrameDataWaitNext();
        clone.CopyFrom(this, true);

        return CloneBase(clone);
    }

    public override void CopyFrom(FrameData srcData, bool isExcludeID)
    {
        base.CopyFrom(srcData, isExcludeID);

        var t = srcData as FrameDataWaitNext;

        beforeDelay = t.beforeDelay;
        afterDelay = t.afterDelay;
        useNextMark = t.useNextMark;
    }

    public override bool IsSame(FrameData data)
    {
        var t = data as FrameDataWaitNext;
        if (t.beforeDelay != beforeDelay)
            return false;
        if (t.afterDelay != afterDelay)
            return false;
        if (t.useNextMark != useNextMark)
            return false;

        return base.IsSame(t);
    }

    public override void Load(XmlNode node, int version)
    {
        base.Load(node, version);

        // If the WaitNext* attribute is missing, the matching NextMark* attribute is read instead;
        // if that is missing too, Load throws.
        if (null != node.Attributes["WaitNextBeforeDelay"])
            beforeDelay = float.Parse(node.Attributes["WaitNextBeforeDelay"].Value, CultureInfo.InvariantCulture);
        else
            beforeDelay = float.Parse(node.Attributes["NextMarkBeforeDelay"].Value, CultureInfo.InvariantCulture);

        if (null != node.Attributes["WaitNextAfterDelay"])
            afterDelay = float.Parse(node.Attributes["WaitNextAfterDelay"].Value, CultureInfo.InvariantCulture);
        else
            afterDelay = float.Parse(node.Attributes["NextMarkAfterDelay"].Value, CultureInfo.InvariantCulture);

        // Optional; without it, useNextMark keeps its current value.
        if (null != node.Attributes["WaitNextUseNextMark"])
            useNextMark = bool.Parse(node.Attributes["WaitNextUseNextMark"].Value);
    }

    public override void FrameBegin()
    {
        base.FrameBegin();

        // The dialog is cached once per instance and used by Update, Tap and BeginTouch, so
        // FrameBegin must run before them.
        if (null == _dialog)
            _dialog = Singleton<UIManager>.Instance.Dialog;

        _phase = Phase.BeforeDelay;
        _elapsedTime = 0.0f;
        _beforeDelayElapsedTime = 0.0f;
        _afterDelayElapsedTime = 0.0f;
    }

    public override bool Update()
    {
        switch (_phase)
        {
            case Phase.BeforeDelay:
                // With beforeDelay at 0.1 and a touch held, the phase changes after about 0.042
                // seconds, since 0.1 / 2.4 ≈ 0.042.
                if (this.IsTouching)
                    _beforeDelayElapsedTime += TimeManager.GetUnscaledDeltaTime() * 2.4f;
                else
                    _beforeDelayElapsedTime += TimeManager.GetUnscaledDeltaTime();

                if (beforeDelay <= _beforeDelayElapsedTime)
                {
                    // A touch held when the before delay ends counts as the tap, so the mark is
                    // not shown in that case.
                    if (this.IsTouching || !useNextMark)
                    {
                        _phase = Phase.AfterDelay;
                    }
                    else
                    {
                        _dialog.ShowTouchMark();
                        _phase = Phase.Waiting;
                    }
                }
                break;
            case Phase.AfterDelay:
                if (this.IsTouching)
                    _afterDelayElapsedTime += TimeManager.GetUnscaledDeltaTime() * 2.4f;
                else
                    _afterDelayElapsedTime += TimeManager.GetUnscaledDeltaTime();

                if (afterDelay <= _afterDelayElapsedTime)
                    _phase = Phase.Complete;
                break;
        }

        // The Waiting phase has no case in the switch; only Tap moves it on, and the step keeps
        // running until then.
        return (Phase.Complete != _phase);
    }

    /// <summary>
    /// Update and Tap move the phase forward through these members in declared order.
    /// </summary>
    private enum Phase
    {
        BeforeDelay,
        Waiting,
        AfterDelay,
        Complete
    }

    /// <summary>
    /// Taps in any phase other than Waiting are ignored.
    /// </summary>
    public override void Tap()
    {
        switch (_phase)
        {
            case Phase.Waiting:
                _phase = Phase.AfterDelay;
                _dialog.HideTouchMark();

                Singleton<SoundManager>.Instance.PlaySeByAudioClip(_dialog.audioClipTap);
                break;
        }
    }

    /// <summary>
    /// Any touch hides the mark, whatever the current phase.
    /// </summary>
    public override void BeginTouch()
    {
        _dialog.HideTouchMark();
    }
}
