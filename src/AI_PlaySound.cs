/*
 * Plays a sound effect at the configured volume when started and completes once duration seconds
 * have passed.
 */
using UnityEngine;

public class AI_PlaySound : AI_Base {
	public string soundName;

	public SoundParamData SoundParamData;

	public float duration;

	private SoundInfo soundInfo;

	public override void PlayAI()
	{
		base.PlayAI();

		// The SoundInfo is created on the first play only, so soundName is read just once.
		if(soundInfo == null)
		{
			soundInfo = new SoundInfo(soundName);
		}

		if (soundInfo != null) {
			Singleton<SoundManager>.Instance.PlaySE(soundInfo.GetID(), SoundParamData.volume);
		}
	}

	public override void UpdateAI(float deltaTime)
	{
		if(!IsPlayAI())
		{
			return;
		}
		
		_elpasedTime += deltaTime;
		if(_elpasedTime >= duration)
		{
			SetCompleteAI();
		}
	}
}
