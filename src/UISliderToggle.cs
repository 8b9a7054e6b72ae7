/*
 * Turns a UISlider into an on/off switch. Clicking flips select, which moves the slider to 1 or 0,
 * either at once or by an eased tween over duration seconds, and then raises OnNotifyChangeSelect
 * with the new state. Awake applies the serialized state without animation, and OnUpdate advances
 * any running tween in unscaled time.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;
using JsonFx.Json;


[System.Serializable]
public class UnityBoolEvent : UnityEvent<bool> {}

public class UISliderToggle : UIWidget
{
    public UISlider slider;

    public UnityBoolEvent OnNotifyChangeSelect;
    [SerializeField, HideInInspector]
    private bool _selected = false;
    
    private bool _playing = false;
    private float _from = 0f;
    private float _to = 0f;
    private float _elapsedTime = 0f;
    private float _Dir = 1f;
    private Interpolate.Function _tween;


    [SerializeField, HideInInspector]
    public bool tweenAnimation = true;
    [SerializeField, HideInInspector]
    public float duration = 0.2f;
    [SerializeField, HideInInspector]
    public Interpolate.EaseType tweenType = Interpolate.EaseType.EaseOutSine;

	public bool select
    {
        get
        {
            return _selected;
        }
        set
        {
            // Setting the same state does nothing and raises no event.
            if (this._selected == value)
                return;


            if (tweenAnimation)
            {
                ForceTogglAni(value);
            }
            else
            {
                ForceToggle(value);
            }

            if (null != OnNotifyChangeSelect)
            {
                // The event fires as the tween begins, not when it ends; _selected already holds
                // the new state.
                OnNotifyChangeSelect.Invoke(this._selected);
            }
        }
    }

    protected override void Awake()
    {
        base.Awake();
        // The slider is taken from this same object, replacing whatever was assigned in the
        // inspector.
        slider = GetComponent<UISlider>();
        ForceToggle(_selected);
    }

    protected override void OnStart()
    {
        base.OnStart();

        UIEventListener eventListener = UIEventListener.Get(gameObject);
        eventListener.onClick += this.OnNotify_Click; 
    }

    protected override void OnUpdate()
    {
        base.OnUpdate();
        
        if (!_playing)
            return;

        _elapsedTime += Time.unscaledDeltaTime;

        // The tween starts from _from and moves a distance of _Dir, which is ±1. It stops once the
        // value reaches or passes 0 or 1, so a reversal from a midway value can end before
        // duration.
        var value = _tween(_from, _Dir, _elapsedTime, duration);
        if (value >= 1f || value <= 0f)
        {
            value = _to;
            _playing = false;
        }

        slider.value = value;
    }

    public void ForceToggle(bool value)
    {
        this._selected = value;
        if (this._selected)
        {
            slider.value = 1f;
        }
        else
        {
            slider.value = 0f;
        }
    }

    public void ForceTogglAni(bool value)
    {
        this._selected = value;

        if (this._selected)
        {
            _from = slider.value;
            _to = 1f;
            _Dir = 1f;
        }
        else
        {
            _from = slider.value;
            _to = 0f;
            _Dir = -1f;
        }

        _playing = true;
        _elapsedTime = 0f;
        _tween = Interpolate.Ease(tweenType);
    }

    void OnNotify_Click( GameObject go )
    {
        select = !select;
    }
}
