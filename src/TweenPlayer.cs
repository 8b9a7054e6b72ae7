/*
 * On enable, optionally rewinds and replays a tweener, using one on the same object when none is
 * assigned.
 */
using UnityEngine;

public class TweenPlayer : MonoBehaviour {
	public bool		enablePlay;
	public bool		resetToBeginning;
	public UITweener tweenTarget;
	
	void Awake()
	{
		if (null == tweenTarget)
		{
			tweenTarget = GetComponent<UITweener>();
		}
	}
	
	void OnEnable()
	{
		if (!enablePlay || null == tweenTarget)
		{
			return;
		}
		
		if (resetToBeginning)
		{
			tweenTarget.ResetToBeginning();
		}
		tweenTarget.PlayForward(0f);
	}
}
