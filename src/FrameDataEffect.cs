/*
 * Shows a prefab effect over the UI for a fixed time. Load reads the asset path, position, loop
 * flag and lifetime, and strips a resource-folder root from the path. FrameBegin loads and
 * instantiates the prefab under the UI manager's transform. Update counts the lifetime down,
 * faster while the player is touching, and destroys the instance when the time runs out. Terminate
 * destroys the instance if the step is cut short.
 */
using System;
using System.Xml;
using UnityEngine;
using System.Globalization;

[Serializable]
public class FrameDataEffect : FrameData
{
    public FrameDataEffect()
    {
        type = FrameDataType.Effect;
    }

    /// <summary>
    /// These offsets are added to effectPos, so a stored position of (360, 640) lands at local (0,
    /// 0) under the UI manager.
    /// </summary>
    private const float StartPosX = -360f;
    private const float StartPosY = -640f;

    /// <summary>
    /// Asset path of the effect; after Load it is relative to the resource root it started with, if
    /// it started with one.
    /// </summary>
    public string effectObjectUrl;
    public GameObject effectObject;
    public Vector2 effectPos;
    public float lifeTime = 1.0f;
    public bool isLoop = false;

    private float _remainTime;
    private GameObject _effect = null;

    public override FrameData Clone()
    {
        FrameDataEffect clone = new FrameDataEffect();
        clone.effectObjectUrl = effectObjectUrl;
        clone.effectObject = effectObject;
        clone.effectPos = effectPos;
        clone.isLoop = isLoop;
        clone.lifeTime = lifeTime;

        return CloneBase(clone);
    }

    public override void CopyFrom(FrameData srcData, bool isExcludeID)
    {
        base.CopyFrom(srcData, isExcludeID);

        var t = srcData as FrameDataEffect;

        effectObjectUrl = t.effectObjectUrl;
        effectObject = t.effectObject;
        effectPos = t.effectPos;
        isLoop = t.isLoop;
        lifeTime = t.lifeTime;
    }

    public override bool IsSame(FrameData data)
    {
        var t = data as FrameDataEffect;
        if (t.effectObjectUrl != effectObjectUrl)
            return false;
        // Compares as UnityEngine.Object so that Unity's own equality is used, which treats
        // destroyed objects as null.
        if ((UnityEngine.Object)t.effectObject != (UnityEngine.Object)effectObject)
            return false;
        if (t.effectPos != effectPos)
            return false;
        if (t.isLoop != isLoop)
            return false;
        if (t.lifeTime != lifeTime)
            return false;

        return base.IsSame(t);
    }

    public override void Load(XmlNode node, int version)
    {
        base.Load(node, version);

        effectObjectUrl = node.Attributes["EffectObject"].Value;
        effectPos.x = float.Parse(node.Attributes["PosX"].Value, CultureInfo.InvariantCulture);
        effectPos.y = float.Parse(node.Attributes["PosY"].Value, CultureInfo.InvariantCulture);
        isLoop = (1 == int.Parse(node.Attributes["Loop"].Value)) ? true : false;
        lifeTime = float.Parse(node.Attributes["LifeTime"].Value, CultureInfo.InvariantCulture);

        // If the path starts with either root, the root and the one character after it are
        // removed, so the resourceHeader followed by "/FX/Hit" becomes "FX/Hit". The asset-bundle
        // root is checked first.
        if (effectObjectUrl.Length > 0)
        {
            const string assetBundleResHeader = "Assets/ProjectA/AssetBundle_Resources";
            const string resourceHeader = "Assets/ProjectA/Resources";

            if (effectObjectUrl.StartsWith(assetBundleResHeader))
                effectObjectUrl = effectObjectUrl.Substring(assetBundleResHeader.Length + 1);
            else if (effectObjectUrl.StartsWith(resourceHeader))
                effectObjectUrl = effectObjectUrl.Substring(resourceHeader.Length + 1);
        }
    }

    public override void FrameBegin()
    {
        base.FrameBegin();

        if (string.IsNullOrEmpty(this.effectObjectUrl))
            return;

        // Drops the last seven characters of the stored path before loading, so a 20-character
        // path is loaded by its first 13 characters; a path shorter than seven characters throws.
        this.effectObject = ProjectA.Util.ResourceLoad<GameObject>(Singleton<GameFramework>.Instance.GetResourceType(), effectObjectUrl.Substring(0, effectObjectUrl.Length - 7));

        _effect = GameObject.Instantiate(this.effectObject) as GameObject;
        // Local position is zeroed, then the object is reparented under the UI manager, then the
        // final local position is set from the start offsets plus effectPos.
        _effect.transform.localPosition = Vector3.zero;
        _effect.transform.parent = Singleton<UIManager>.Instance.transform;
        _effect.transform.localPosition = new Vector3(StartPosX + effectPos.x, StartPosY + effectPos.y, 0.0f);
        // The countdown restarts from lifeTime each time the step begins.
        _remainTime = this.lifeTime;
    }

    public override bool Update()
    {
        // While touching, time runs 2.4 times as fast: a 1.2-second lifeTime finishes after 0.5
        // seconds of held touch.
        if (this.IsTouching)
            _remainTime -= TimeManager.GetUnscaledDeltaTime() * 2.4f;
        else
            _remainTime -= TimeManager.GetUnscaledDeltaTime();

        if (0.0f >= _remainTime)
        {
            if (null != _effect)
            {
                // The instance is destroyed when the time runs out, whether or not isLoop is set.
                GameObject.Destroy(_effect.gameObject);
                effectObject = null;
            }

            return false;
        }

        return true;
    }

    /// <summary>
    /// Removes the effect when the step is ended before its lifeTime runs out.
    /// </summary>
    public override void Terminate()
    {
        base.Terminate();

        if (null != _effect)
            GameObject.Destroy(_effect.gameObject);
    }
}
