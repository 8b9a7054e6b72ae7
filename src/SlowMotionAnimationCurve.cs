/*
 * Serializable fade-in and fade-out curves for the camera and for time scale.
 */
using System;
using UnityEngine;
[Serializable]
public class SlowMotionAnimationCurve
{
	public AnimationCurve cameraFadeInCurve;
	public AnimationCurve cameraFadeOutCurve;
	public AnimationCurve timeScaleFadeInCurve;
	public AnimationCurve timeScaleFadeOutCurve;
}
