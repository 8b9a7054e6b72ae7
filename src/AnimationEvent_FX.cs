/*
 * Plays the effect registered for the given type at this object's current position and rotation.
 */
using UnityEngine;

public class AnimationEvent_FX : MonoBehaviourExtend
{
    public void PlayFx( EFxType type )
    {
        FxManager instance = Singleton<FxManager>.Instance;
        instance.PlayFx( instance.GetFxInfo( type ), trans.position, trans.rotation );
    }
}
