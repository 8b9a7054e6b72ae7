/*
 * Represents a screen-shake step. Load reads intensity, duration and the keep flag from an XML
 * node. FrameBegin hands these to the UI manager's PlayShake, and Terminate calls StopShake.
 * Update counts _remainTime down by unscaled frame time and reports whether any time remains.
 */
using System;
using UnityEngine;
using System.Xml;
using System.Globalization;

[Serializable]
public class FrameDataCameraShake : FrameData
{
    public FrameDataCameraShake()
    {
        type = FrameDataType.CameraShake;
    }

    public float intensity = 0.3f;
    public bool keepShake = false;
    public float duration = 1.0f;

    private float _remainTime;
    private UISprite _shakeBg;
    /// <summary>
    /// Copies the three shake settings directly instead of going through CopyFrom, then lets
    /// CloneBase finish the copy.
    /// </summary>
    public override FrameData Clone()
    {
        FrameDataCameraShake clone = new FrameDataCameraShake();
        clone.intensity = intensity;
        clone.keepShake = keepShake;
        clone.duration = duration;

        return CloneBase(clone);
    }

    public override void CopyFrom(FrameData srcData, bool isExcludeID)
    {
        base.CopyFrom(srcData, isExcludeID);

        var t = srcData as FrameDataCameraShake;

        intensity = t.intensity;
        keepShake = t.keepShake;
        duration = t.duration;
    }

    public override bool IsSame(FrameData data)
    {
        var t = data as FrameDataCameraShake;
        if (t.intensity != intensity)
            return false;
        if (t.keepShake != keepShake)
            return false;
        if (t.duration != duration)
            return false;

        return base.IsSame(t);
    }

    public override void Load(XmlNode node, int version)
    {
        base.Load(node, version);

        intensity = float.Parse(node.Attributes["ShakeIntensity"].Value, CultureInfo.InvariantCulture);
        // Only the integer 1 means keep shaking; any other number reads as false, and a
        // non-numeric value throws.
        keepShake = (1 == int.Parse(node.Attributes["ShakeInfinity"].Value)) ? true : false;
        duration = float.Parse(node.Attributes["ShakeDuration"].Value, CultureInfo.InvariantCulture);
    }

    public override void FrameBegin()
    {
        base.FrameBegin();

        Singleton<UIManager>.Instance.PlayShake(intensity, duration, keepShake);
    }

    public override bool Update()
    {
        // Unscaled time keeps the countdown moving while the game's time scale is changed.
        _remainTime -= TimeManager.GetUnscaledDeltaTime();

        return _remainTime > 0.0f;
    }

    /// <summary>
    /// Stops the shake through the UI manager whenever the step is terminated, which also covers a
    /// shake started with keepShake.
    /// </summary>
    public override void Terminate()
    {
        base.Terminate();

        Singleton<UIManager>.Instance.StopShake();
    }
}
