/*
 * Fires the same named trigger on every assigned Animator, skipping null entries and doing nothing
 * when no array is assigned.
 */
using UnityEngine;

public class AnimatorEventTrigger : MonoBehaviour
{
    public Animator[] animatorArray;

    public void Trigger( string trigger )
    {
        if( animatorArray == null )
            return;

        for( int i = 0; i < animatorArray.Length; ++i )
        {
            if( animatorArray[i] == null )
                continue;
            
            animatorArray[i].SetTrigger( trigger );
        }
    }
}
