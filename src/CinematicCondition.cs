/*
 * Base for cinematic conditions, polled through CheckCondition and reset through Init.
 */
using UnityEngine;

public abstract class CinematicCondition : MonoBehaviourExtend {

	public abstract bool CheckCondition();
	
	public virtual void Init() {}
}
