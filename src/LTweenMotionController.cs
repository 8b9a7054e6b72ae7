/*
 * Plays an LTweenMotion's tween components on a GameObject through LeanTween. StartMotion
 * schedules one delayedCall timer that fires at start and then every totalDuration, and each
 * firing launches a fresh tween for every component. The timer stays first in _tweens so
 * StopMotion can cancel everything. The tween marked as the motion's last calls EndMotion, which
 * clears the motion flag after the final repeat and invokes OnDelegateArrive once. Relative moves
 * and rotations build on a running position and rotation captured at start, so each repeat
 * continues from where the previous one ended.
 */
using UnityEngine;
using TweenComponent;
using System.Collections;
using System.Collections.Generic;

public class LTweenMotionController {

	/// <summary>
	/// Invoked at most once by EndMotion and then cleared, so callers must set it again before each
	/// start.
	/// </summary>
	public System.Action OnDelegateArrive;

	private bool _isMotion;

	private int _repeatCount;

	private LTweenMotion _lTweenMotion;

	private GameObject _lTweenObject;

	/// <summary>
	/// Index 0 is the repeat timer; later entries are the tweens launched by its latest firing.
	/// </summary>
	private List<LTDescr> _tweens = new List<LTDescr>();

	public bool IsMotion() {
		return _isMotion;
	}

	private void SetMotion(bool motion) {
		_isMotion = motion;
	}

	/// <summary>
	/// Returns false with no side effects when the motion, its last tween or the object is missing,
	/// or when a dynamic motion has no target; any running motion is stopped first.
	/// </summary>
	public bool StartMotion(LTweenMotion lTweenMotion, GameObject gameObject, LTweenDynamicTarget target = null, bool ignoreTimeScale = false) {
		if (lTweenMotion == null) {
			return false;
		}
		if (lTweenMotion.GetLastTween() == null) {
			return false;
		}
		if (gameObject == null) {
			return false;
		}
		if (lTweenMotion.dynamic && target == null) {
			return false;
		}

		if (IsMotion()) {
			StopMotion();
		}

		_repeatCount = 0;
		_lTweenMotion = lTweenMotion;
		_lTweenObject = gameObject;

		int repeat = _lTweenMotion.repeat;
		// Zero is treated as one play; -1 is passed through, and the callback's check lets every
		// firing through in that case.
		if (repeat == 0) {
			repeat = 1;
		}

		// 連続値計算のローカル変数
		var localPos = _lTweenObject.transform.position;   //位置
		var localRot = _lTweenObject.transform.rotation.eulerAngles; //回転

		// setOnCompleteOnStart makes the first round launch when the timer starts rather than
		// after totalDuration.
		var ldeltaTimer = LeanTween.delayedCall(_lTweenObject, _lTweenMotion.totalDuration, () => {
			// Counts firings; with repeat 2 the first and second rounds play and any later firing
			// does nothing.
			_repeatCount = _repeatCount + 1;
			if (_repeatCount <= repeat || repeat == -1) {
				// Returns early for a firing that arrives after StopMotion cleared the motion.
				if(_lTweenMotion == null) {
					return;
				}
				// Keeps the timer and drops the previous round's handles before adding the new
				// ones.
				var firstTween = _tweens[0];

				LTweenBase[] ltweenBases = _lTweenMotion.GetLTweens();

				_tweens.Clear();
				_tweens.Add(firstTween);

				foreach (LTweenBase ltweenBase in ltweenBases) {
					var task = PlayLeanTweenMotion(ltweenBase, _lTweenObject, target, ref localPos, ref localRot, ignoreTimeScale);

					// Only the tween LTweenMotion picked as ending last reports completion.
					if (ltweenBase == _lTweenMotion.GetLastTween()) {
						task.setOnComplete(EndMotion);
					}

					if (ignoreTimeScale) {
						task.setUseEstimatedTime(true);
					}

					if (task != null) {
						_tweens.Add(task);
					}
				}
			}
		}).setOnCompleteOnStart(true).setRepeat(repeat);

		_tweens.Add(ldeltaTimer);

		SetMotion(true);

		return true;
	}

	/// <summary>
	/// Cancels the timer and every tween of the current round so no further rounds start, and
	/// clears the motion so any late callback returns early.
	/// </summary>
	public void StopMotion() {
		foreach( var task in _tweens) {
			task.cancel();
		}
		_tweens.Clear();
		_lTweenMotion = null;

		_isMotion = false;
	}

	/// <summary>
	/// Runs when the last tween of a round finishes. With repeat 3 the flag stays set until
	/// _repeatCount reaches 3; with 0 it clears after the first round; with -1 it never clears.
	/// </summary>
	private void EndMotion() {
		if(_lTweenMotion == null) {
			return;
		}
		if (_lTweenMotion.repeat != -1) {
			if (_repeatCount >= _lTweenMotion.repeat) {
				SetMotion(false);
			}
		}

		if (OnDelegateArrive != null) {
			OnDelegateArrive();
			// Cleared after one call, so only the first arrival is reported even when the motion
			// repeats.
			OnDelegateArrive = null;
		}
	}

	// ローカル変数の自動追跡のためローカル変数自体をRefで渡したい
	private LTDescr PlayLeanTweenMotion(LTweenBase tweenBase, GameObject gameObject, LTweenDynamicTarget target, ref Vector3 localPos, ref Vector3 localRot, bool ignoreTimeScale = false) {
		// Builds one LeanTween for a component, chosen by its type tag; localPos and localRot
		// carry the running position and rotation that relative entries read and update.
		LTDescr lt = null;
		switch (tweenBase.GetType()) {
			case LTweenCompnentType.Move: {
					LTweenMove lTweenMove = (LTweenMove)tweenBase;
					// A relative move adds dest to the running position, e.g. running (1,0,0) plus
					// dest (0,2,0) moves to (1,2,0), which becomes the new running position.
					Vector3 dest = lTweenMove.dest;
					if (lTweenMove.isLocal) {
						dest = localPos + lTweenMove.dest;
						localPos = dest;
					}
					lt = LeanTween.move(gameObject, dest, lTweenMove.duration);
					lt.setEase(lTweenMove.tweenType);
					break;
				}
			case LTweenCompnentType.MoveForward: {
					LTweenMoveForward tMoveForward = (LTweenMoveForward)tweenBase;

					// Moves distance units along the object's local up axis from its current
					// transform, not from the running position.
					var headVec = gameObject.transform.position + gameObject.transform.TransformDirection(new Vector3(0f, tMoveForward.distance, 0f));
					lt = LeanTween.move(gameObject, headVec, tMoveForward.duration);
					lt.setEase(tMoveForward.tweenType);
				}
				break;
			case LTweenCompnentType.Rot: {
					LTweenRot lTweenRot = (LTweenRot)tweenBase;
					Vector3 dest = lTweenRot.dest;
					if (lTweenRot.isLocal) {
						// A relative rotation composes dest after the running rotation and stores
						// the result for the next relative entry.
						dest = (Quaternion.Euler(localRot) * Quaternion.Euler(dest)).eulerAngles;
						localRot = dest;
					}
					lt = LeanTween.rotate(gameObject, dest, lTweenRot.duration);
					lt.setEase(lTweenRot.tweenType);
					break;
				}
			case LTweenCompnentType.RotAround: {
					LTweenRotAround lTweenRotAround = (LTweenRotAround)tweenBase;
					Vector3 center = lTweenRotAround.center;
					// Updates the running rotation by the angle this tween adds around the vector
					// passed as the axis, so later relative rotations start from the rotated pose.
					if(lTweenRotAround.isLocal)	{
						Quaternion localRy0 = Quaternion.identity;
						if( gameObject.transform.parent != null ) {
							localRy0 = Quaternion.Euler(localRot) * Quaternion.Inverse(gameObject.transform.parent.rotation);
							localRot = (gameObject.transform.parent.rotation * localRy0 * Quaternion.AngleAxis(lTweenRotAround.add, center)).eulerAngles;
						} else {
							localRot = (Quaternion.Euler(localRot) * Quaternion.AngleAxis(lTweenRotAround.add, center)).eulerAngles;
						}
					} else {
						localRot = (Quaternion.Euler(localRot) * Quaternion.AngleAxis(lTweenRotAround.add, center)).eulerAngles;
					}

					if(lTweenRotAround.isLocal) {
						lt = LeanTween.rotateAroundLocal(gameObject, center, lTweenRotAround.add, lTweenRotAround.duration);
					} else {
						lt = LeanTween.rotateAround(gameObject, center, lTweenRotAround.add, lTweenRotAround.duration);
					}
					lt.setEase(lTweenRotAround.tweenType);
					break;
				}
			case LTweenCompnentType.Scale: {
					LTweenScale lTweenScale = (LTweenScale)tweenBase;
					lt = LeanTween.scale(gameObject, lTweenScale.dest, lTweenScale.duration);
					lt.setEase(lTweenScale.tweenType);
					break;
				}
			case LTweenCompnentType.Spline: {
					LTweenSpline lTweenSpline = (LTweenSpline)tweenBase;

					// Copies the points so that offsetting them below leaves the component's
					// stored paths unchanged.
					var paths = new Vector3[lTweenSpline.paths.Length];
					for (var i = 0; i < paths.Length; i++) {
						paths[i] = lTweenSpline.paths[i];
					}

					// Relative splines are offset by the object's current position, e.g. point
					// (0,1,0) from (2,0,0) becomes (2,1,0).
					if (lTweenSpline.isLocal) {
						for (var i = 0; i < paths.Length; i++) {
							paths[i] = gameObject.transform.position + paths[i];
						}
					}

					lt = LeanTween.moveSpline(gameObject, paths, lTweenSpline.duration);
					lt.setEase(lTweenSpline.tweenType);
					lt.setOrientToPath(lTweenSpline.setOrientToPath);
					break;
				}
			case LTweenCompnentType.DynamicMove: {
					if (target != null) {
						LTweenDynamicMove lTweenDynamicMove = (LTweenDynamicMove)tweenBase;

						var targetPos = target.targetPos;
						var distance = targetPos - gameObject.transform.position;
						// Duration is distance over speed, e.g. 10 units at speed 5 takes 2.
						var duration = distance.magnitude / lTweenDynamicMove.speed;

						lt = LeanTween.move(gameObject, targetPos, duration);
						lt.setEase(lTweenDynamicMove.tweenType);
					}
					break;
				}
			case LTweenCompnentType.DynamicRot: {
					if (target != null) {
						LTweenDynamicRot lTweenDynamicRot = (LTweenDynamicRot)tweenBase;

						var targetRot = target.targetPos;
						var distance = targetRot - gameObject.transform.rotation.eulerAngles;
						// targetPos is used as the Euler angles to rotate to, and the timing comes
						// from the target's angle, e.g. -90 at speed 45 gives 2.
						var duration = Mathf.Abs(target.dynamicAngle) / lTweenDynamicRot.speed;

						lt = LeanTween.rotate(gameObject, targetRot, duration);
						lt.setEase(lTweenDynamicRot.tweenType);
					}
					break;
				}
			case LTweenCompnentType.DynamicSpline: {
					if (target != null) {
						LTweenDynamicSpline lTweenDynamicSpline = (LTweenDynamicSpline)tweenBase;

						// 各Vectorは目的地に対する遷移になる
						Vector3 a = gameObject.transform.position; // Vector3 ユニットの位置
						Vector3 b = target.targetPos; // Vector3 目的地
						Vector3 gap = b - a; // 目的地がスタート位置から見てどこか
						float length = gap.magnitude; // 距離
						// Crossing with the z axis gives a direction perpendicular to both the gap
						// and z; when the gap lies along z the result is zero, so no sideways
						// offset is applied.
						Vector3 cross = Vector3.Cross(gap, new Vector3(0f, 0f, 1f)); // 外積[常に垂直XZの不定値が得られる]
						cross = cross.normalized; // 正規化

						float xBaseScaleX = lTweenDynamicSpline.xBaseScale.x;
						float xBaseScaleY = lTweenDynamicSpline.xBaseScale.y;
						float zBaseScaleX = lTweenDynamicSpline.zBaseScale.x;
						float zBaseScaleY = lTweenDynamicSpline.zBaseScale.y;

						// Offsets scale with distance and are then clamped; with the defaults and
						// length 2, crossScale is 0 clamped up to 1, and gapScale is 3*2*1=6,
						// within 2..6.
						float crossScale = Mathf.Clamp(xBaseScaleX * length * xBaseScaleY, lTweenDynamicSpline.xMinMax.x, lTweenDynamicSpline.xMinMax.y);
						float gapScale = Mathf.Clamp(zBaseScaleX * length * zBaseScaleY, lTweenDynamicSpline.zMinMax.x, lTweenDynamicSpline.zMinMax.y);

						// Sorts the component's own array in place by x so the control points
						// follow their order along the line.
						System.Array.Sort(lTweenDynamicSpline.WeightsTimeRateXZ, new WeightsTimeRateXZComparer());
						var middlenum = lTweenDynamicSpline.WeightsTimeRateXZ.Length;
						// The two extra slots at each end hold the doubled start and end, which
						// act as the spline's outer control points so the curve passes through a
						// and b.
						Vector3[] path = new Vector3[middlenum + 4]; // 参考：T. CatmullRomSpline

						// 重みづけされた直線
						for (var i = 0; i < middlenum; i++) {
							// Point i sits at fraction x along the gap, pushed sideways by y times
							// crossScale and along z by z times gapScale; with the default
							// (0.5,0,1) and a gap of (2,0,0), it is a+(1,0,6).
							Vector3 c = gap * lTweenDynamicSpline.WeightsTimeRateXZ[i].x; // 目的地ベクトル
							c.x += crossScale * lTweenDynamicSpline.WeightsTimeRateXZ[i].y * cross.x; // 4つの制御点より内側のXに配分
							c.y += crossScale * lTweenDynamicSpline.WeightsTimeRateXZ[i].y * cross.y; // Yに配分
							c.z += gapScale * lTweenDynamicSpline.WeightsTimeRateXZ[i].z; // Zに配分
							path[i + 2] = a + c; // 重みづけ
						}

						// 値がリストの最初と最後と重複した制御点を追加
						path[0] = a; // 前の制御点
						path[1] = a; // 一番最初の位置
						path[path.Length - 2] = b; // 一番最後の位置
						path[path.Length - 1] = b; // 後の制御点

						// Timed by the straight-line length, not by the curve's length.
						float duration = length / lTweenDynamicSpline.speed; // lengthの距離をspeedで移動

						lt = LeanTween.moveSpline(gameObject, path, duration);
						lt.setEase(lTweenDynamicSpline.tweenType);
						lt.setOrientToPath(lTweenDynamicSpline.setOrientToPath);

						// Hands the built path to the component so its gizmo draws the latest
						// curve.
						lTweenDynamicSpline.SetDebugSpline(new LTSpline(path));
					}
				}
				break;
		}

		if (tweenBase.delay != 0f) {
			lt.setDelay(tweenBase.delay);
		}

		if (ignoreTimeScale) {
			lt.setUseEstimatedTime(true);
		}

		return lt;
	}

	/// <summary>
	/// Orders entries by x only; values equal under Mathf.Approximately compare as equal, so their
	/// relative order after the sort is not fixed.
	/// </summary>
	public class WeightsTimeRateXZComparer : IComparer<Vector3> {
		public int Compare(Vector3 x, Vector3 y) {
			if (Mathf.Approximately(x.x, y.x)) {
				return 0;
			} else {
				if (x.x > y.x)
					return 1;
				return -1;
			}
		}
	}
}
