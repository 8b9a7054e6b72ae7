/*
 * Coroutine helpers that drive an Animation by real elapsed time instead of scaled game time, so
 * clips keep moving while Time.timeScale is zero. Each helper keeps its own clock from
 * Time.realtimeSinceStartup, writes it into the clip's normalized time, samples the pose and waits
 * for end of frame. They must be run with StartCoroutine, and the optional callback runs one frame
 * after the loop ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

public static class AnimationExtensions 
{
    public static IEnumerator PlayUnscaleTime(this Animation animation, string clipName, Action onComplete)
    {
        AnimationState _currState = animation[clipName];
        bool isPlaying = true;
        float _progressTime = 0F;
        float _timeAtLastFrame = 0F;
        float _timeAtCurrentFrame = 0F;
        float deltaTime = 0f;
        animation.Play(clipName);
        _timeAtLastFrame = Time.realtimeSinceStartup;
        while (isPlaying)
        {
            _timeAtCurrentFrame = Time.realtimeSinceStartup;
            deltaTime = _timeAtCurrentFrame - _timeAtLastFrame;
            _timeAtLastFrame = _timeAtCurrentFrame;
            _progressTime += deltaTime;
            // Normalized time is elapsed time over clip length; for example 0.5 s into a 2 s clip
            // gives 0.25, and Sample applies that pose at once.
            _currState.normalizedTime = _progressTime / _currState.length;
            animation.Sample();
            if (_progressTime >= _currState.length)
            {
                // Looping clips restart their clock and never leave the loop, so onComplete is
                // reached only for non-looping wrap modes.
                if (_currState.wrapMode != WrapMode.Loop)
                {
                    isPlaying = false;
                }
                else
                {
                    _progressTime = 0.0f;
                }
            }
            yield return new WaitForEndOfFrame();
        }
        yield return null;
        if (onComplete != null)
        {
            onComplete();
        }
    }

    public static IEnumerator ReverseNonTimeScale( this Animation animation, AnimationClip _clip, Action onComplete )
    {
        AnimationState _currState = animation[_clip.name];
        bool isPlaying = true;
        float _progressTime = 0F;
        float _timeAtLastFrame = 0F;
        float _timeAtCurrentFrame = 0F;
        float deltaTime = 0f;
        animation.clip = _clip ;
        _timeAtLastFrame = Time.realtimeSinceStartup;
        while( isPlaying )
        {
            _timeAtCurrentFrame = Time.realtimeSinceStartup;
            deltaTime = _timeAtCurrentFrame - _timeAtLastFrame;
            _timeAtLastFrame = _timeAtCurrentFrame;
            _progressTime += deltaTime;
            animation.Play( );

            // Runs backwards: 0.5 s into a 2 s clip gives 1 - 0.25 = 0.75. Play, Sample and Stop
            // set the pose at the computed time and leave the animation stopped between frames.
            _currState.normalizedTime = 1 - ( _progressTime / _currState.length );
            animation.Sample();
            animation.Stop();

            if( _progressTime >= _clip.length )
            {
                // Snaps to the clip's first frame once its full length has elapsed.
                _currState.normalizedTime = 0;
                isPlaying = false;
            }
            yield return new WaitForEndOfFrame();
        }
        yield return null;
        if( onComplete != null )
        {
            onComplete( );
        }
    }
}
