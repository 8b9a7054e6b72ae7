/*
 * Makes a touch prompt blink. After silenceTime it fades the prompt in and waits showTime plus
 * showIntervalTime, then fades it out and waits hideTime plus hideIintervalTime, and repeats until
 * Finish stops the next fade-in. Timing uses Unity Invoke calls or, with doNotUseInvoke, a
 * countdown in Update. That countdown fires OnCompleteEvent, which each step replaces with the
 * next step. The fades themselves are handed to UIAlphaProcessor.
 */
using UnityEngine;

public class UI_TouchToStart : UIBase 
{
	public UITexture	textureTouch;
    public UISprite     spriteTouch;
    public UIRect       touchObject;
	public float		silenceTime;
	public float		showTime, hideTime;
	public float		showIntervalTime, hideIintervalTime;
	public float		showSpeed, hideSpeed;
    public bool         isCalcSpeedByTime = false;
    public bool         doNotUseInvoke;

    private float _remainTime;

    private UIRect      _rectTouch;
    private bool        _finish;

    private CompleteEvent OnCompleteEvent;
    private delegate void CompleteEvent();

	void Awake()
    {
        ResetFlickering();

        // The prompt is the first assigned of the sprite, the texture and the generic rect; the
        // later code expects one of them to be set.
        if (null != spriteTouch)
        {
            _rectTouch = spriteTouch;
        }
        else if (null != textureTouch)
        {
            _rectTouch = textureTouch;
        }
        else if (null != touchObject)
        {
            _rectTouch = touchObject;
        }

        if (doNotUseInvoke)
        {
            _remainTime = silenceTime;
            this.OnCompleteEvent += StartFlickering;
            _rectTouch.alpha = 0.0f;
        }
        else
        {
            Invoke("StartFlickering", silenceTime);
        }
    }

    void Update()
    {
        if (doNotUseInvoke)
        {
            _remainTime -= TimeManager.GetUnscaledDeltaTime();
            // The event keeps firing each frame while the countdown is at or below zero, until the
            // step it calls resets _remainTime and installs the next step.
            if (0.0f >= _remainTime && null != OnCompleteEvent)
            {
                OnCompleteEvent();
            }
        }
    }

    public void Finish()
    {
        _finish = true;
    }

    /// <summary>
    /// Clears the countdown step and any pending invokes, so Show and Hide restart the cycle from a
    /// known state.
    /// </summary>
    private void ResetFlickering()
    {
        _remainTime = 0.0f;
        OnCompleteEvent = null;
        CancelInvoke("ShowMark");
        CancelInvoke("HideMark");
        CancelInvoke("StartFlickering");
    }

	private void StartFlickering()
    {
        _rectTouch.alpha = 0.0f;
        ShowMark();
    }

    public void SetEnable()
    {
        this.gameObject.SetActive(true);
        this._rectTouch.alpha = 0.0f;
    }

    public void Show()
    {
        this.ResetFlickering();
        this.StartFlickering();
    }

    public void Hide()
    {
        this.ResetFlickering();
        Singleton<UIAlphaProcessor>.Instance.Remove(_rectTouch.gameObject);
        _rectTouch.alpha = 0.0f;
    }

    void ShowMark()
    {
        // Finish stops only the fade-in; a fade-out already under way still completes.
        if (_finish)
        {
            return;
        }

        // With isCalcSpeedByTime, the rate comes from the duration: showTime 0.5 gives a rate of 1
        // / 0.5 = 2.
        if (isCalcSpeedByTime)
        {
            Singleton<UIAlphaProcessor>.Instance.AddUI(_rectTouch, 0.0f, 1.0f, 1.0f / showTime, null);
        }
        else
        {
            Singleton<UIAlphaProcessor>.Instance.AddUI(_rectTouch, 0.0f, 1.0f, showSpeed, null);
        }

        if (doNotUseInvoke)
        {
            _remainTime = (showTime + showIntervalTime);
            this.OnCompleteEvent = null;
            this.OnCompleteEvent += HideMark;
        }
        else
        {
		    Invoke("HideMark", showTime + showIntervalTime);
        }
	}

	void HideMark()
    {
        if (isCalcSpeedByTime)
        {
            // The time-based fade-out passes a negative rate, while the fixed-speed path passes
            // hideSpeed as it is.
            Singleton<UIAlphaProcessor>.Instance.AddUI(_rectTouch, 1.0f, 0.0f, -(1.0f / hideTime), null);
        }
        else
        {
            Singleton<UIAlphaProcessor>.Instance.AddUI(_rectTouch, 1.0f, 0.0f, hideSpeed, null);
        }

        if (doNotUseInvoke)
        {
            this._remainTime = (hideTime + hideIintervalTime);
            this.OnCompleteEvent = null;
            this.OnCompleteEvent += ShowMark;
        }
        else
        {
            Invoke("ShowMark", hideTime + hideIintervalTime);
        }
	}
}
