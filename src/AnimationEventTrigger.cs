/*
 * Forwards a string sent by an animation event to the assigned listener callback, doing nothing
 * when none is set.
 */
using UnityEngine;
using System;

public class AnimationEventTrigger : MonoBehaviour
{
    public Action<string> EventTriggerListener;
    
    public void EventTrigger( string value )
    {
        if( EventTriggerListener != null )
            EventTriggerListener( value );
    }
}
