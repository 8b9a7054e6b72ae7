/*
 * A slider that eases from its current value to a pressed or dragged target over duration seconds
 * of unscaled time, instead of jumping there. Input handlers convert the pointer to a value and
 * call SliderAnim, which snaps to steps, records the start and target, and fires
 * onChangeAnimStart. Update then advances the ease each frame, writes each value through the value
 * setter, and fires onChangeAnimFinishe on the frame it lands.
 */
using System.Collections.Generic;
using UnityEngine;

public class UISliderAnimation : UISlider
{
    bool        _playing = false;
    float       _from = 0f;
    float       _to = 0f;
    float       _elapsedTime = 0f;
    float       _Dir = 1f;

    CurveGenerator.EasingFunction _animFunc;

    [SerializeField]
    public float duration = 0.2f;
    [SerializeField]
    public AnimCurveType animCurveType = AnimCurveType.SineEaseOut;

    public List<EventDelegate> onChangeAnimStart = new List<EventDelegate>();

    public List<EventDelegate> onChangeAnimFinishe = new List<EventDelegate>();

    public override float value
    {
        get
        {
            return mValue;
        }
        set
        {
            Set(value, true);
        }
    }

    /// <summary>
    /// This is the target while an animation runs and the current value otherwise, so callers can
    /// read where the slider is heading.
    /// </summary>
    public float to
    {
        get
        {
            return _playing ? _to : value;
        }
    }

    protected override void OnPressBackground(GameObject go, bool isPressed)
    {
        // Only the press animates the slider; the release is ignored.
        if (!isPressed)
            return;

        // Under the controller scheme, pointer events are ignored.
        if (UICamera.currentScheme == UICamera.ControlScheme.Controller)
            return;

        mCam = UICamera.currentCamera;
        float value = ScreenToValue(UICamera.lastEventPosition);
        SliderAnim(value);
    }

    protected override void OnDragBackground(GameObject go, Vector2 delta)
    {
        if (UICamera.currentScheme == UICamera.ControlScheme.Controller)
            return;

        mCam = UICamera.currentCamera;
        float value = ScreenToValue(UICamera.lastEventPosition);
        SliderAnim(value);
    }

    protected override void OnPressForeground(GameObject go, bool isPressed)
    {
        if (UICamera.currentScheme == UICamera.ControlScheme.Controller)
            return;

        mCam = UICamera.currentCamera;

        if (isPressed)
        {
            // On press, this remembers the gap between the value and the pointer, so dragging the
            // thumb keeps that gap instead of jumping. Without a foreground the gap is zero.
            mOffset = (mFG == null) ? 0f : value - ScreenToValue(UICamera.lastEventPosition);
        }
        else
        {
            if (onDragFinished != null)
                onDragFinished();
        }
    }

    protected override void OnDragForeground(GameObject go, Vector2 delta)
    {
        if (UICamera.currentScheme == UICamera.ControlScheme.Controller)
            return;

        mCam = UICamera.currentCamera;
        // The drag adds the remembered gap back before snapping and animating.
        float value = Convert_NumberOfSteps(mOffset + ScreenToValue(UICamera.lastEventPosition));
        SliderAnim(value);
    }

    public float Convert_NumberOfSteps(float val)
    {
        val = Mathf.Clamp01(val);

        if (numberOfSteps > 1)
        {
            // This snaps to the nearest of numberOfSteps evenly spaced values. For example, with 5
            // steps 0.6 becomes round(2.4) / 4 = 0.5.
            return Mathf.Round(val * (numberOfSteps - 1)) / (numberOfSteps - 1);
        }

        return val;
    }

    protected override void Update()
    {
        base.Update();

        if (!_playing)
            return;

        _elapsedTime += Time.unscaledDeltaTime;

        // The easing curve turns t into progress p. LerpUnclamped lets curves that overshoot go
        // past the target.
        var t = Mathf.Clamp01(_elapsedTime / duration);
        var p = (float)_animFunc(t, 0, 1, 1);

        var value = Mathf.LerpUnclamped(_from, _to, p);
        // The animation ends when time runs out or the value matches the target, and the value is
        // set exactly to _to.
        if (t >= 1f || MathUtil.NearlyEqual(value, _to, float.Epsilon))
        {
            value = _to;
            _playing = false;
        }

        // This goes through the overridden setter, which calls Set with true.
        this.value = value;

        if (!_playing && NGUITools.GetActive(this) && EventDelegate.IsValid(onChangeAnimFinishe))
        {
            // During the callbacks current names this slider, so handlers can read it, and it is
            // cleared afterwards.
            UIProgressBar.current = this;
            EventDelegate.Execute(onChangeAnimFinishe);
            UIProgressBar.current = null;
        }
    }

    public void SliderAnim(float targetValue)
    {
        targetValue = Convert_NumberOfSteps(targetValue);
        // No animation or start event runs when the slider is already at the snapped target.
        if (this.value == targetValue)
        {
            return;
        }

        _from = value;
        _to = targetValue;
        _playing = true;
        _elapsedTime = 0f;
        // The easing function is looked up for each animation, so a changed animCurveType applies
        // from the next animation.
        _animFunc = AnimationCurveUtil.FindEasingFunction(animCurveType);

        if (NGUITools.GetActive(this) && EventDelegate.IsValid(onChangeAnimStart))
        {
            UIProgressBar.current = this;
            EventDelegate.Execute(onChangeAnimStart);
            UIProgressBar.current = null;
        }
    }
}
