/*
 * Steps a blur value toward the target to at speed units per unscaled second and writes it as
 * _Amount to the texture's material and, when present, its draw call's dynamic material. The
 * caller owns the current value: Update takes it and returns the new one, and sets blurState to
 * None once the target is reached, which freezes later calls.
 */
using UnityEngine;

public class UITextureBlur
{
	public UITexture texture;
	public float speed;
	public float to;
	public FrameDataTalk.EffectState blurState;
	public void SetInitialBlur(float blur)
	{
		if (null != this.texture.material)
		{
			this.texture.material.SetFloat("_Amount", blur);
		}
		if (null != this.texture.drawCall && null != this.texture.drawCall.dynamicMaterial)
		{
			this.texture.drawCall.dynamicMaterial.SetFloat("_Amount", blur);
			if (null != this.texture.material)
			{
				this.texture.material.SetFloat("_Amount", blur);
			}
		}
	}
	public float Update(float blur)
	{
		if (this.blurState == FrameDataTalk.EffectState.None)
		{
			return blur;
		}
		if (null == this.texture.material)
		{
			return blur;
		}
		switch (this.blurState)
		{
		case FrameDataTalk.EffectState.Increase:
			// Example: blur 0, speed 2 and delta 0.1 give 0.2; once the value meets or passes to,
			// it snaps to to and the state ends.
			blur += this.speed * TimeManager.GetUnscaledDeltaTime();
			if (blur >= this.to)
			{
				blur = this.to;
				this.blurState = FrameDataTalk.EffectState.None;
			}
			break;
		case FrameDataTalk.EffectState.Decrease:
			blur -= this.speed * TimeManager.GetUnscaledDeltaTime();
			if (blur <= this.to)
			{
				blur = this.to;
				this.blurState = FrameDataTalk.EffectState.None;
			}
			break;
		}
		this.texture.material.SetFloat("_Amount", blur);
		if (null != this.texture.drawCall && null != this.texture.drawCall.dynamicMaterial)
		{
			this.texture.drawCall.dynamicMaterial.SetFloat("_Amount", blur);
		}
		return blur;
	}
}
