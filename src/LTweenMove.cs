/*
 * Static tween to a position, either absolute or offset from the running position when isLocal is
 * set.
 */
using UnityEngine;
using TweenComponent;

public class LTweenMove : LTweenStatic {

	public bool isLocal;

	public LeanTweenType tweenType;

	public Vector3 dest;


	public override LTweenCompnentType GetType() {
		return LTweenCompnentType.Move;
	}
}
