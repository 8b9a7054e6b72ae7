/*
 * Base tween component that holds a start delay and a component type tag.
 */
using UnityEngine;
using TweenComponent;

public class LTweenBase : MonoBehaviourExtend {

	public float delay;


	public virtual LTweenCompnentType GetType() {
		return LTweenCompnentType.None;
	}
}
