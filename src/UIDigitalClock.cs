/*
 * Shows a second count as hour, minute and second labels and replays the colon tween on each new
 * value. At zero or below it shows zeros and holds the colons visible.
 */
using UnityEngine;

public class UIDigitalClock : MonoBehaviour {

	public	UILabel		labelHour;
	public	UILabel		labelMinute;
	public	UILabel		labelSecond;
	public	UIWidget	widgetColons;
	public	TweenAlpha	tweenAlpha;

	public	long		prevTime = -1;
	
	public void SetValue( long totalSec )
	{
		if( prevTime == totalSec )
			return;
		
		if( totalSec > 0 )
		{
			// Assigning calc_sec comes first, so the hours, mins and secs read below are taken
			// from it.
			TimeParser.calc_sec = totalSec;
			
			labelHour.text = string.Format("{0:00}", TimeParser.hours);
			labelMinute.text = string.Format("{0:00}", TimeParser.mins);
			labelSecond.text = string.Format("{0:00}", TimeParser.secs);
			
			tweenAlpha.ResetToBeginning();
			tweenAlpha.PlayForward(0);
		}
		else
		{
			labelHour.text = "00";
			labelMinute.text = "00";
			labelSecond.text = "00";
			
			widgetColons.alpha = 1;
			tweenAlpha.enabled = false;
		}
		
		prevTime = totalSec;
	}

	public void SetValue(string strText)
	{
		labelHour.text = strText;
		labelMinute.text = strText;
		labelSecond.text = strText;
	}

	void OnDisable()
	{
		// The next SetValue always redraws, even with the same value.
		prevTime = -1;
	}
}
