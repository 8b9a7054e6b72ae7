/*
 * Declares the settings of a rotation tween (space, LeanTween ease type and destination vector)
 * and reports them as Rot through GetType.
 */
using UnityEngine;
using TweenComponent;


public class LTweenRot:LTweenStatic
{
    public System.Boolean isLocal;
    public LeanTweenType tweenType;
    public UnityEngine.Vector3 dest;
    
    public LTweenRot() : base() { }
    
    public override LTweenCompnentType GetType()
    {
        return LTweenCompnentType.Rot;
    }
}
