/*
 * Base for tweens whose duration comes from speed; it can also draw, as red gizmos, a spline
 * handed to it for debugging.
 */
using UnityEngine;
using TweenComponent;

//参考：LeanTweenで滑らかにレールを描く
public class LTweenDynamic : LTweenBase {

	public float speed = 1f;


	// Debug Spline Sprites ------------------------------
	private LTSpline cr;

	public void SetDebugSpline(LTSpline sp) {
		cr = sp;
	}

	void OnDrawGizmos() {
		if(cr == null) {
			return;
		}
		Gizmos.color = Color.red;
		if(cr != null) {
			cr.gizmoDraw();
		}
	}

	public override LTweenCompnentType GetType() {
		return LTweenCompnentType.Dynamic;
	}
}
