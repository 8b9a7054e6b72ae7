/*
 * Polls each frame and, whenever the attached Animation component exists but is not playing,
 * raises AnimationEndListener again on every such frame until subscribers detach.
 */
using UnityEngine;


public class AnimationEndChecker : MonoBehaviour
{
    public delegate void AnimationComplete();
    public event AnimationComplete AnimationEndListener;

    void Update()
    {
        if( null == GetComponent<Animation>() )
        { return; }

        if( !GetComponent<Animation>().isPlaying )
        {
            if( AnimationEndListener != null )
            {
                AnimationEndListener();
            }
        }
    }
}
