/*
 * Dynamic tween tag for an eased rotation toward a target, timed by angle over speed.
 */
using UnityEngine;
using TweenComponent;

public class LTweenDynamicRot : LTweenDynamic {

	public LeanTweenType tweenType;


	public override LTweenCompnentType GetType() {
		return LTweenCompnentType.DynamicRot;
	}
}
