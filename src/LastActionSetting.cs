/*
 * Serializable time-scale, zoom and slow-motion durations, and the zoom-in field of view.
 */
using System;

[Serializable]
public class LastActionSetting
{
    public float startTimeScale;
	public float zoomInTimeScale;
	public float zoomInDuration;
	public float slowDuration;
	public float zoomOutDuration;
	public float zoomInFov;
}
