/*
 * Shows a frame's background image on the shared dialog's background texture and can cross-fade it
 * from the image shown before. Load reads the image path and options from XML attributes and trims
 * the asset-folder prefix. FrameBegin loads the texture, sizes and offsets it, and when dissolve
 * is set starts a UIDissolve from a copy of the old background. Update keeps the frame running
 * while that UIDissolve is held in _uiDissolve, until DissolveFinished or Tap clears it.
 * BeginTouch and EndTouch change its speed.
 */
using System.Xml;
using System.Globalization;
using UnityEngine;

[System.Serializable]
public class FrameDataBgImage : FrameData
{
    public Texture2D bgImage = null;
    /// <summary>
    /// Resource path after Load strips the asset-folder prefix. FrameBegin removes its last four
    /// characters before loading, so a non-empty value shorter than four characters makes Substring
    /// throw.
    /// </summary>
    public string bgImageUrl = string.Empty;
    /// <summary>
    /// Added to the computed x position in FrameBegin; y and z are kept.
    /// </summary>
    public float bgImageXPosition = 0;
    public bool dissolve = false;
    public float dissolveTime = 0.2f;

    /// <summary>
    /// Taken from UIManager on the first FrameBegin and reused after that.
    /// </summary>
    UI_Dialog _dialog = null;
    /// <summary>
    /// Non-null while a dissolve is running, and Update returns true for exactly that time.
    /// </summary>
    UIDissolve _uiDissolve = null;

    public FrameDataBgImage()
    {
        this.type = FrameDataType.BgImage;
        this.bgImageUrl = string.Empty;
    }

    public override FrameData Clone()
    {
        FrameDataBgImage frame = new FrameDataBgImage();
        frame.CopyFrom(this, false);
        return frame;
    }

    public override void CopyFrom(FrameData srcData, bool isExcludeID)
    {
        base.CopyFrom(srcData, isExcludeID);

        // The cast gives null for a frame of another type, so srcData must be a FrameDataBgImage.
        FrameDataBgImage srcFrame = srcData as FrameDataBgImage;

        this.bgImage = srcFrame.bgImage;
        this.bgImageUrl = srcFrame.bgImageUrl;
        this.bgImageXPosition = srcFrame.bgImageXPosition;
        this.dissolve = srcFrame.dissolve;
        this.dissolveTime = srcFrame.dissolveTime;
    }

    public override bool IsSame(FrameData data)
    {
        FrameDataBgImage dest = data as FrameDataBgImage;

        if (dest.bgImage != this.bgImage)
            return false;
        if (dest.bgImageUrl.Equals(this.bgImageUrl) == false)
            return false;
        if (!MathUtil.NearlyEqual(dest.bgImageXPosition, this.bgImageXPosition, float.Epsilon))
            return false;
        if (dest.dissolve != this.dissolve)
            return false;
        if (dest.dissolveTime != this.dissolveTime)
            return false;
        return base.IsSame(dest);
    }

    public override void Load(XmlNode node, int version)
    {
        base.Load(node, version);

        // BgImage is required: a missing attribute makes the lookup null and the Value access
        // throws. The other three attributes are optional and keep the current values when absent.
        bgImageUrl = node.Attributes["BgImage"].Value;

        if (0 < bgImageUrl.Length)
        {
            // The asset-folder prefix is removed when present; any other path is kept as it is.
            if (bgImageUrl.StartsWith("Assets/ProjectA/AssetBundle_Resources"))
            {
                // Drops the prefix and the one character after it, which leaves a path relative to
                // that folder.
                bgImageUrl = bgImageUrl.Substring("Assets/ProjectA/AssetBundle_Resources".Length + 1);
            }
            else if (bgImageUrl.StartsWith("Assets/ProjectA/Resources"))
            {
                bgImageUrl = bgImageUrl.Substring("Assets/ProjectA/Resources".Length + 1);
            }
        }

        if (null != node.Attributes["BgImageXPos"])
        {
            // Uses the invariant culture, so a '.' decimal point parses the same on any device
            // locale.
            bgImageXPosition = float.Parse(node.Attributes["BgImageXPos"].Value, CultureInfo.InvariantCulture);
        }

        if (null != node.Attributes["Dissolve"])
        {
            // bool.Parse accepts True or False in any letter case; any other text throws
            // FormatException.
            dissolve = bool.Parse(node.Attributes["Dissolve"].Value);
        }

        if (null != node.Attributes["DissolveTime"])
        {
            dissolveTime = float.Parse(node.Attributes["DissolveTime"].Value, CultureInfo.InvariantCulture);
        }
    }

    public override void FrameBegin()
    {
        base.FrameBegin();

        if (null == _dialog)
        {
            _dialog = Singleton<UIManager>.Instance.Dialog;
        }

        UITexture prevTexture = null;

        // The copy keeps the current background under the same parent with the same transform, one
        // depth lower, so the old image is still on screen beneath while textureBg switches to the
        // new one.
        if (dissolve)
        {
            prevTexture = GameObject.Instantiate(_dialog.textureBg);
            prevTexture.transform.parent = _dialog.textureBg.transform.parent;
            prevTexture.transform.localScale = _dialog.textureBg.transform.localScale;
            prevTexture.transform.localPosition = _dialog.textureBg.transform.localPosition;
            prevTexture.transform.localRotation = _dialog.textureBg.transform.localRotation;
            prevTexture.depth -= 1;
            prevTexture.gameObject.SetActive(true);
        }

        // An empty path clears and hides the background. The copy made for a dissolve has nothing
        // to fade into, so it is destroyed.
        if (string.IsNullOrEmpty(bgImageUrl))
        {
            _dialog.textureBg.mainTexture = null;
            _dialog.textureBg.gameObject.SetActive(false);
            if (null != prevTexture)
                GameObject.Destroy(prevTexture.gameObject);
            return;
        }

        // Loads by the path with its last four characters removed.
        _dialog.textureBg.mainTexture = Singleton<TextureManager>.Instance.Load(bgImageUrl.Substring(0, bgImageUrl.Length - 4));
        // A failed load hides the texture, but the sizing below still runs.
        if (null != _dialog.textureBg.mainTexture)
        {
            if (false == _dialog.textureBg.gameObject.activeSelf)
                _dialog.textureBg.gameObject.SetActive(true);
        }
        else
        {
            _dialog.textureBg.gameObject.SetActive(false);
        }

        // After MakePixelPerfect, the scale is set back to one and the size comes from the size
        // data, with two extra pixels of width.
        _dialog.textureBg.MakePixelPerfect();

        float fullWidth = 722.0f;
        var size = Singleton<UITextureSetting>.Instance.GetSizeData(_dialog.textureBg.mainTexture as Texture2D);
        _dialog.textureBg.transform.localScale = Vector3.one;
        _dialog.textureBg.width = (int)size.originalSize.x + 2;
        _dialog.textureBg.height = (int)size.originalSize.y;

        // x = originalWidth / 2 − 361 + bgImageXPosition. For example, an image 1000 wide with
        // offset 0 gives 500 − 361 = 139, which puts a centre-pivoted image's left edge at −361.
        var posOffset = new Vector3(size.originalSize.x / 2.0f - fullWidth / 2.0f + bgImageXPosition,
                                                                                                        _dialog.textureBg.transform.localPosition.y,
                                                                                                        _dialog.textureBg.transform.localPosition.z);
        _dialog.textureBg.transform.localPosition = posOffset;

        if (false == dissolve)
        {
            return;
        }

        // A frame that begins while a touch is held scales the dissolve time by 2.4 at the start.
        // A touch that starts later goes through BeginTouch instead.
        float finalDissolveTime = dissolveTime;

        if (IsTouching)
            finalDissolveTime *= 2.4f;

        _uiDissolve = new UIDissolve();
        _uiDissolve.currentImage = prevTexture;
        _uiDissolve.appearImage = _dialog.textureBg;
        // DissolveFinished clears _uiDissolve, and that ends the frame at the next Update.
        _uiDissolve.FinishListener += DissolveFinished;
        _uiDissolve.Do(finalDissolveTime);
    }

    public override bool Update()
    {
        if (null == _uiDissolve)
            return false;

        return true;
    }

    void DissolveFinished()
    {
        _uiDissolve = null;
    }

    public override void Tap()
    {
        if (null != _uiDissolve)
        {
            // Ends the dissolve at once and drops the reference, so Update returns false on its
            // next call.
            _uiDissolve.ForceFinish();
            _uiDissolve = null;
        }
    }

    public override void BeginTouch()
    {
        if (null != _uiDissolve)
        {
            // Runs the dissolve at speed 2.4 while touched; EndTouch puts it back to 1.0.
            _uiDissolve.ChangeSpeed(2.4f);
        }
    }

    public override void EndTouch()
    {
        if (null != _uiDissolve)
        {
            _uiDissolve.ChangeSpeed(1.0f);
        }
    }
}
