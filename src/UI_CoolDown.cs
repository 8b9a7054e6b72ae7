/*
 * Shows a cooldown's remaining time as a whole number with an image-number font and keeps a
 * flicker flag for the last ActiveFlickerTime seconds. The digits are rebuilt only when the
 * rounded value changes.
 */
using UnityEngine;

using ProjectA;

public class UI_CoolDown : UIBase
{
	public UI_ImageNumFont ImageNumFont;
	
	UI_Icon _icon;
	
	private bool _activeFlicker;
	
	public float ActiveFlickerTime = 3;
	
	/// <summary>
	/// Starts at -1 so that the first SetRemainTime call always builds the digits.
	/// </summary>
	private int _prevTime = -1;
	
    // Use this for initialization
    void Start()
    {
    	_icon = GetComponentInParent<UI_Icon>();
    }
    
    public void UpdateCoolDown(float remainTime)
    {
    	if(!gameObject.activeSelf)
    		gameObject.SetActive(true);
    		
    	// The flag turns on at or below the threshold: with the default of 3, a remaining time of
    	// 3.0 sets it.
    	SetFlicker(remainTime <= ActiveFlickerTime);
		SetRemainTime(remainTime);
    }

	public void SetFlicker(bool flicker)
	{
		if(_activeFlicker == flicker)
			return;
			
		_activeFlicker = flicker;
	}

	public void SetRemainTime(float remainTime)
	{
		// ceilToInt해서 0시간으로 나오는것 방지
		int currTime = Util.Clamp(Mathf.CeilToInt(remainTime), 1);
		
		// Remaining times that round up to the same value, such as 2.1 and 2.9, both showing 3,
		// skip the rebuild.
		if(_prevTime == currTime)
			return;
		
		_prevTime = currTime;
			
		ImageNumFont.CreateImageNumber(currTime, ImageNumFont.transform, ESFormatType.Default, true);
	}
	
	void OnDisable()
	{
		SetFlicker(false);
		this.gameObject.SetActive(false);
	}
}
