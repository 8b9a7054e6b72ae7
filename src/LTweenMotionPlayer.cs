/*
 * Plays a prefab motion on this component's GameObject through an LTweenMotionController. Play
 * instantiates the prefab, scales a dynamic motion's speed and starts it toward targetPos. Stop
 * cancels the motion and hides the instance, and OnDestroy destroys it.
 */
using UnityEngine;
using System.Collections;

public class LTweenMotionPlayer : MonoBehaviourExtend {

	public bool playOnStart;

	public GameObject pfMotion;

	private GameObject instantiateMotion;

	private LTweenMotion motion;

	public Vector3 targetPos;
	public bool useRelativeSpeed;
	public float timeForArrival;

	public System.Action OnDelegateArrive;

	private LTweenMotionController _lTweenMotionController = new LTweenMotionController();

	private float _originSpeed;

	private float aniStartTime;

	public void Start() {
		if(playOnStart) {
			Play();
		}
	}

	/// <summary>
	/// speedWeight multiplies the speed recorded at instantiation, so repeated plays don't
	/// compound; instantiate set to false reuses the existing instance when there is one.
	/// </summary>
	public void Play(float speedWeight = 1f, bool instantiate = true) {
		if (motion == null) {
			instantiate = true;
		}

		if (instantiate) {
			if(instantiateMotion) {
				ProjectA.Util.Destroy(instantiateMotion);
			}
			instantiateMotion = GameObject.Instantiate(pfMotion);
			motion = instantiateMotion.GetComponent<LTweenMotion>();
			motion.Init();

			if(motion.dynamic) {
				LTweenDynamic lTweenDynamic = (LTweenDynamic)motion.GetLastTween();

				if(useRelativeSpeed) {
					// Sets speed so the straight trip takes timeForArrival, e.g. 12 units in 3
					// gives speed 4.
					lTweenDynamic.speed = (targetPos - this.transform.position).magnitude / timeForArrival;
				}

				_originSpeed = lTweenDynamic.speed;
			}
		} else if (motion == null) {
			return;
		}

		LTweenDynamicTarget ltdt = new LTweenDynamicTarget(targetPos);

		if (motion != null) {
			// Passed again on each play because the controller clears the callback after one
			// arrival.
			_lTweenMotionController.OnDelegateArrive = OnDelegateArrive;
			if(instantiateMotion != null) {
				instantiateMotion.gameObject.SetActive(true);
			}
			if(motion.dynamic) {
				LTweenDynamic lTweenDynamic = (LTweenDynamic)motion.GetLastTween();
				if (lTweenDynamic != null) {
					lTweenDynamic.speed = _originSpeed * speedWeight;
				}
				_lTweenMotionController.StartMotion(motion, this.gameObject, ltdt);
			} else {
				_lTweenMotionController.StartMotion(motion, this.gameObject);
			}

		}
	}

	public void DelayedPlay(float time) {
		StartCoroutine(WaitAndPlay(time));
	}

	/// <summary>
	/// WaitForSeconds uses scaled time, so a zero timeScale holds the play back.
	/// </summary>
	private IEnumerator WaitAndPlay(float time) {
		yield return new WaitForSeconds(time);
		Play();
	}

	/// <summary>
	/// Cancels only while a motion runs, then deactivates the instance; a later Play reactivates
	/// it.
	/// </summary>
	public void Stop() {
		if(_lTweenMotionController.IsMotion()) {
			_lTweenMotionController.StopMotion();
		}
		if(instantiateMotion != null) {
			instantiateMotion.gameObject.SetActive(false);
		}
	}

	public void OnDestroy() {
		if(instantiateMotion) {
			ProjectA.Util.Destroy(instantiateMotion);
		}
	}

	public void OnAniStart() {
		aniStartTime = Time.realtimeSinceStartup;
	}

	public void OnAniBlackBegin() {
	}

	public void OnAniEnd() {
	}

}
