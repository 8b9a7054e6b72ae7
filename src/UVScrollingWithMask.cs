/*
 * Extends the texture scrolling with the _MaskTex slot, whose offset and scale come from their own
 * curves. Update runs the base scrolling first, so the mask samples the same time value the main
 * texture just advanced to.
 */
using UnityEngine;

public class UVScrollingWithMask : UVScrolling
{
    public AnimationCurve maskOffSetX = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 0));
    public AnimationCurve maskOffSetY = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 0));
    public AnimationCurve maskScaleX = new AnimationCurve(new Keyframe(0, 1), new Keyframe(1, 1));
    public AnimationCurve maskScaleY = new AnimationCurve(new Keyframe(0, 1), new Keyframe(1, 1));
    public Vector2 maskScale = Vector2.one;
    public Vector2 maskOffset = Vector2.zero;

    void Awake()
    {
        base.Awake();
    }

    // Update is called once per frame
    void Update ()
    {
        base.Update();

        if (currentMaterial != null)
        {
            // The mask curves use time directly, without aniSpeed or tiling.
            maskOffset.x = maskOffSetX.Evaluate(time);
            maskOffset.y = maskOffSetY.Evaluate(time);

            maskScale.x = maskScaleX.Evaluate(time);
            maskScale.y = maskScaleY.Evaluate(time);
            currentMaterial.SetTextureOffset("_MaskTex", maskOffset);
            currentMaterial.SetTextureScale("_MaskTex", maskScale);
        }
    }
}
