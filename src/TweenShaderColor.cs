using UnityEngine;

/// <summary>
/// Tweens a colour property of the renderer's material (its own instance).
/// </summary>
[AddComponentMenu("NGUI/Tween/Tween Shader Color")]
public class TweenShaderColor : UITweener
{
	public string propertyName = "_Color";
	public Color from = Color.white;
	public Color to = Color.white;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		GetComponent<Renderer>().material.SetColor(propertyName, Color.LerpUnclamped(from, to, factor));
	}
}
