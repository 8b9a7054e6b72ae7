/*
 * Declares the settings of a scale tween (ease type and destination scale) and reports them as
 * Scale through GetType.
 */
using UnityEngine;
using TweenComponent;


public class LTweenScale:LTweenStatic
{
    public LeanTweenType tweenType;
    public UnityEngine.Vector3 dest;
    
    public LTweenScale() : base() { }
    
    public override LTweenCompnentType GetType()
    {
        return LTweenCompnentType.Scale;
    }
}
