/*
 * Dynamic tween tag for a straight eased move to a target at constant speed.
 */
using UnityEngine;
using TweenComponent;

public class LTweenDynamicMove : LTweenDynamic {

	public LeanTweenType tweenType;

	public override LTweenCompnentType GetType() {
		return LTweenCompnentType.DynamicMove;
	}
}
