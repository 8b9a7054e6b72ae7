/*
 * Refreshes a gamble status panel once per second, starting in Start, until OnDestroy cancels the
 * repeat. Each tick first hides every indicator. It then shows the lock if gamble is closed;
 * otherwise it shows the completion mark when settlement is needed, plus either the
 * settlement-closing countdown or the wait-until-next-play countdown.
 */
using UnityEngine;
using ProjectA;

public class UI_GambleSimpleViewer : UIBase
{	
	public GameObject objNewMark;
	public GameObject objComplete;
	public UILabel labelWaitTime;

	public TweensPlayer tweensPlayer;
	
	public GameObject objLock;

	public GameObject objCalculationClosing;
	public UILabel labelCalculationClosingTime;

	void Awake()
	{
	}
	
	void Start()
	{
		InvokeRepeating("UpdateGambleState", 0.0f, 1.0f);
	}

	public void UpdateGambleState()
	{
        // off all
        objComplete.SetActive(false);
		labelWaitTime.gameObject.SetActive(false);

        objCalculationClosing.SetActive(false);
		
        objLock.SetActive(false);
        
        if (Singleton<PlayDataManager>.Instance.isOpenGamble() == false)
        {
            objLock.SetActive(true);

            return;
        }

        if (objComplete.activeSelf != Singleton<NetDataManager>.Instance.Gamble.needCal)
        {
            objComplete.SetActive(Singleton<NetDataManager>.Instance.Gamble.needCal);
        }

        // The closing countdown takes priority only while calculation time is on and time remains.
        // A remainder of zero falls through to the wait-countdown branch.
        if (Singleton<GambleManager>.Instance.IsCalculationTime() && Singleton<GambleManager>.Instance.GetRemainCalculationTime() != 0)
        {
            objCalculationClosing.SetActive(true);

            float remainTimeSec = Singleton<GambleManager>.Instance.GetRemainCalculationTime();
            labelCalculationClosingTime.text = Util.GetHourMinSecFromSecs((int)remainTimeSec);
        }
        else
        {
            if(labelWaitTime.gameObject.activeSelf != (Singleton<NetDataManager>.Instance.Gamble.canPlay == false))
            {
                labelWaitTime.gameObject.SetActive(Singleton<NetDataManager>.Instance.Gamble.canPlay == false);
            }
    
            if (labelWaitTime.gameObject.activeSelf == true)
            {
                float remainTimeSec = Singleton<GambleManager>.Instance.GetRemainGambleNextStartTime();
                // A non-positive remainder hides the label after writing 0. The next tick shows it
                // again if canPlay is still false, because every tick re-evaluates visibility from
                // canPlay.
                if( remainTimeSec <= 0 )
				{
					remainTimeSec = 0;
					labelWaitTime.gameObject.SetActive(false); 
				}
                labelWaitTime.text = Util.GetHourMinSecFromSecs((int)remainTimeSec); 
            }
        }
	}
	
	protected override void OnDestroy()
	{
        CancelInvoke("UpdateGambleState");
		
		base.OnDestroy();
	}	
}
