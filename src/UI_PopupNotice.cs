/*
 * Shows queued notice strings one at a time, each for lifeTime seconds of unscaled time, then
 * fades the panel out and destroys it once the queue runs dry. AppendNotice fills the queue and
 * starts playback, Update swaps labels when the timer expires, and labels come from a reuse pool
 * fed by LabelHide or are instantiated from prefabLabel. The popup camera is activated in Awake
 * and deactivated in OnDestroy, so the two calls stay paired for the life of the window.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class UI_PopupNotice : UIBase
{
    private Queue<string> _noticeQueue = new Queue<string>();

    public UILabel prefabLabel;
    public GameObject objectRoot;
    public float lifeTime = 3.0f;
	public TweensPlayer tweensPlayer;

    private Queue<UILabel> _labelQueue = new Queue<UILabel>();
    /// <summary>
    /// Starts at float.MaxValue so the first Update after AppendNotice already exceeds lifeTime and
    /// shows a notice at once; adding a frame's delta to MaxValue leaves it at MaxValue.
    /// </summary>
    private float elapseTime = float.MaxValue;
    private bool _play = false;
    private bool _hide = false;
    private UILabel _label = null;

    void Awake()
    {
        if (true == Singleton<UIManager>.IsExistInstance())
        {
            Singleton<UIManager>.Instance.uiPopupCameraHandler.Active();
        }
    }
    
    void Update()
    {
        if (_play == false) return;

        elapseTime += Time.unscaledDeltaTime;
        if (elapseTime < lifeTime)
            return;

        elapseTime = 0;
        // A false result means nothing was left to show, so the panel is hidden instead; with
        // lifeTime 3, two queued notices stay up about 6 seconds and the panel hides on the third
        // expiry.
        if (UpdateNotice() == false)
        {
            Hide();
        }
    }

    bool UpdateNotice()
    {
        if ((_noticeQueue.Count <= 0))
            return false;

        // The outgoing label starts its exit tweens before a new one is taken, because
        // DeactiveLabel clears _label and ActiveLabel only creates a label when _label is null.
        DeactiveLabel();
        ActiveLabel();
        
        if (null == _label)
            return false;

        _label.text = _noticeQueue.Dequeue();

        return true;
    }

    public void AppendNotice(string text)
    {
        this._play = true;

        _noticeQueue.Enqueue(text);

        if (_hide == true)
        {
            // Resetting the timer makes the revived panel show the new notice on the next frame
            // instead of waiting out lifeTime.
            elapseTime = float.MaxValue;

			tweensPlayer.PlayTween_ChildrenByAction( global::UITweener.ActionType.Show, false );

			_hide = false;
		}
    }

    void ActiveLabel()
    {
        if (null != _label)
            return;

        // 라벨 생성
        _label = CreateLabel();

        if (null == _label)
            return;

        // 트윈 활성화
        TweenAlpha tweenAlpha = _label.GetComponent<TweenAlpha>();
        if (null != tweenAlpha)
        {
            tweenAlpha.from = 0;
            tweenAlpha.to = 1;
            tweenAlpha.delay = 0;
            tweenAlpha.finishDeactiveObject = false;
            tweenAlpha.ResetToBeginning();
            tweenAlpha.PlayForward();
        }

    }

    void DeactiveLabel()
    {
        if (null == _label)
            return;

        // 라벨 이동
        TweenPosition tweenMove = _label.GetComponent<TweenPosition>();
        if (null != tweenMove)
        {
            tweenMove.ResetToBeginning();
            tweenMove.PlayForward();
        }

        TweenAlpha tweenAlpha = _label.GetComponent<TweenAlpha>();
        // 라벨 사라짐 트윈
        if (null != tweenAlpha)
        {
            tweenAlpha.from = 1;
            tweenAlpha.to = 0;
            tweenAlpha.delay = 0.5f;
            // The fading label deactivates itself when the tween ends, which is what lets
            // LabelHide accept it back into the pool.
            tweenAlpha.finishDeactiveObject = true;
            tweenAlpha.ResetToBeginning();
            tweenAlpha.PlayForward();
        }


        _label = null;
    }

    void Hide()
    {
        _hide = true;
        _play = false;

		tweensPlayer.PlayTween_ChildrenByAction( global::UITweener.ActionType.Show, true );
    }

	public void OnNotify_PanelAlphaFinish()
	{
		// Only a finish that follows Hide destroys the window; AppendNotice clears the flag if it
		// revives the panel first.
		if( true == _hide )
		{
			Singleton<UIManager>.Instance.DestroyUI( "PopupNotice" );
		}
	}

    public UILabel CreateLabel()
    {
        UILabel label = null;
        if (0 < _labelQueue.Count)
        {
            label = _labelQueue.Dequeue();
        }
        else
        {
            label = GameObject.Instantiate(prefabLabel) as UILabel;
        }

        if (null == label)
        {
            return null;
        }

        label.gameObject.SetActive(true);
        label.transform.SetParent(objectRoot.transform);
        label.transform.localScale = Vector3.one;
        label.transform.localPosition = Vector3.zero;

        return label;
    }

    public void LabelHide(UILabel label)
    {
        // Labels still active are not pooled, so one still on screen is not handed out again.
        if(label.gameObject.activeSelf == true)
        {
            return;
        }

        _labelQueue.Enqueue(label);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        if (true == Singleton<UIManager>.IsExistInstance())
        {
            Singleton<UIManager>.Instance.uiPopupCameraHandler.Deactive();
        }
    }
}
