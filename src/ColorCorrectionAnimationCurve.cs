/*
 * Serializable color-correction settings: fade-in and fade-out curves, saturation and mode,
 * per-channel and depth curves, a z curve, and key and target colors for selective correction.
 */
using System;
using UnityEngine;
[Serializable]
public class ColorCorrectionAnimationCurve
{
	public AnimationCurve fadeInGraph;
	public AnimationCurve fadeOutGraph;
	public float saturation;
	public ColorCorrectionMode colorCorrentionMode;

	public AnimationCurve red;
	public AnimationCurve green;
	public AnimationCurve blue;
	public AnimationCurve red_depth;
	public AnimationCurve green_depth;
	public AnimationCurve blue_depth;

	public AnimationCurve zCurve;
	public bool selective;
	public Color key;
	public Color target;
}
