/*
 * Drives effects on the main camera: a zoom that moves the camera's parent while tweening field of
 * view, time scale and optional colour correction; a random positional shake; standalone
 * colour-correction fades; and a blur ramp. Awake caches Camera.main, its parent as the zoom
 * transform and a ColorCorrectionCurves component, and the effects work through those cached
 * references, so Awake must run first. Zoom tweens are LeanTween descriptors collected in
 * _zoomInOutLTDescrList so that ResetCamera or a forced PlayZoom can cancel them together. The
 * flags _zooming, _isColorCorrection and _zoomColorCorrection gate re-entry between the effects.
 */
using System.Collections;
using System.Collections.Generic;
using ProjectA;
using UnityEngine;
using UnityStandardAssets.ImageEffects;

public class CameraManager : Singleton<CameraManager> {

	[SerializeField]
	protected ColorCorrectionCurves 	_colorCorrectionCurves = null;
	[HideInInspector]
	public ColorCorrectionAnimationCurve[]	colorCorrectionCurve;
	/// <summary>
	/// Shake envelopes indexed by PlayShake; each is sampled at elapsed/duration, from 0 to 1, and
	/// scales the random offset, so a curve ending at 0 lets the shake settle before the position
	/// is reset.
	/// </summary>
	public AnimationCurve[] shakeCurve;
	[HideInInspector]
    public AnimationCurve[] cameraMotionCurve;
	/// <summary>
	/// Slow motion presets; an index at or beyond Length makes _ZoomInOutTimeScale exit before any
	/// tween starts. Each preset's camera fade curves ease the move and field of view, and its time
	/// scale curves ease the slow motion.
	/// </summary>
	public SlowMotionAnimationCurve[] slowMotionCurve;
    public LastActionSetting lastActionSetting;

	/// <summary>
	/// Parent of the game camera; zoom moves this parent while shake offsets the camera's own local
	/// position, so the two effects write different transforms.
	/// </summary>
	private Transform 	_zoomTrans = null;
	private Camera 		_gameCamera = null;
	/// <summary>
	/// Unscaled seconds spent in the zoom's hold phase; cleared on entry to the zoom coroutine and
	/// by PlayZoom when zoomTimeReset is set.
	/// </summary>
	private float 		_zoomElapsedTime = 0f;

	/// <summary>
	/// Set from the start of the zoom's tweens until the coroutine finishes; PlayZoom refuses a new
	/// zoom while it is set unless forced.
	/// </summary>
	private bool 		_zooming = false;
	/// <summary>
	/// Set while any colour correction runs, zoom-driven or standalone; PlayColorCorrection refuses
	/// to start while it is set.
	/// </summary>
	private bool 		_isColorCorrection = false;
	/// <summary>
	/// Set by StopColorCorrection and polled in the hold phase of _PlayColorCorrection to skip
	/// ahead to the fade out.
	/// </summary>
	private bool 		_stopColorCorrection = false;
	/// <summary>
	/// Marks that the zoom owns the colour correction; its mix callbacks write only while set, so
	/// clearing it hands control to a standalone fade.
	/// </summary>
	private bool 		_zoomColorCorrection = false;

    private LTweenMotionController _lTweenMotionController = new LTweenMotionController();

    /// <summary>
    /// Handle of the running zoom coroutine, nulled when it finishes, so a forced PlayZoom only
    /// stops a zoom that is still live.
    /// </summary>
    public Coroutine _zoomInOutCoroutine = null;
    private Coroutine _colorCorrectionCoroutine = null;

    /// <summary>
    /// Every tween the current zoom starts, kept so all can be cancelled together; cleared when the
    /// zoom ends.
    /// </summary>
    public List<LTDescr> _zoomInOutLTDescrList = new List<LTDescr>();

    public delegate void ZoomInOutComplete();

    /// <summary>
    /// Raised once the zoom-out movement completes, before the time scale is reset and the zoom
    /// flags are cleared.
    /// </summary>
    public event ZoomInOutComplete zoomInOutComplete;

    /// <summary>
    /// Camera 의 모든 효과 초기화
    /// </summary>
	public void ResetCamera() {
		{	// Stop Coroutine
			// StopAllCoroutines ends zoom, shake, colour-correction and blur coroutines, but the
			// LeanTween tweens run outside this component, so they are cancelled separately below
			// or their callbacks would keep writing field of view, time scale and mix.
			StopAllCoroutines();
			_zoomInOutCoroutine = null;
			_colorCorrectionCoroutine = null;
			for (int i = 0; i < _zoomInOutLTDescrList.Count; i++) {
				if (_zoomInOutLTDescrList[i] != null) {
					_zoomInOutLTDescrList[i].cancel();
				}
			}
			_zoomInOutLTDescrList.Clear();
			_zoomColorCorrection = false;
		}

		// Restores defaults: a 60 degree field of view, the zoom parent at its fixed position, and
		// the camera with no local offset or rotation, which also removes any shake offset.
		_gameCamera.fieldOfView = 60;
		_zoomTrans.position = new Vector3(0, 0, -11.0853f);
		_gameCamera.transform.localPosition = Vector3.zero;
		_gameCamera.transform.localRotation = Quaternion.identity;
		_colorCorrectionCurves.enabled = false;

		// Stopped coroutines never reach their own clean-up code, so their flags are cleared here
		// instead.
		_zooming = false;
		IsShaking = false;
		_isColorCorrection = false;
		_stopColorCorrection = false;

		EnableBlur(false);
	}

	public Camera GetGameCamera() {
		return _gameCamera;
	}

    /// <summary>
    /// If there is no main camera, _zoomTrans and the colour-correction component stay null.
    /// </summary>
    private void Awake() {
		base.Awake();

		_gameCamera = Camera.main;

		IsShaking = false;
		if (_gameCamera != null) {
			_zoomTrans = _gameCamera.transform.parent;
			// GetOrAddComponent makes sure the image effect exists on the camera, whether or not
			// the scene already had one.
			_colorCorrectionCurves = _gameCamera.GetOrAddComponent<ColorCorrectionCurves>();
		}
	}

    public bool IsShaking { get; set; }

	/// <summary>
	/// Returns 2·d·tan(fov/2); for a 60 degree field of view at distance 10 that is 2·10·tan(30°),
	/// about 11.55.
	/// </summary>
	public float FrustumHeightAtDistance(float distance)
	{
	    return 2.0f * distance * Mathf.Tan (_gameCamera.fieldOfView * 0.5f * Mathf.Deg2Rad);
	}

	/// <summary>
	/// Inverse of FrustumHeightAtDistance: 2·atan(h/(2d)) in degrees, so height 11.55 at distance
	/// 10 gives back about 60.
	/// </summary>
	public float FOVForHeightAndDistance(float height, float distance)
	{
		return 2.0f * Mathf.Atan (height * 0.5f / distance) * Mathf.Rad2Deg;
	}

    /// <summary>
    /// 화면 zoom in, out 연출을 실행한다.
    /// </summary>
    public IEnumerator _ZoomInOutTimeScale(int slowMotionCurveIdx,
        Vector3 zoomInPos, float zoomInDuration, float zoomInFov,
        Vector3 zoomOutPos, float zoomOutDuration, float zoomOutFov,
        float timeScaleDuration, float timeScale, bool colorCorrection, int colorCorrectionCurveIdx) {
        // Cleared before the guard, so a call rejected because a zoom is running still restarts
        // that zoom's hold timer.
        _zoomElapsedTime = 0f;

        if (_zooming) {
            yield break;
        }

        SlowMotionAnimationCurve slowMotionAnimCurve = null;
        // An index past the preset array, or a null entry, ends the coroutine before _zooming is
        // set, leaving the camera untouched.
        if (slowMotionCurve.Length > slowMotionCurveIdx) {
            slowMotionAnimCurve = slowMotionCurve[slowMotionCurveIdx];
        }
        if (slowMotionAnimCurve == null) {
            yield break;
        }

        _zooming = true;

        var curve = AnimationCurve.Linear(0, 0, 1, 1);

        // 카메라를 이동시킨다.
        bool zoomInCheck = false;
        // setUseEstimatedTime(true) runs the tweens on real time, so the slow motion they create
        // doesn't slow them; this move's completion flag ends the zoom-in phase.
        LTDescr zoomInLT = LeanTween.move(_gameCamera.transform.parent.gameObject, zoomInPos, zoomInDuration)
            .setEase(slowMotionAnimCurve.cameraFadeInCurve).setUseEstimatedTime(true).setOnComplete(() => { zoomInCheck = true; });
        _zoomInOutLTDescrList.Add(zoomInLT);

        // 카메라 줌을 이동시킨다.
        LTDescr zoomInFovLT = LeanTween.value(_gameCamera.gameObject, _gameCamera.fieldOfView, zoomInFov, zoomInDuration)
            .setOnUpdate((float val) => {
			_gameCamera.fieldOfView = val;
				});
        // The field of view tween starts from whatever value the camera has now, so a zoom started
        // mid-effect doesn't jump.
        zoomInFovLT.setEase(slowMotionAnimCurve.cameraFadeInCurve);
        zoomInFovLT.setUseEstimatedTime(true);
        _zoomInOutLTDescrList.Add(zoomInFovLT);

        // 타임 스케일을 조정 한다.
        int timeKey = 0;
        // Each frame releases the previous TimeManager key and registers a new one for val; when
        // val is nearly 1 it writes normal time directly and keeps key 0 so nothing stays held.
        // Going from 1 to 0.3, successive frames hold keys for values such as 0.8, 0.5 and 0.3,
        // each replacing the last.
        LTDescr timeScaleInLT = LeanTween.value(_gameCamera.gameObject, Time.timeScale, timeScale, zoomInDuration).setOnUpdate((float val) => {
                                    if (timeKey != 0) {
                                        Singleton<TimeManager>.Instance.ReleaseTimeScale(timeKey);
                                    }
                                    if (MathUtil.NearlyEqual(1f, val)) {
                                        Time.timeScale = 1f;
                                        Time.fixedDeltaTime = TimeManager.fixedTimeStep;
                                        timeKey = 0;
                                    }
                                    else {
                                        timeKey = Singleton<TimeManager>.Instance.SetTimeScale(val);
                                    }
                                });
        timeScaleInLT.setEase(slowMotionAnimCurve.timeScaleFadeInCurve);
        timeScaleInLT.setUseEstimatedTime(true);
        _zoomInOutLTDescrList.Add(timeScaleInLT);

        // 색보정
        if (colorCorrection) {
            // SetColorCorrectionCurve applies the preset at mix 0 before enabling, then the tween
            // ramps mix through fadeInGraph over zoomInDuration.
            _isColorCorrection = true;
            _zoomColorCorrection = true;
            SetColorCorrectionCurve(colorCorrectionCurveIdx);
            _colorCorrectionCurves.enabled = true;
			LTDescr ltColorCorrectionDescr = LeanTween.value(_gameCamera.gameObject, 0, 1, zoomInDuration).setOnUpdate(
				(float val) => {
                    // The length check keeps the lookup in range, and the ownership flag lets
                    // RePlayColorCorrection or the zoom's end take the mix away from this
                    // callback.
                    if (_zoomColorCorrection && colorCorrectionCurveIdx < colorCorrectionCurve.Length) {
                        _colorCorrectionCurves.mix = colorCorrectionCurve[colorCorrectionCurveIdx].fadeInGraph.Evaluate(val);
                    }
				});
            ltColorCorrectionDescr.setEase(LeanTweenType.linear);
            ltColorCorrectionDescr.setUseEstimatedTime(true);
            _zoomInOutLTDescrList.Add(ltColorCorrectionDescr);
        }

        // 확대.
		while (!zoomInCheck) {
            // Waiting for FreezeTimeScale delays only this coroutine's phases, not the tweens
            // already started.
            while (Singleton<PlayDataManager>.Instance.FreezeTimeScale) {
                yield return null;
            }
            yield return null;
		}

        // 두변째 실행부
        Singleton<TimeManager>.Instance.ReleaseTimeScale(timeKey);     // 도달하는 순간 기존 값 반환.
        // Once zoom-in completes, the tween's last key is released and the target time scale is
        // registered once so it holds through the hold phase; a target nearly 1 writes normal time
        // instead.
        if (MathUtil.NearlyEqual(1f, timeScale)) {
            Time.timeScale = 1f;
            Time.fixedDeltaTime = TimeManager.fixedTimeStep;
            timeKey = 0;
        }
        else {
            timeKey = Singleton<TimeManager>.Instance.SetTimeScale(timeScale);  // 확대시 적용된 timeScale 지속 시간
        }

        // 실행.
        while (_zoomElapsedTime < timeScaleDuration) {
            while (Singleton<PlayDataManager>.Instance.FreezeTimeScale) {
                yield return null;
            }
            yield return null;
            // The hold counts unscaled seconds after each frame, so timeScaleDuration is real
            // time: 0.5 at a time scale of 0.2 still lasts about half a real second. Resetting
            // _zoomElapsedTime from PlayZoom lengthens the hold.
            _zoomElapsedTime += TimeManager.GetUnscaledDeltaTime();
        }


        // 3번째 실행부
        bool zoomOutCheck = false;
        // 카메라를 이동시킨다.
        LTDescr zoomOutLT = LeanTween.move(_gameCamera.transform.parent.gameObject, zoomOutPos, zoomOutDuration)
            .setEase(slowMotionAnimCurve.cameraFadeOutCurve).setUseEstimatedTime(true).setOnComplete(()=> { zoomOutCheck = true; });
        // Zoom out mirrors zoom in with the fade-out curves; its completion flag ends the wait
        // below.
        _zoomInOutLTDescrList.Add(zoomOutLT);
        // 카메라 줌을 이동시킨다.
        LTDescr zoomOutFovLT = LeanTween.value(_gameCamera.gameObject, _gameCamera.fieldOfView, zoomOutFov, zoomOutDuration)
			.setOnUpdate((float val) => {
			_gameCamera.fieldOfView = val;
				});
        zoomOutFovLT.setEase(slowMotionAnimCurve.cameraFadeOutCurve);
        zoomOutFovLT.setUseEstimatedTime(true);
        _zoomInOutLTDescrList.Add(zoomOutFovLT);

        // 색보정 Off
        if (colorCorrection) {
            // Mix runs from 1 to 0 through fadeOutGraph over the zoom-out duration.
            LTDescr ltColorCorrectionDescr = LeanTween.value(_gameCamera.gameObject, 1, 0, zoomOutDuration).setOnUpdate(
                (float val) => {
                    if (_zoomColorCorrection && colorCorrectionCurveIdx < colorCorrectionCurve.Length) {
                        _colorCorrectionCurves.mix = colorCorrectionCurve[colorCorrectionCurveIdx].fadeOutGraph.Evaluate(val);
                    }
                });
            ltColorCorrectionDescr.setEase(LeanTweenType.linear);
            ltColorCorrectionDescr.setUseEstimatedTime(true);
            _zoomInOutLTDescrList.Add(ltColorCorrectionDescr);
        }


        // 타임 스케일을 조정 한다.
        LTDescr timeScaleOutLT = LeanTween.value(_gameCamera.gameObject, Time.timeScale, 1f, zoomOutDuration).setOnUpdate((float val) => {
                    // Same per-frame key swap as zoom-in, starting from the current time scale and
                    // ending at 1, where the nearly-equal branch writes normal time and holds no
                    // key.
                    if (timeKey != 0) {
                        Singleton<TimeManager>.Instance.ReleaseTimeScale(timeKey);
                    }

                    if (MathUtil.NearlyEqual(1f, val)) {
                        Time.timeScale = 1f;
                        Time.fixedDeltaTime = TimeManager.fixedTimeStep;
                        timeKey = 0;
                    }
                    else {
                        timeKey = Singleton<TimeManager>.Instance.SetTimeScale(val);
                    }
                });
        timeScaleOutLT.setEase(slowMotionAnimCurve.timeScaleFadeOutCurve);
        timeScaleOutLT.setUseEstimatedTime(true);
        _zoomInOutLTDescrList.Add(timeScaleOutLT);

        // 대기.
        while (!zoomOutCheck) {
            while (Singleton<PlayDataManager>.Instance.FreezeTimeScale) {
                yield return null;
            }
            yield return null;
        }

        // 연출 종료.
        if (zoomInOutComplete != null) {
            zoomInOutComplete();
        }

        // 초기화
        Singleton<TimeManager>.Instance.ResetTimeScale();
        // Nulling the handle keeps a later forced PlayZoom from stopping a coroutine that has
        // already finished its clean-up.
        _zooming = false;
		_zoomInOutCoroutine = null;

        // The component is switched off only if the zoom still owns it; if RePlayColorCorrection
        // took over, its standalone fade is left running.
        if (colorCorrection && _zoomColorCorrection) {
            _colorCorrectionCurves.enabled = false;
            _isColorCorrection = false;
            _zoomColorCorrection = false;
        }
        _zoomInOutLTDescrList.Clear();

        while (Singleton<PlayDataManager>.Instance.FreezeTimeScale) {
            yield return null;
        }
    }

#region "Zoom"
    /// <summary>
    /// Returns false when a zoom is running and forcePlay is false; otherwise starts the zoom
    /// coroutine and returns true.
    /// </summary>
    public bool PlayZoom(int slowMotionCurveIdx,
        Vector3 zoomInPos, float zoomInDuration, float zoomInFov,
        Vector3 zoomOutPos, float zoomOutDuration, float zoomOutFov,
        float timeScaleDuration, float timeScale, bool zoomTimeReset, 
        bool colorCorrection, int colorCorrectionCurveIdx,
        bool forcePlay = false) {

        // The timer is shared, so clearing it here also restarts the hold of a running zoom even
        // when this call is then rejected.
        if (zoomTimeReset) {
            _zoomElapsedTime = 0f;
        }

        // Forcing stops the running zoom and cancels its tweens, resetting its time scale and
        // colour correction.
        if (forcePlay) {
            _zooming = false;
            if (_zoomInOutCoroutine != null) {
                // A stopped coroutine skips its own clean-up, so the time scale, colour-correction
                // and tween resets below do that work instead.
                StopCoroutine(_zoomInOutCoroutine);
                Singleton<TimeManager>.Instance.ResetTimeScale();
                if (_zoomColorCorrection) {
                    _colorCorrectionCurves.enabled = false;
                    _isColorCorrection = false;
                    _zoomColorCorrection = false;
                }

                for (int i = 0; i < _zoomInOutLTDescrList.Count; i++) {
                    if (_zoomInOutLTDescrList[i] != null) {
                        _zoomInOutLTDescrList[i].cancel();
                    }
                }
                _zoomInOutLTDescrList.Clear();
            }
        }
        if (_zooming) {
            return false;
        }

        _zoomInOutCoroutine = StartCoroutine(_ZoomInOutTimeScale(slowMotionCurveIdx, zoomInPos, zoomInDuration, zoomInFov, zoomOutPos, zoomOutDuration, zoomOutFov, timeScaleDuration, timeScale, colorCorrection, colorCorrectionCurveIdx));

        return true;
    }
#endregion

#region "Shake"
    /// <summary>
    /// Always returns true; a new shake replaces the parameters of any shake in progress.
    /// </summary>
    public bool PlayShake(float duration, int shakeCurveIdx, Vector3 moveIntensity) {
        if (IsShaking) {
            StopCoroutine("_PlayShake");
        }

        StartCoroutine(_PlayShake(duration, shakeCurveIdx, moveIntensity));

        return true;
    }

    /// <summary>
    /// Each frame offsets the camera's local position by a random value in [-1, 1] per axis, scaled
    /// by intensity and the curve at elapsed/duration. With intensity (0.2, 0.2, 0), curve value
    /// 0.5 and random x 0.6, x becomes 0.06 and z stays 0.
    /// </summary>
    private IEnumerator _PlayShake(float duration, int shakeCurveIdx, Vector3 intensity) {
        IsShaking = true;

        var elapsed = 0f;

        var cameraTrans = _gameCamera.transform;
        // The rest position is taken as the local origin rather than read from the camera,
        // matching where ResetCamera places it under the zoom parent.
        var originalCamPos = Vector3.zero;
        
        // An index past shakeCurve skips the shaking but still resets the position and the flag.
        if (shakeCurveIdx < shakeCurve.Length)
        {
            while (elapsed < duration)
            {
                while (Singleton<PlayDataManager>.Instance.FreezeTimeScale)
                {
                    yield return null;
                }

                // Unlike the zoom hold, progress here uses TimeManager.GetDeltaTime rather than
                // the unscaled delta.
                elapsed += TimeManager.GetDeltaTime();

                float percentComplete = elapsed / duration;

                float x = Random.value * 2.0f - 1.0f;
                float y = Random.value * 2.0f - 1.0f;
                float z = Random.value * 2.0f - 1.0f;

                x *= intensity.x * shakeCurve[shakeCurveIdx].Evaluate(percentComplete);
                y *= intensity.y * shakeCurve[shakeCurveIdx].Evaluate(percentComplete);
                z *= intensity.z * shakeCurve[shakeCurveIdx].Evaluate(percentComplete);

                cameraTrans.localPosition = new Vector3(x, y, z);

                yield return null;
            }   
        }

        cameraTrans.localPosition = originalCamPos;
        IsShaking = false;
    }

    /// <summary>
    /// Forwards the parameter record's duration, curve index and intensity to the main overload.
    /// </summary>
    public bool PlayShake(ShakeParamData shakeParamData) {
        PlayShake(shakeParamData.duration, shakeParamData.shakeCurveIdx, shakeParamData.moveIntensity);
        return true;
    }
#endregion

	#region "ColorCorrection"

	/// <summary>
	/// Only ends the hold phase early; the fade out still runs to completion.
	/// </summary>
	public void StopColorCorrection() {
        _stopColorCorrection = true;
    }

	/// <summary>
	/// Restarts colour correction even while one runs; clearing _zoomColorCorrection stops a
	/// running zoom's mix callbacks and keeps the zoom from disabling the effect at its end.
	/// </summary>
	public void RePlayColorCorrection(float fadeInDuration, float fadeOutDuration, float colorCorrectionDuration, int colorCorrectionCurveIdx) {
		if (_isColorCorrection) {
			if (_colorCorrectionCoroutine != null) {
				StopCoroutine(_colorCorrectionCoroutine);
			}
			_colorCorrectionCoroutine = null;
        }
        _zoomColorCorrection = false;
        _isColorCorrection = false;
        _stopColorCorrection = false;

        _colorCorrectionCoroutine = StartCoroutine(_PlayColorCorrection(fadeInDuration, fadeOutDuration, colorCorrectionDuration, colorCorrectionCurveIdx));
	}

    /// <summary>
    /// Returns false while any colour correction runs, including one started by a zoom.
    /// </summary>
    public bool PlayColorCorrection(float fadeInDuration, float fadeOutDuration, float colorCorrectionDuration, int colorCorrectionCurveIdx) {
        if (_isColorCorrection) {
            return false;
        }
        _stopColorCorrection = false;

        _colorCorrectionCoroutine = StartCoroutine(_PlayColorCorrection(fadeInDuration, fadeOutDuration, colorCorrectionDuration, colorCorrectionCurveIdx));
        
        return true;
    }

	/// <summary>
	/// Copies a preset's saturation, channel and depth curves and selective colour settings into
	/// the image effect at mix 0, so enabling it shows no jump; an out-of-range index leaves
	/// settings unchanged.
	/// </summary>
	private void SetColorCorrectionCurve(int colorCorrectionCurveIdx) {
        if (colorCorrectionCurveIdx >= colorCorrectionCurve.Length) {
            return;
        }

        var currentColorCorrectionAnimationCurve = colorCorrectionCurve[colorCorrectionCurveIdx];
        _colorCorrectionCurves.mix = 0f;
        _colorCorrectionCurves.saturation = currentColorCorrectionAnimationCurve.saturation;
        _colorCorrectionCurves.redChannel               = currentColorCorrectionAnimationCurve.red;
        _colorCorrectionCurves.greenChannel             = currentColorCorrectionAnimationCurve.green;
        _colorCorrectionCurves.blueChannel              = currentColorCorrectionAnimationCurve.blue;

        _colorCorrectionCurves.zCurve                   = currentColorCorrectionAnimationCurve.zCurve;

        _colorCorrectionCurves.depthRedChannel          = currentColorCorrectionAnimationCurve.red_depth;
        _colorCorrectionCurves.depthGreenChannel        = currentColorCorrectionAnimationCurve.green_depth;
        _colorCorrectionCurves.depthBlueChannel         = currentColorCorrectionAnimationCurve.blue_depth;

        _colorCorrectionCurves.selectiveCc              = currentColorCorrectionAnimationCurve.selective;
        _colorCorrectionCurves.selectiveFromColor       = currentColorCorrectionAnimationCurve.key;
        _colorCorrectionCurves.selectiveToColor         = currentColorCorrectionAnimationCurve.target;
    }

    private IEnumerator _PlayColorCorrection(float fadeInDuration, float fadeOutDuration, float colorCorrectionDuration, int colorCorrectionCurveIdx) {
        if (colorCorrectionCurve == null) {
            yield break;
        }

        if (colorCorrectionCurveIdx >= colorCorrectionCurve.Length) {
            yield break;
        }

        _isColorCorrection = true;
        // Disabled while the preset is copied in, then enabled at mix 0.
        _colorCorrectionCurves.enabled = false;

        SetColorCorrectionCurve(colorCorrectionCurveIdx);

        var colorCorrectionAnimationCurve = colorCorrectionCurve[colorCorrectionCurveIdx];

        _colorCorrectionCurves.enabled = true;

        var elapsedTime = 0f;

        // Fade-in samples fadeInGraph at elapsed/duration in unscaled time; with fadeInDuration
        // 0.5, after 0.25 s it samples at 0.5. A zero duration skips the loop.
        while (elapsedTime < fadeInDuration) {
            var completeTime = elapsedTime / fadeInDuration;
            _colorCorrectionCurves.mix = colorCorrectionAnimationCurve.fadeInGraph.Evaluate(completeTime);

            elapsedTime += TimeManager.GetUnscaledDeltaTime();

			yield return null;
        }

        // Forces full strength whatever value the fade-in graph ends on.
        _colorCorrectionCurves.mix = 1;

        elapsedTime = 0f;
        while (elapsedTime < colorCorrectionDuration) {
            elapsedTime += TimeManager.GetUnscaledDeltaTime();

            // Checked after each frame's time is added, so a stop request ends the hold on the
            // next frame.
            if (_stopColorCorrection) {
                break;
            }

            yield return null;
        }
            
        elapsedTime = 0f;
		// Fade-out samples fadeOutGraph at a rising fraction from 0 to 1, so the graph itself must
		// fall to produce a fade.
		while (elapsedTime < fadeOutDuration) {
            var completeTime = elapsedTime / fadeOutDuration;
            _colorCorrectionCurves.mix = colorCorrectionAnimationCurve.fadeOutGraph.Evaluate(completeTime);

            elapsedTime += TimeManager.GetUnscaledDeltaTime();

            yield return null;
        }

        // Afterwards the effect is disabled and mix cleared, then the flag allows a new
        // PlayColorCorrection.
        _colorCorrectionCurves.enabled = false;
        _colorCorrectionCurves.mix = 0f;
        _isColorCorrection = false;
    }
	#endregion


    /// <summary>
    /// The blur coroutine isn't tracked; only ResetCamera's StopAllCoroutines ends it early.
    /// </summary>
    public void PlayBlur(float duration, bool ignoreTimeScale)
    {
        StartCoroutine(_PlayBlur(duration, ignoreTimeScale));
    }

    /// <summary>
    /// Does nothing when there is no camera or no BlurOptimized component on it.
    /// </summary>
    public void EnableBlur(bool enableBlur) {
        var cam = GetGameCamera();
        if (cam == null) {
            return;
        }

        var blurOptimized = cam.GetComponent<BlurOptimized>();
        if (blurOptimized != null) {
            blurOptimized.enabled = enableBlur;
        }
    }

    /// <summary>
    /// Ramps blurSize linearly from 0 to 1 over duration and leaves the blur enabled at 1; with
    /// duration 2, the size is 0.5 after 1 second.
    /// </summary>
    public IEnumerator _PlayBlur(float duration, bool ignoreTimeScale)
    {
        Camera camera = GetGameCamera();
        if (camera == null)
            yield break;

        BlurOptimized blurOptimized = camera.GetComponent<BlurOptimized>();
        if (blurOptimized != null)
        {
            blurOptimized.enabled = true;
            blurOptimized.blurSize = 0;
        }

        float elapsedTime = 0.0f;
        float blurSize = 1f;
        while (elapsedTime < duration)
        {
            blurOptimized.blurSize = blurSize * (elapsedTime / duration);
            yield return null;

            float time = ignoreTimeScale == true ? Time.deltaTime : RealTime.deltaTime;
            elapsedTime += time;
        }

        blurOptimized.blurSize = blurSize;
    }
}
