/*
 * Scrolls a UIPanel along one axis. It moves the panel's transform and shifts its clip offset by
 * the opposite amount, the same pairing a scroll view uses to move its contents. OnUpdate blends
 * from and to by the tween factor and writes the result through value, which finds the UIPanel on
 * first use. Begin starts a tween from the panel's current position.
 */
using UnityEngine;

/// <summary>
/// Tween the UIPanel's position together with its clipping offset.
/// </summary>
[AddComponentMenu("NGUI/Tween/Tween ScrollViewMove")]
public class TweenScrollViewMove : UITweener
{
    /// <summary>
    /// Only the chosen axis is written; the other axis keeps its current position and clip offset.
    /// </summary>
    public enum MovementDir
    {
        Horizontal,
        Vertical
    }

    public Vector2 from;
    public Vector2 to;

    public MovementDir dir = MovementDir.Vertical;

    /// <summary>
    /// Set by Cache, so GetComponent runs only once; both accessors of value check it.
    /// </summary>
    bool mCached = false;
    UIPanel panel;

    void Cache ()
    {
        mCached = true;
        panel = GetComponent<UIPanel>();
    }

    /// <summary>
    /// Tween's current value.
    /// </summary>

    public Vector2 value
    {
        get
        {
            if (!mCached) Cache();
            return panel.transform.localPosition;
        }
        set
        {
            if (!mCached) Cache();
            if (dir == MovementDir.Vertical)
            {
                // Inside the setter, value is the assigned vector, not the getter. For example,
                // assigning (5, 120) while localPosition.x is 3 moves the panel to (3, 120) and
                // sets clipOffset.y to -120, keeping clipOffset.x. The Vector2 to Vector3
                // conversion leaves z at 0.
                Vector2 lp = value;
                lp.x = panel.transform.localPosition.x;
                panel.transform.localPosition = lp;
                Vector2 v = -value;
                v.x = panel.clipOffset.x;
                panel.clipOffset = v;
            }
            else if(dir == MovementDir.Horizontal) 
            {
                Vector2 lp = value;
                lp.y = panel.transform.localPosition.y;
                panel.transform.localPosition = lp;
                Vector2 v = -value;
                v.y = panel.clipOffset.y;
                panel.clipOffset = v;
            }
        }
    }

    /// <summary>
    /// Tween the value.
    /// </summary>

    protected override void OnUpdate (float factor, bool isFinished) { value = from * (1f - factor) + to * factor; }

    /// <summary>
    /// Start the tweening operation.
    /// </summary>

    static public TweenScrollViewMove Begin (GameObject go, float duration, Vector4 to)
    {
        // to is a Vector4, and only its x and y survive in the Vector2 field. A duration of zero
        // or less jumps straight to the end value and disables the component.
        TweenScrollViewMove comp = UITweener.Begin<TweenScrollViewMove>(go, duration);
        comp.from = comp.value;
        comp.to = to;
        if (duration <= 0f)
        {
            comp.Sample(1f,true);
            comp.enabled = false;
        }
        return comp;
    }

    public override void SetStartToCurrentValue () { from = value; }

    public override void SetEndToCurrentValue () { to = value; }
}
