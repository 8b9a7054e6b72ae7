/*
 * Puts a cooldown on a refresh button. A click starts a cooldown in CoolDownManager, keyed by
 * refreshType's name, and while it runs the button is disabled and a label shows the remaining
 * seconds, polled by a coroutine every 0.1s. Because the cooldown lives in the manager,
 * re-enabling this object resumes a running cooldown instead of restarting it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIRefresh : MonoBehaviour {
    public RefreshType refreshType;
    public UIButton targetButton;
    public UILabel labelRemainTime;
    public UITweener tweener;

    public double delay = 10f;

    string _cooldownKey;
    Coroutine _updateCoroutine = null;
    
    void Awake()
    {
        // Without a button this component disables itself and shows the ended state; _cooldownKey
        // stays null.
        if ( null == targetButton )
        {
            this.enabled = false;
            CoolDownEnd();
            return;
        }
        
        // The inspector value of delay is replaced by the refresh button time from client
        // constants.
        delay = Singleton<GameDataManager>.Instance.ClientConstant.constantData.Client.RefreshButtonTime;

        _cooldownKey = refreshType.ToString();
        
        EventDelegate.Add ( targetButton.onClick, OnClick );
    }

    void OnEnable()
    {   
        if ( Singleton<CoolDownManager>.Instance.IsCoolDown( _cooldownKey ) )
            CoolDownStart();
        else
            CoolDownEnd();
    }

    void OnDisable()
    {
        if ( null != _updateCoroutine )
        {
            // The reference is cleared after the coroutine is stopped. Otherwise CoolDownStart
            // would treat the stopped coroutine as still running and never start a new one.
            StopCoroutine( _updateCoroutine );
            _updateCoroutine = null;
        }
    }

    void UpdateCoolDown( double remainTimeSec )
    {
        if ( null == labelRemainTime )
            return;

        if ( false == labelRemainTime.gameObject.activeSelf )
            labelRemainTime.gameObject.SetActive( true );

        // Remaining seconds are truncated to a whole number, so 9.7 becomes 9, before the label
        // text is read back from TimeParser.
        TimeParser.calc_sec = (long)remainTimeSec;
        labelRemainTime.text = TimeParser.secs.ToString();
    }

    void OnClick()
    {
        // A click that does not start a cooldown changes nothing. When one does start, the tween
        // is replayed from its beginning.
        if(Singleton<CoolDownManager>.Instance.CoolDown_Start( _cooldownKey, delay))
        {
            CoolDownStart();

            if (null != tweener)
            {
                tweener.actionType = UITweener.ActionType.Custom;
                tweener.ResetToBeginning();
                tweener.Play(true, 0f, 0f);
            }
        }
    }

    void CoolDownStart()
    {   
        // This guard lets only one polling coroutine run at a time.
        if ( null != _updateCoroutine )
            return;
        
        double remainTime = Singleton<CoolDownManager>.Instance.GetRemainTimeSec( _cooldownKey );
        // The label is filled right away, so it shows the time before the first poll.
        if ( 0d < remainTime )
            UpdateCoolDown( remainTime );

        targetButton.isEnabled = false;

        _updateCoroutine = StartCoroutine( UpdateCoroutine() );
    }

    IEnumerator UpdateCoroutine()
    {
        yield return null;  // 무조건 한텀 지나고 체크

        while ( true )
        {
            double remainTime = Singleton<CoolDownManager>.Instance.GetRemainTimeSec( _cooldownKey );
            // Once the remaining time reaches zero, CoolDownEnd re-enables the button and hides
            // the label.
            if ( 0d >= remainTime )
                break;

            UpdateCoolDown( remainTime );
            yield return new WaitForSeconds(0.1f);
        }

        CoolDownEnd();
        _updateCoroutine = null;
    }

    void CoolDownEnd()
    {
        if ( null != targetButton ) targetButton.isEnabled = true;
        if ( null != labelRemainTime ) labelRemainTime.gameObject.SetActive( false );
    }
}
