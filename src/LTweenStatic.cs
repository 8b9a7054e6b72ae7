/*
 * Base for fixed-duration tweens, used to find the tween that ends a motion.
 */
using UnityEngine;
using TweenComponent;

public class LTweenStatic : LTweenBase {

	public float duration;

	public override LTweenCompnentType GetType() {
		return LTweenCompnentType.Static;
	}
}
