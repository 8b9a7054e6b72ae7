/*
 * Moves its object along a Bezier curve through the points in pList over duration seconds, eased
 * by easeType. Play snapshots the points and starts the tween. Update positions the object each
 * frame. Finished disables the component, calls OnFinishedEvent and can destroy the object.
 */
using UnityEngine;
using System.Collections.Generic;

public class TweenBezier : MonoBehaviourExtend {

	public List<Vector3>	pList;
	public float duration = 1.0f;
	public bool isLocalTranslate = false;

	public bool isFinisheRemoveObject = false;
	public float removeObjectDelay = 0;

    public System.Action<GameObject> OnFinishedEvent;

	public Interpolate.EaseType easeType = Interpolate.EaseType.EaseInExpo;
	public Interpolate.Function ease;

	Vector3[] pArrayClone;
	float elapsedTime = 0;
	bool playing = false;

	//-----------------------------------------------------
	void Start () {
		// The easing function is built once in Start from easeType, so changing easeType later has
		// no effect.
		ease = Interpolate.Ease(easeType);
	}
	//-----------------------------------------------------
	void Update () {
		if(false == playing)
			return;
			
		if (isLocalTranslate)
		{
			// Position is set before elapsedTime advances, so the first frame samples the start of
			// the curve.
			trans.localPosition = Interpolate.Bezier(ease, pArrayClone, elapsedTime, duration);
		}
		else
		{
			trans.position = Interpolate.Bezier(ease, pArrayClone, elapsedTime, duration);
		}
		
		elapsedTime += TimeManager.GetDeltaTime();
		if(elapsedTime > duration){
			Finished();
		}
	}
	//-----------------------------------------------------
	public void Play()
	{
		playing = true;
		elapsedTime = 0;
		// Copies the list so edits to pList during playback do not change the running curve.
		pArrayClone = pList.ToArray();
		this.enabled = true;
	}
	//-----------------------------------------------------
	void Finished()
	{
		// Disabling stops Update, while playing stays true until the next Play.
		this.enabled = false;
		
		if(OnFinishedEvent != null)
			OnFinishedEvent(this.gameObject);
			
		if(isFinisheRemoveObject)
		{
			if(removeObjectDelay <= 0)
				Object.Destroy(gameObject);
			else 
				Object.Destroy(gameObject, removeObjectDelay);
		}
	}
}
