/*
 * Runs a full-screen fade on the UI camera for fadeTime seconds. FrameBegin finds or adds a
 * CameraFade component and starts a fade in or out. Update counts the time down, 2.4 times as fast
 * while touching. Terminate issues a near-instant call of the same fade kind, so a step cut short
 * still ends in the same fade direction.
 */
using System;
using UnityEngine;
using System.Xml;
using System.Globalization;

[Serializable]
public class FrameDataFade : FrameData
{
    public FrameDataFade()
    {
        type = FrameDataType.Fade;
    }

    public FrameDataFadeType fadeType;
    public float fadeTime;

    private float _remainTime;

    public override FrameData Clone()
    {
        FrameDataFade clone = new FrameDataFade();
        clone.fadeType = fadeType;
        clone.fadeTime = fadeTime;

        return CloneBase(clone);
    }

    public override void CopyFrom(FrameData srcData, bool isExcludeID)
    {
        base.CopyFrom(srcData, isExcludeID);

        var t = srcData as FrameDataFade;

        fadeType = t.fadeType;
        fadeTime = t.fadeTime;
    }

    public override bool IsSame(FrameData data)
    {
        var t = data as FrameDataFade;
        if (t.fadeType != fadeType)
            return false;
        if (t.fadeTime != fadeTime)
            return false;

        return base.IsSame(t);
    }

    public override void Load(XmlNode node, int version)
    {
        base.Load(node, version);

        // FadeType is stored as the enum's integer value.
        fadeType = (FrameDataFadeType)int.Parse(node.Attributes["FadeType"].Value);
        fadeTime = float.Parse(node.Attributes["FadeTime"].Value, CultureInfo.InvariantCulture);
    }

    public override void FrameBegin()
    {
        base.FrameBegin();

        var cameraObj = Singleton<UIManager>.Instance.uiCamera;
        var fade = cameraObj.GetComponent<CameraFade>();

        // The component is added on first use, so the UI camera needs no setup before the first
        // fade step.
        if (fade == null)
        {
            fade = cameraObj.gameObject.AddComponent<CameraFade>();
        }
        
        switch (fadeType)
        {
            case FrameDataFadeType.FadeIn:
                fade.FadeIn(fadeTime, 1.0f, 0.0f);
                break;
            case FrameDataFadeType.FadeOut:
                fade.FadeOut(fadeTime);
                break;
        }

        // The step lasts as long as the fade; a fadeTime of 0 ends the step on its first update,
        // since the countdown is already at or below zero.
        _remainTime = fadeTime;
    }

    public override bool Update()
    {
        if (this.IsTouching)
            _remainTime -= TimeManager.GetUnscaledDeltaTime() * 2.4f;
        else
            _remainTime -= TimeManager.GetUnscaledDeltaTime();

        // The step reports finished once the remaining time reaches zero or below.
        if (0.0f >= _remainTime)
            return false;

        return true;
    }

    public override void Terminate()
    {
        base.Terminate();

        // Looked up again rather than cached, with the same add-if-missing rule as FrameBegin, so
        // Terminate works even if FrameBegin never ran.
        var cameraObj = Singleton<UIManager>.Instance.uiCamera;
        var fade = cameraObj.GetComponent<CameraFade>();

        if (fade == null)
        {
            fade = cameraObj.gameObject.AddComponent<CameraFade>();
        }

        switch (fadeType)
        {
            case FrameDataFadeType.FadeIn:
                // A 0.001-second fade-in stands in for an immediate one, since only FadeOut is
                // called through an immediate variant here.
                fade.FadeIn(0.001f, 0.0f, 0.0f);
                break;
            case FrameDataFadeType.FadeOut:
                fade.FadeOutImmediately();
                break;
        }
    }
}
