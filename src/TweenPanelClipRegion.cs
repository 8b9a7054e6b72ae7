using UnityEngine;

/// <summary>
/// Tweens the base clip region (centre x, y and size z, w) of the panel on this object.
/// </summary>
[AddComponentMenu("NGUI/Tween/Tween Panel Clip Region")]
public class TweenPanelClipRegion : UITweener
{
	public Vector4 from;
	public Vector4 to;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		GetComponent<UIPanel>().baseClipRegion = Vector4.LerpUnclamped(from, to, factor);
	}
}
