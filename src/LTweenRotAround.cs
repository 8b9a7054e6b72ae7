/*
 * Declares the settings of a rotate-around tween (space, ease type, the center vector and the
 * amount to add) and reports them as RotAround.
 */
using UnityEngine;
using TweenComponent;


public class LTweenRotAround:LTweenStatic
{
    public System.Boolean isLocal;
    public LeanTweenType tweenType;
    public UnityEngine.Vector3 center;
    public System.Single add;
    
    public LTweenRotAround() : base() { }
    
    public override LTweenCompnentType GetType()
    {
        return LTweenCompnentType.RotAround;
    }
}
