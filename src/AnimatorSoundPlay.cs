/*
 * Plays sound effects when an Animator state is entered or exited, matching entries by state name
 * and by an integer animator parameter. An entry with SoundNumber -1 matches any parameter value.
 */
using UnityEngine;

public class AnimatorSoundPlay : StateMachineBehaviour
{
    [System.Serializable]
    private class stateSoundInfo
    {
        public string StateName;
        public string ClipName;
        public int SoundNumber = -1;
    }

    [SerializeField]
    private stateSoundInfo[] EnterStateSound;

    [SerializeField]
    private stateSoundInfo[] ExitStateSound;

    public string SoundNumberParamName = "SoundNumber";


    override public void OnStateEnter( Animator animator, AnimatorStateInfo stateInfo, int layerIndex )
    {
        if( EnterStateSound == null )
            return;

        // Reads the parameter named by SoundNumberParamName; a value of 2, for example, selects
        // entries with SoundNumber 2 or -1.
        int soundNumber = animator.GetInteger( SoundNumberParamName );

        for( int i = 0; i < EnterStateSound.Length; i++ )
        {
            if( stateInfo.IsName( EnterStateSound[i].StateName ) )
            {
                // On enter, every matching entry plays, so several sounds can start together.
                if( EnterStateSound[i].SoundNumber == soundNumber || EnterStateSound[i].SoundNumber == -1 )
                {
                    Singleton<SoundManager>.Instance.PlaySE( EnterStateSound[i].ClipName, 1f );
                }
            }
        }
    }

    override public void OnStateExit( Animator animator, AnimatorStateInfo stateInfo, int layerIndex )
    {
        if( ExitStateSound == null )
            return;

        int soundNumber = animator.GetInteger( SoundNumberParamName );

        for( int i = 0; i < ExitStateSound.Length; i++ )
        {
            if( stateInfo.IsName( ExitStateSound[i].StateName ) )
            {
                if( ExitStateSound[i].SoundNumber == soundNumber || ExitStateSound[i].SoundNumber == -1 )
                {
                    Singleton<SoundManager>.Instance.PlaySE( ExitStateSound[i].ClipName, 1f );
                    // On exit, only the first matching entry plays; the return ends the search.
                    return;
                }
            }
        }
    }
}
