/*
 * Collects a motion's tween components at Awake and picks the one that ends the motion. For a
 * dynamic motion that is its single LTweenDynamic; otherwise it is the LTweenStatic with the
 * largest delay plus duration.
 */
using UnityEngine;

public class LTweenMotion : MonoBehaviourExtend {

	public bool dynamic;

	public float totalDuration;

	/// <summary>
	/// Read by the controller as a play count: 0 plays once and -1 repeats without end.
	/// </summary>
	public int repeat = 0;

	private bool _init;

	private LTweenBase _lastTween;

	private LTweenBase[] _ltweenbaseArray;

	public LTweenBase GetLastTween() {
		return _lastTween;
	}

	public LTweenBase[] GetLTweens() {
		return _ltweenbaseArray;
	}

	public void Init() {
		if(dynamic) {
			_ltweenbaseArray = new LTweenBase[1];
			LTweenDynamic dynamicTween = base.GetComponent<LTweenDynamic>();
			_ltweenbaseArray[0] = dynamicTween;
			if(_ltweenbaseArray[0] != null) {
				_lastTween = _ltweenbaseArray[0];
			}
		} else {
			_ltweenbaseArray = base.GetComponents<LTweenStatic>();
			// Starts below zero so even a tween with zero delay and duration gets picked; on a tie
			// the earlier component is kept, e.g. two tweens ending at 2 keep the first.
			float maxTime = -1f;
			for(int i = 0 ; i < _ltweenbaseArray.Length ; i++) {
				LTweenBase ltweenBase = _ltweenbaseArray[i];
				LTweenStatic lTweenStatic = ltweenBase as LTweenStatic;
				if(lTweenStatic.delay + lTweenStatic.duration > maxTime) {
					_lastTween = lTweenStatic;
					maxTime = lTweenStatic.delay + lTweenStatic.duration;
				}
			}
		}
		_init = true;
	}

	public void Awake() {
		Init();
	}

}
