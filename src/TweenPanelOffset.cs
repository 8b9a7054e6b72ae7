using UnityEngine;

/// <summary>
/// Tweens the clip offset of the panel on this object.
/// </summary>
[AddComponentMenu("NGUI/Tween/Tween Panel Offset")]
public class TweenPanelOffset : UITweener
{
	public Vector2 from;
	public Vector2 to;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		GetComponent<UIPanel>().clipOffset = Vector2.LerpUnclamped(from, to, factor);
	}
}
