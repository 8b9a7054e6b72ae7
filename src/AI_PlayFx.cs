/*
 * Plays a named effect on the unit when started and completes once duration seconds have passed.
 */
using UnityEngine;

public class AI_PlayFx : AI_Base {
	public string fxName;
	public FxParamData fxParamData;
	public float duration;

	private FxInfo fxInfo;

	public override void PlayAI()
	{
		base.PlayAI();

		// The FxInfo is built on the first play and reused afterwards, so fxName is read only
		// once.
		if(fxInfo == null)
		{
			fxInfo = new FxInfo(fxName);
		}

		if (fxInfo != null) {
			Singleton<FxManager>.Instance.PlayFx(fxInfo, _unit, fxParamData);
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
