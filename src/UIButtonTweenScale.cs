/*
 * Scales a button when it is pressed and released, by reconfiguring a single TweenScale with
 * either the press settings or the release settings from the inspector. OnEnable finds the
 * TweenScale on the object, or adds a disabled one. OnPress receives the press state, picks the
 * matching settings and restarts the tween.
 */
using System;
using UnityEngine;
using UnityEngine.Serialization;

/// <summary>
/// UIButton 버튼을 눌렀을 때,  크기 변화.
/// UIButton에 없어 Button별로 Struct를 입력할 수 있도록 하였음.
/// </summary>
public class UIButtonTweenScale : MonoBehaviour
{
    [Serializable]
    private class ButtonTweenScaleParam
    {
        public float Duration;
        public Vector3 From;
        public Vector3 To;
        /// <summary>
        /// Defaults to a linear curve from 0 to 1.
        /// </summary>
        public UnityEngine.AnimationCurve Curve = new UnityEngine.AnimationCurve(
                                                                    new Keyframe(0.0f, 0.0f), 
                                                                    new Keyframe(1.0f, 1.0f));
    }

    private TweenScale _tween = null;
    [SerializeField] private ButtonTweenScaleParam _pressParam = new ButtonTweenScaleParam();
    [SerializeField] private ButtonTweenScaleParam _releaseParam = new ButtonTweenScaleParam();

	public void OnEnable()
	{
		_tween = GetComponent<TweenScale>();

		if (_tween == null)
		{
			_tween = gameObject.AddComponent<TweenScale>();
			// An added tween starts disabled so it does not play until the first press.
			_tween.enabled = false;
		}
	}

    private void setTween(ButtonTweenScaleParam param)
    {
        // Before OnEnable has run, _tween is null and presses do nothing.
        if (_tween == null || param == null) return;

        _tween.enabled = true;
        _tween.duration = param.Duration;
        _tween.from = param.From;
        _tween.to = param.To;
        _tween.animationCurve = param.Curve;
        // Restarts from From on every change. A release during the press animation jumps to the
        // release From value instead of continuing from the current scale.
        _tween.ResetToBeginning();
    }

    private void OnPress(bool isPressed)
    {
        if(isPressed)
        {
            setTween(_pressParam);
        }
        else
        {
            setTween(_releaseParam);
        }
    }
}
