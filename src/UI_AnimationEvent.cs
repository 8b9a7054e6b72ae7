/*
 * Gives callers two optional delegates, fired by OnAnimationStart and OnAnimationComplete only
 * when assigned, and PlaySound, which forwards a sound name to SoundManager.PlaySE.
 */
using UnityEngine;

public class UI_AnimationEvent : MonoBehaviour
{
    public delegate void AnimationEvent();
    
    public AnimationEvent OnEventStart;
    public AnimationEvent OnEventComplete;


    public void OnAnimationStart()
    {
        if (null != OnEventStart)
        {
            OnEventStart();
        }
    }

    public void OnAnimationComplete()
    {
        if (null != OnEventComplete)
        {
            OnEventComplete();
        }
    }

    public void PlaySound(string soundName)
    {
        Singleton<SoundManager>.Instance.PlaySE(soundName, 1f);
    }
}
