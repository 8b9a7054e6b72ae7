/*
 * Static tween that moves distance units along the object's local up axis, with easing.
 */
using UnityEngine;
using TweenComponent;

public class LTweenMoveForward : LTweenStatic {

	public LeanTweenType tweenType;

	public float distance;


	public override LTweenCompnentType GetType() {
		return LTweenCompnentType.MoveForward;
	}
}
