/*
 * Eases the unit from its start position to a destination, given either as a world point or as an
 * offset. The move takes distance divided by speed seconds along the chosen Interpolate curve.
 */
using UnityEngine;

public class AI_Transform_EaseType : AI_Animation {
	public EAITransformDestPosType destPosType;
	public Vector3 destPos;
	public Interpolate.EaseType transEaseType;
	public float speed;

	private Interpolate.Function transEaseFunction;
	private Vector3 startPos;
	private Vector3 distPos;
	private float posDuration;

	public override void PlayAI()
	{
		transEaseFunction = Interpolate.Ease(transEaseType);
		startPos = _unit.transform.position;
		if(destPosType == EAITransformDestPosType.World)
		{
			// World mode turns the destination into an offset from the start, so both modes store
			// the distance to travel.
			distPos = destPos - startPos;
		}
		else if(destPosType == EAITransformDestPosType.Local)
		{
			distPos = destPos;
		}

		if(speed == 0)
		{
			// A speed of 0 gives zero duration, so the first update jumps to the end. As an
			// example, a 6-unit move at speed 2 takes 3 seconds.
			posDuration = 0;
		}
		else
		{
			posDuration = distPos.magnitude / speed;
		}
		base.PlayAI();
	}

	public override void UpdateAI(float deltaTime)
	{
		_elpasedTime += deltaTime;
		if(_elpasedTime < posDuration)
		{
			_unit.transform.position = Interpolate.Ease(transEaseFunction, startPos, distPos, _elpasedTime, posDuration);
		}
		else
		{
			_unit.transform.position = Interpolate.Ease(transEaseFunction, startPos, distPos, 1, 1);
			// Only _isCompleteAI is set here, so the play flag stays on and Moving is not reset.
			_isCompleteAI = true;
		}
	}
}
