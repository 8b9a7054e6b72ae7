/*
 * Goal for a dynamic tween: a target position and the angle used to time rotations.
 */
using UnityEngine;

public class LTweenDynamicTarget {

	public Vector3 targetPos;

	public float dynamicAngle;

	public LTweenDynamicTarget(Vector3 target, float angle = 0f) {
		targetPos = target;
		dynamicAngle = angle;
	}
}
