using UnityEngine;

/// <summary>
/// Tweens the clip offset of the panel on this object.
/// </summary>
[AddComponentMenu("NGUI/Tween/Tween Panel Offset")]
public class TweenPanelOffset : UITweener
{
	public Vector2 from;
	public Vector2 to;

	private UIPanel _panel;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		if (null == _panel)
		{
			_panel = GetComponent<UIPanel>();
			if (null == _panel)
			{
				enabled = false;
				return;
			}
		}
		_panel.clipOffset = Vector2.LerpUnclamped(from, to, factor);
	}
}
