/*
 * Cycles through a list of animator triggers in order, firing each with a percentage chance after
 * a random delay and then waiting out its animation time. Start disables the component when there
 * is no Animator or the list is empty.
 */
using UnityEngine;
using System.Collections;

public class AnimatorRandomTrigger : MonoBehaviour
{

    private Animator _animator;

    [System.Serializable]
    private class TriggerInfo
    {
        public string TriggerName;
        public int ActivePercentage = 100;
        public float MinStartTime = 1.0f;
        public float MaxStartTime = 1.0f;
        public float AniTime = 1.0f;
    }

    [SerializeField]
    private TriggerInfo[] _triggerInfoList;

    void Start()
    {
        _animator = GetComponent<Animator>();
        if( _animator == null || _triggerInfoList == null || _triggerInfoList.Length <= 0 )
        {
            enabled = false;
            return;
        }

        StartCoroutine( updateRandomTrigger() );
    }

    IEnumerator updateRandomTrigger()
    {
        int currentIndex = 0;
        TriggerInfo curInfo = null;

        while( true )
        {
            curInfo = _triggerInfoList[currentIndex];
            if( curInfo == null )
                continue;


            // Range(0, 101) returns 0 to 100 inclusive, so ActivePercentage 100 always passes and
            // 0 passes only on a roll of 0.
            if( UnityEngine.Random.Range( 0, 101 ) <= curInfo.ActivePercentage )
            {
                float time = UnityEngine.Random.Range( curInfo.MinStartTime, curInfo.MaxStartTime );
                yield return new WaitForSeconds( time );

                _animator.SetTrigger( curInfo.TriggerName );
                yield return new WaitForSeconds( curInfo.AniTime );
            }
            else
            {
                yield return null;
            }

            // Wraps back to the first entry after the last one.
            currentIndex = ( currentIndex + 1 ) % _triggerInfoList.Length;
        }
    }
}
