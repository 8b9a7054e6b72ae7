/*
 * Settings for a curved path to a target: each WeightsTimeRateXZ entry adds one middle control
 * point, and the scale and clamp pairs size its sideways and z offsets.
 */
using UnityEngine;
using TweenComponent;

public class LTweenDynamicSpline : LTweenDynamic {

	public LeanTweenType tweenType;

	public bool setOrientToPath;

	public Vector3[] WeightsTimeRateXZ = new Vector3[] { new Vector3(0.5f, 0f, 1f) }; 
	public Vector2 xBaseScale = new Vector2(0f, 1f);
	public Vector2 zBaseScale = new Vector2(3f, 1f);
	public Vector2 xMinMax = new Vector2(1f, 2f); 
	public Vector2 zMinMax = new Vector2(2f, 6f);


	public override LTweenCompnentType GetType() {
		return LTweenCompnentType.DynamicSpline;
	}
}
