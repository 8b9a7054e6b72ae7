/*
 * Counts registered objects; delay grows with the count, so 3 registrants at 0.5 give a delay of
 * 1.5.
 */
using UnityEngine;

public class TweenDelayContainer : MonoBehaviour {
	int count;
	
	public float tweenDelay = 0.5f;
	
	public void Add()
	{
		++count;
	}
	
	public void Del()
	{
		count = ProjectA.Util.MinusToZero(count-1);
	}
	
	public float delay
	{
		get { return count*tweenDelay; }
	}
}
