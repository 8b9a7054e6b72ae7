/*
 * Drives a camera effect step in a scripted sequence. Load reads the animation type from an XML
 * node and, for both sketch types, also reads the sketch settings. FrameBegin then applies them to
 * the game camera's Animator and FX_Sketch components. SketchOn pushes the stored tint, add, power
 * and speed values, enables the effect at zero blend and sets the animator's "Sketch" flag;
 * SketchOff clears the flag and disables the effect. Update returns false, so the step ends on its
 * first update.
 */
using System;
using UnityEngine;
using System.Xml;
using System.Globalization;

[Serializable]
public class FrameDataCameraAnimation : FrameData
{
    public FrameDataCameraAnimation()
    {
        type = FrameDataType.CameraAnimation;
    }

    public AnimationType animationType;
    /// <summary>
    /// Per-step sketch settings that keep their initializer defaults until Load reads them; being
    /// private, they are not touched by CopyFrom or IsSame, which handle only animationType.
    /// </summary>
    private SketchData sketchData = new SketchData();

    public override FrameData Clone()
    {
        FrameDataCameraAnimation clone = new FrameDataCameraAnimation();
        clone.CopyFrom(this, true);

        return CloneBase(clone);
    }

    public override void CopyFrom(FrameData srcData, bool isExcludeID)
    {
        base.CopyFrom(srcData, isExcludeID);

        var t = srcData as FrameDataCameraAnimation;

        this.animationType = t.animationType;
    }

    public override bool IsSame(FrameData data)
    {
        var t = data as FrameDataCameraAnimation;
        if (t.animationType != this.animationType)
            return false;

        return base.IsSame(t);
    }

    public override void Load(XmlNode node, int version)
    {
        base.Load(node, version);

        // The attribute holds the enum's integer value: 0 reads as SketchOn and 1 as SketchOff.
        animationType = (AnimationType)int.Parse(node.Attributes["AnimationType"].Value);

        switch (animationType)
        {
            case AnimationType.SketchOff:
            case AnimationType.SketchOn:
                sketchData.Load(node, version);
                break;
        }
    }

    /// <summary>
    /// Member order fixes the stored integers, so reordering the members changes how existing XML
    /// loads.
    /// </summary>
    public enum AnimationType : int
    {
        SketchOn,
        SketchOff,
    }

    private class SketchData
    {
        public Color tintColor = new Color(0.5f, 0.42f, 0.32f, 1.0f);
        public float addColor = 8f;
        public float powColor = 0.6f;
        public float speed = 1.0f;

        public void Save(XmlElement element)
        {
            // Writes the tint as three invariant-culture floats joined by ';', for example
            // "0.5;0.42;0.32". Alpha is not written, so after Load it stays at its default of 1.
            element.SetAttribute("TintColor", string.Format(CultureInfo.InvariantCulture, "{0};{1};{2}", tintColor.r, tintColor.g, tintColor.b));
            element.SetAttribute("AddColor", addColor.ToString(CultureInfo.InvariantCulture));
            element.SetAttribute("Power", powColor.ToString(CultureInfo.InvariantCulture));
            element.SetAttribute("AlphaSpeed", speed.ToString(CultureInfo.InvariantCulture));
        }

        public void Load(XmlNode node, int version)
        {
            var strTintColor = node.Attributes["TintColor"].Value;
            // Expects at least three ';'-separated parts in r;g;b order; fewer parts throw when
            // indexed.
            var v = strTintColor.Split(';');

            tintColor.r = float.Parse(v[0], CultureInfo.InvariantCulture);
            tintColor.g = float.Parse(v[1], CultureInfo.InvariantCulture);
            tintColor.b = float.Parse(v[2], CultureInfo.InvariantCulture);

            addColor = float.Parse(node.Attributes["AddColor"].Value, CultureInfo.InvariantCulture);
            powColor = float.Parse(node.Attributes["Power"].Value, CultureInfo.InvariantCulture);
            speed = float.Parse(node.Attributes["AlphaSpeed"].Value, CultureInfo.InvariantCulture);
        }
    }

    public override void FrameBegin()
    {
        base.FrameBegin();

        // Each case below uses both components without a null check, so the camera must carry an
        // Animator and an FX_Sketch.
        var camera = Singleton<CameraManager>.Instance.GetGameCamera();
        var animator = camera.GetComponent<Animator>();
        var fxSketch = camera.GetComponent<FX_Sketch>();

        switch (this.animationType)
        {
            case AnimationType.SketchOn:
                fxSketch.TintColor = sketchData.tintColor;
                fxSketch.AddColor = sketchData.addColor;
                fxSketch.PowColor = sketchData.powColor;
                animator.speed = sketchData.speed;
                // The parameters are set before the effect is enabled, and Blend is reset to 0
                // before the animator flag is raised.
                fxSketch.enabled = true;
                fxSketch.Blend = 0f;
            	animator.SetBool("Sketch", true);
                break;
            case AnimationType.SketchOff:
                animator.SetBool("Sketch", false);
                fxSketch.Blend = 0f;
                fxSketch.enabled = false;
                break;
        }
    }

    /// <summary>
    /// Returning false ends the step on its first update; the sketch effect stays enabled on the
    /// camera after the step ends.
    /// </summary>
    public override bool Update()
    {
        return false;
    }
}
