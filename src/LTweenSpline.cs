/*
 * Declares the settings of a spline tween (space, ease type, path points and whether to orient
 * along the path) and reports them as Spline.
 */
using UnityEngine;
using TweenComponent;


public class LTweenSpline:LTweenStatic
{
    public System.Boolean isLocal;
    public LeanTweenType tweenType;
    public UnityEngine.Vector3[] paths;
    public System.Boolean setOrientToPath;
    
    public LTweenSpline() : base() { }
    
    public override LTweenCompnentType GetType()
    {
        return LTweenCompnentType.Spline;
    }
}
