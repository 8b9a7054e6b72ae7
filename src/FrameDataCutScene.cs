/*
 * Shows a cut-scene image on the dialog's cut-scene texture and runs it through a phase machine
 * driven by Update, Tap and the touch callbacks. FrameBegin loads and scales the texture, hides it
 * with alpha 0 and enters BeforeDelay. After that delay, StartAppear either slides the image in
 * from appearPos or fades it in through UIAlphaProcessor, whose callback AppearComplete moves to
 * Waiting. Waiting ends after stayTime or on a touch; then StartDisappear fades the image out,
 * DisappearComplete starts AfterDelay, and CutSceneComplete ends the frame. Touching speeds up the
 * delays, the stay timer and the fades by 2.4, and each Tap skips ahead one step.
 */
using System.Globalization;
using System.Xml;
using UnityEngine;

[System.Serializable]
public class FrameDataCutScene : FrameData
{
    /// <summary>
    /// Update returns true in every phase except CutSceneComplete.
    /// </summary>
    private enum Phase
    {
        BeforeDelay,
        Dissolve,
        Dissolving,
        Appear,
        Waiting,
        Disappear,
        AfterDelay,
        CutSceneComplete
    }

    /// <summary>
    /// Alpha rate given to UIAlphaProcessor when a touch begins or ends during a fade. It replaces
    /// the rate worked out from fadeInTime or fadeOutTime.
    /// </summary>
    private const float AlphaSpeed = 1.2f;

    public Texture2D cutSceneImage = null;
    public string cutSceneImageUrl = string.Empty;
    /// <summary>
    /// Seconds waited in BeforeDelay before StartAppear runs.
    /// </summary>
    public float beforeDelay = 0.1f;
    public float afterDelay = 0.1f;
    public float fadeInTime = 0.5f;
    public float stayTime = 2.0f;
    public float fadeOutTime = 0.5f;
    /// <summary>
    /// Final position. Where it is assigned to localPosition, it becomes a Vector3 with z 0.
    /// </summary>
    public Vector2 pos;
    /// <summary>
    /// Start position for a slide-in, used only when appearWithSlide is set.
    /// </summary>
    public Vector2 appearPos;
    /// <summary>
    /// Starting slide speed in units per second. While sliding, slideAccel is added to it per
    /// second.
    /// </summary>
    public float slideSpeed = 100.0f;
    public float slideAccel;
    public bool fullScreenSize = false;
    public bool appearWithSlide = false;
    /// <summary>
    /// When false, Waiting shows the touch mark and waits for a touch instead of timing stayTime.
    /// </summary>
    public bool useStayTime = false;
    public bool dissolve = false;
    public float dissolveTime = 0.2f;

    /// <summary>
    /// Starts at Appear; FrameBegin sets it for each run.
    /// </summary>
    Phase _phase = Phase.Appear;
    UI_Dialog _dialog = null;
    /// <summary>
    /// Stay timer for Waiting, used only when useStayTime is set.
    /// </summary>
    float _elapsedTime = 0;
    float _beforeDelayElapsedTime = 0;
    float _afterDelayElapsedTime = 0;
    /// <summary>
    /// Current slide speed. StartAppear resets it to slideSpeed, and slideAccel grows it.
    /// </summary>
    float _slideSpeed;
    /// <summary>
    /// Texture position captured in FrameBegin before any slide or move. CutSceneComplete writes it
    /// back.
    /// </summary>
    Vector3 _cutScenePos;
    /// <summary>
    /// Copy of the previous cut-scene texture, made when dissolve is set and given to UIDissolve as
    /// the image to fade out.
    /// </summary>
    UITexture _prevCutSceneTexture = null;
    UIDissolve _uiDissolve = null;

    public FrameDataCutScene()
    {
        this.type = FrameDataType.CutScene;
        this.pos = new Vector2(0, 0);
        this.appearPos = Vector2.zero;
        this.cutSceneImageUrl = string.Empty;
    }

    public override FrameData Clone()
    {
        FrameDataCutScene frame = new FrameDataCutScene();
        // Copies with isExcludeID true, then passes the frame through CloneBase.
        frame.CopyFrom(this, true);
        return CloneBase(frame);
    }

    public override void CopyFrom(FrameData srcData, bool isExcludeID)
    {
        base.CopyFrom(srcData, isExcludeID);

        FrameDataCutScene srcFrame = srcData as FrameDataCutScene;

        this.cutSceneImage = srcFrame.cutSceneImage;
        this.cutSceneImageUrl = srcFrame.cutSceneImageUrl;
        this.afterDelay = srcFrame.afterDelay;
        this.beforeDelay = srcFrame.beforeDelay;
        this.fadeInTime = srcFrame.fadeInTime;
        this.fadeOutTime = srcFrame.fadeOutTime;
        this.stayTime = srcFrame.stayTime;
        this.pos = srcFrame.pos;
        this.appearPos = srcFrame.appearPos;
        this.slideSpeed = srcFrame.slideSpeed;
        this.slideAccel = srcFrame.slideAccel;
        this.fullScreenSize = srcFrame.fullScreenSize;
        this.appearWithSlide = srcFrame.appearWithSlide;
        this.useStayTime = srcFrame.useStayTime;
        this.dissolve = srcFrame.dissolve;
        this.dissolveTime = srcFrame.dissolveTime;
    }

    public override bool IsSame(FrameData data)
    {
        FrameDataCutScene dest = data as FrameDataCutScene;

        if (dest.cutSceneImage != this.cutSceneImage)
            return false;
        if (dest.cutSceneImageUrl.Equals(this.cutSceneImageUrl) == false)
            return false;
        if (dest.beforeDelay != this.beforeDelay)
            return false;
        if (dest.afterDelay != this.afterDelay)
            return false;
        if (dest.fadeInTime != this.fadeInTime)
            return false;
        if (dest.fadeOutTime != this.fadeOutTime)
            return false;
        if (dest.stayTime != this.stayTime)
            return false;
        // Vector2.Equals compares components exactly, unlike the tolerance-based checks below.
        if (dest.pos.Equals(pos) == false)
            return false;
        if (dest.appearPos.Equals(this.appearPos) == false)
            return false;
        if (!MathUtil.NearlyEqual(dest.slideSpeed, this.slideSpeed, float.Epsilon))
            return false;
        if (!MathUtil.NearlyEqual(dest.slideAccel, this.slideAccel, float.Epsilon))
            return false;
        if (dest.appearWithSlide != this.appearWithSlide)
            return false;
        if (dest.fullScreenSize != this.fullScreenSize)
            return false;
        if (dest.useStayTime != this.useStayTime)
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

        // These ten attributes are required and throw when missing. CutSceneAppearWithSlide is
        // stored as an integer where only 1 means true. The attributes after them are optional and
        // keep the current values when absent.
        cutSceneImageUrl = node.Attributes["CutSceneImage"].Value;
        beforeDelay = float.Parse(node.Attributes["CutSceneBeforeDelay"].Value, CultureInfo.InvariantCulture);
        afterDelay = float.Parse(node.Attributes["CutSceneAfterDelay"].Value, CultureInfo.InvariantCulture);
        pos.x = float.Parse(node.Attributes["CutScenePosX"].Value, CultureInfo.InvariantCulture);
        pos.y = float.Parse(node.Attributes["CutScenePosY"].Value, CultureInfo.InvariantCulture);
        appearPos.x = float.Parse(node.Attributes["CutSceneAppearPosX"].Value, CultureInfo.InvariantCulture);
        appearPos.y = float.Parse(node.Attributes["CutSceneAppearPosY"].Value, CultureInfo.InvariantCulture);
        slideSpeed = float.Parse(node.Attributes["CutSceneSlideSpeed"].Value, CultureInfo.InvariantCulture);
        slideAccel = float.Parse(node.Attributes["CutSceneSlideAccel"].Value, CultureInfo.InvariantCulture);
        appearWithSlide = int.Parse(node.Attributes["CutSceneAppearWithSlide"].Value) == 1 ? true : false;

        if (null != node.Attributes["CutSceneFullScreen"])
        {
            fullScreenSize = bool.Parse(node.Attributes["CutSceneFullScreen"].Value);
        }

        if (null != node.Attributes["CutSceneFadeInTime"])
        {
            fadeInTime = float.Parse(node.Attributes["CutSceneFadeInTime"].Value, CultureInfo.InvariantCulture);
        }

        if (null != node.Attributes["CutSceneFadeOutTime"])
        {
            fadeOutTime = float.Parse(node.Attributes["CutSceneFadeOutTime"].Value, CultureInfo.InvariantCulture);
        }

        if (null != node.Attributes["CutSceneStayTime"])
        {
            stayTime = float.Parse(node.Attributes["CutSceneStayTime"].Value, CultureInfo.InvariantCulture);
        }

        if (null != node.Attributes["CutSceneUseStayTime"])
        {
            useStayTime = bool.Parse(node.Attributes["CutSceneUseStayTime"].Value);
        }

        if (null != node.Attributes["CutSceneDissolve"])
        {
            dissolve = bool.Parse(node.Attributes["CutSceneDissolve"].Value);
        }

        if (null != node.Attributes["CutSceneDissolveTime"])
        {
            dissolveTime = float.Parse(node.Attributes["CutSceneDissolveTime"].Value, CultureInfo.InvariantCulture);
        }

        if (0 < cutSceneImageUrl.Length)
        {
            if (cutSceneImageUrl.StartsWith("Assets/ProjectA/AssetBundle_Resources"))
            {
                cutSceneImageUrl = cutSceneImageUrl.Substring("Assets/ProjectA/AssetBundle_Resources".Length + 1);
            }
            else if (cutSceneImageUrl.StartsWith("Assets/ProjectA/Resources"))
            {
                cutSceneImageUrl = cutSceneImageUrl.Substring("Assets/ProjectA/Resources".Length + 1);
            }
        }
    }

    public override void FrameBegin()
    {
        base.FrameBegin();

        if (null == _dialog)
        {
            _dialog = Singleton<UIManager>.Instance.Dialog;
        }

        // An empty URL skips setup and ends the frame, leaving the texture where it is.
        if (string.IsNullOrEmpty(cutSceneImageUrl))
        {
            _cutScenePos = _dialog.textureCutScene.transform.localPosition;
            // Update then returns false on its first call, and the position it writes back is the
            // one just read, so nothing moves.
            _phase = Phase.CutSceneComplete;
            return;
        }

        // Resets every timer so a frame begun again starts its delays and stay time from zero.
        // _slideSpeed is set later by StartAppear.
        _phase = Phase.BeforeDelay;
        _elapsedTime = 0;
        _beforeDelayElapsedTime = 0;
        _afterDelayElapsedTime = 0;

        if (dissolve)
        {
            // Copies the current texture one depth lower with the same parent and transform, so
            // the old image stays on screen while textureCutScene takes the new one.
            _prevCutSceneTexture = GameObject.Instantiate(_dialog.textureCutScene);
            _prevCutSceneTexture.transform.parent = _dialog.textureCutScene.transform.parent;
            _prevCutSceneTexture.transform.localScale = _dialog.textureCutScene.transform.localScale;
            _prevCutSceneTexture.transform.localPosition = _dialog.textureCutScene.transform.localPosition;
            _prevCutSceneTexture.transform.localRotation = _dialog.textureCutScene.transform.localRotation;
            _prevCutSceneTexture.depth -= 1;
            _prevCutSceneTexture.gameObject.SetActive(true);
        }

        // Loads by the path with its last four characters removed.
        _dialog.textureCutScene.mainTexture = Singleton<TextureManager>.Instance.Load(cutSceneImageUrl.Substring(0, cutSceneImageUrl.Length - 4));
        _dialog.textureCutScene.MakePixelPerfect();

        var size = Singleton<UITextureSetting>.Instance.GetSizeData(_dialog.textureCutScene.mainTexture as Texture2D);
        float fullWidth = 722.0f;
        float fullHeight = 1280.0f;
        // localSize is read after MakePixelPerfect. An original size of 1024x768 over a localSize
        // of 512x384 gives a scale of (2, 2).
        float widthRatio = size.originalSize.x / _dialog.textureCutScene.localSize.x;
        float heightRatio = size.originalSize.y / _dialog.textureCutScene.localSize.y;

        if (fullScreenSize == true)
        {
            // Full screen stretches to 722 by 1280 whatever the aspect. A localSize of 361x640
            // gives (2, 2), and 722x640 gives (1, 2).
            float fullwidthRatio = fullWidth / _dialog.textureCutScene.localSize.x;
            float fullheightRatio = fullHeight / _dialog.textureCutScene.localSize.y;

            _dialog.textureCutScene.transform.localScale = new Vector3(fullwidthRatio, fullheightRatio, 1);
        }
        else
        {
            _dialog.textureCutScene.transform.localScale = new Vector3(widthRatio, heightRatio, 1);
        }

        // The image starts invisible. StartAppear then fades it in, or sets alpha 1 for a slide.
        _dialog.textureCutScene.alpha = 0;

        // Captured after scaling but before StartAppear moves the texture.
        _cutScenePos = _dialog.textureCutScene.transform.localPosition;

        NGUITools.SetActive(_dialog.textureCutScene.gameObject, true);
    }

    /// <summary>
    /// Called by UIAlphaProcessor when a fade-in reaches 1, whether StartAppear or a touch callback
    /// started that fade.
    /// </summary>
    void AppearComplete(UIRect ui, float finalAlpha)
    {
        _phase = Phase.Waiting;

        if (useStayTime == false)
        {
            // With no stay time, the player must touch to go on, so the touch mark is shown.
            _dialog.ShowTouchMark();
        }
    }

    /// <summary>
    /// Fade-out callback. AfterDelay then counts down afterDelay.
    /// </summary>
    void DisappearComplete(UIRect ui, float finalAlpha)
    {
        _phase = Phase.AfterDelay;
    }

    public override bool Update()
    {
        switch (_phase)
        {
            case Phase.BeforeDelay:
                // While touching, the delay passes 2.4 times faster: a beforeDelay of 0.12 passes
                // after 0.05 s of touch.
                if (IsTouching)
                    _beforeDelayElapsedTime += TimeManager.GetUnscaledDeltaTime() * 2.4f;
                else
                    _beforeDelayElapsedTime += TimeManager.GetUnscaledDeltaTime(); 

                if (_beforeDelayElapsedTime >= beforeDelay)
                    StartAppear();
                break;
            case Phase.Dissolve:
                if (dissolve)
                {
                    StartDissolving();
                }
                else
                {
                    StartAppear();
                }
                break;
            // Dissolving and Disappear are only waited out here; their callbacks change the phase.
            case Phase.Dissolving:
                break;
            case Phase.Appear:
                // A fade-in advances through its UIAlphaProcessor callback, so only a slide needs
                // work each frame here.
                if (appearWithSlide == true)
                {
                    UpdateAppearWithSlide();
                }
                break;
            case Phase.Waiting:
                if (useStayTime == true)
                {
                    if (IsTouching)
                        _elapsedTime += TimeManager.GetUnscaledDeltaTime() * 2.4f;
                    else
                        _elapsedTime += TimeManager.GetUnscaledDeltaTime();

                    // A stayTime of 2.0 passes in about 0.83 s if a touch is held the whole time.
                    if (_elapsedTime >= stayTime)
                        StartDisappear();
                }
                else
                {
                    // IsTouching is checked on each Update, so a touch still held from an earlier
                    // phase also ends the wait.
                    if (IsTouching)
                    {
                        StartDisappear();

                        _dialog.HideTouchMark();
                    }
                }
                break;
            case Phase.Disappear:
                break;
            case Phase.AfterDelay:
                if (IsTouching)
                    _afterDelayElapsedTime += TimeManager.GetUnscaledDeltaTime() * 2.4f;
                else
                    _afterDelayElapsedTime += TimeManager.GetUnscaledDeltaTime();

                // Same 2.4 rule as BeforeDelay, applied to afterDelay.
                if (_afterDelayElapsedTime >= afterDelay)
                    _phase = Phase.CutSceneComplete;
                break;
            case Phase.CutSceneComplete:
                // Keeps writing the position captured in FrameBegin, which undoes the move to pos
                // or a slide. Update returns false from here on.
                _dialog.textureCutScene.transform.localPosition = _cutScenePos;

                break;
        }

        return Phase.CutSceneComplete != _phase;
    }

    /// <summary>
    /// The dissolve time is scaled by 2.4 if a touch is already held when it starts. Later touches
    /// go through ChangeSpeed in BeginTouch and EndTouch.
    /// </summary>
    void StartDissolving()
    {
        float finalDissolveTime = dissolveTime;

        if (IsTouching)
            finalDissolveTime *= 2.4f;

        _uiDissolve = new UIDissolve();
        _uiDissolve.currentImage = _prevCutSceneTexture;
        _uiDissolve.appearImage = _dialog.textureCutScene;
        _uiDissolve.FinishListener += DissolveFinished;
        _uiDissolve.Do(finalDissolveTime);
    }

    void DissolveFinished()
    {
        // Ends Dissolving by entering Appear, where Update acts only for a slide.
        _phase = Phase.Appear;
    }

    void UpdateAppearWithSlide()
    {
        // Acceleration is scaled by 2.4 while touching, but the step below uses plain unscaled
        // time. With slideSpeed 100, slideAccel 50 and a 0.02 s frame, the speed becomes 101 and
        // the step 2.02 units, or 102.4 while touching.
        if (IsTouching)
            _slideSpeed += slideAccel * TimeManager.GetUnscaledDeltaTime() * 2.4f;
        else
            _slideSpeed += slideAccel * TimeManager.GetUnscaledDeltaTime();

        // MoveTowards never overshoots, so the position lands exactly on pos and the checks below
        // can succeed.
        _dialog.textureCutScene.transform.localPosition = Vector3.MoveTowards(_dialog.textureCutScene.transform.localPosition, pos, _slideSpeed * TimeManager.GetUnscaledDeltaTime());

        // Reaching pos sets Waiting directly, so AppearComplete does not run on this path and no
        // touch mark is shown.
        if (MathUtil.NearlyEqual(_dialog.textureCutScene.transform.localPosition.x, pos.x, float.Epsilon))
        {
            if (MathUtil.NearlyEqual(_dialog.textureCutScene.transform.localPosition.y, pos.y, float.Epsilon))
                _phase = Phase.Waiting;
        }
    }

    /// <summary>
    /// The rate is the reciprocal of the duration: a fadeOutTime of 0.5 gives 2, or 4.8 while
    /// touching. A duration of 0 gives infinity.
    /// </summary>
    float GetFadeOutSpeed()
    {
        if (IsTouching)
            return 1.0f / fadeOutTime * 2.4f;
        else
            return 1.0f / fadeOutTime;
    }

    /// <summary>
    /// Same rule as GetFadeOutSpeed, applied to fadeInTime.
    /// </summary>
    float GetFadeInSpeed()
    {
        if (IsTouching)
            return 1.0f / fadeInTime * 2.4f;
        else
            return 1.0f / fadeInTime;
    }

    /// <summary>
    /// Returns AlphaSpeed, or 2.4 times it while touching.
    /// </summary>
    float GetAlphaSpeed()
    {
        if (IsTouching)
            return AlphaSpeed * 2.4f;
        else
            return AlphaSpeed;
    }

    void StartAppear()
    {
        _phase = Phase.Appear;

        // A slide shows the image fully opaque at appearPos at once and moves it in Update.
        if (appearWithSlide == true)
        {
            _dialog.textureCutScene.alpha = 1;
            _dialog.textureCutScene.transform.localPosition = new Vector3(appearPos.x, appearPos.y, 0);
            _slideSpeed = slideSpeed;
        }

        // With neither slide nor dissolve, the image is placed at pos and faded from 0 to 1 at
        // GetFadeInSpeed. AppearComplete then moves the phase on.
        if (dissolve == false && appearWithSlide == false)
        {
            _dialog.textureCutScene.transform.localPosition = pos;
            Singleton<UIAlphaProcessor>.Instance.AddUI(_dialog.textureCutScene, 0.0f, 1.0f, GetFadeInSpeed(), AppearComplete);
        }
    }

    void StartDisappear()
    {
        _phase = Phase.Disappear;
        // Removes any fade still registered for the texture, then fades from 1 down to 0 with a
        // negative rate, starting at 1 whatever the current alpha is.
        Singleton<UIAlphaProcessor>.Instance.Remove(_dialog.textureCutScene.gameObject);
        Singleton<UIAlphaProcessor>.Instance.AddUI(_dialog.textureCutScene, 1.0f, 0.0f, -GetFadeOutSpeed(), DisappearComplete);
    }

    /// <summary>
    /// Each tap skips one step: BeforeDelay starts the appearance, a dissolve is forced to finish,
    /// Appear jumps to full alpha in Waiting, Waiting starts the fade-out, and Disappear or
    /// AfterDelay end the frame with the texture hidden.
    /// </summary>
    public override void Tap()
    {
        switch (_phase)
        {
            case Phase.BeforeDelay:
                StartAppear();
                break;
            case Phase.Dissolve:
            case Phase.Dissolving:
                _phase = Phase.Appear;
                if (null != _uiDissolve)
                {
                    _uiDissolve.ForceFinish();
                    _uiDissolve = null;
                }
                break;
            case Phase.Appear:
                // Jumps to Waiting without AppearComplete, so no touch mark is shown and a slide
                // stops where it is.
                _phase = Phase.Waiting;
                Singleton<UIAlphaProcessor>.Instance.Remove(_dialog.textureCutScene.gameObject);
                _dialog.textureCutScene.alpha = 1;
                break;
            case Phase.Waiting:
                StartDisappear();
                _dialog.HideTouchMark();
                break;
            case Phase.Disappear:
            case Phase.AfterDelay:
                // Hides the texture at once. CutSceneComplete then restores its captured position.
                _phase = Phase.CutSceneComplete;
                _dialog.textureCutScene.alpha = 0;
                NGUITools.SetActive(_dialog.textureCutScene.gameObject, false);
                break;
        }
    }

    /// <summary>
    /// In Appear and Disappear, the running fade is replaced by one that starts from the current
    /// alpha at AlphaSpeed times 2.4, which is 2.88, instead of the rate from fadeInTime or
    /// fadeOutTime.
    /// </summary>
    public override void BeginTouch()
    {
        switch (_phase)
        {
            case Phase.Dissolve:
            case Phase.Dissolving:
                if (null != _uiDissolve)
                {
                    _uiDissolve.ChangeSpeed(2.4f);
                }
                break;
            case Phase.Appear:
                Singleton<UIAlphaProcessor>.Instance.Remove(_dialog.textureCutScene.gameObject);
                Singleton<UIAlphaProcessor>.Instance.AddUI(_dialog.textureCutScene, _dialog.textureCutScene.alpha, 1.0f, AlphaSpeed * 2.4f, AppearComplete);
                break;
            case Phase.Waiting:
                // With no stay time, a touch in Waiting starts the fade-out at once, just as
                // Update does when it sees IsTouching.
                if (useStayTime == false)
                {
                    StartDisappear();

                    _dialog.HideTouchMark();
                }
                break;
            case Phase.Disappear:
                Singleton<UIAlphaProcessor>.Instance.Remove(_dialog.textureCutScene.gameObject);
                Singleton<UIAlphaProcessor>.Instance.AddUI(_dialog.textureCutScene, _dialog.textureCutScene.alpha, 0.0f, -(AlphaSpeed * 2.4f), DisappearComplete);
                break;
            case Phase.BeforeDelay:
            case Phase.AfterDelay:
            case Phase.CutSceneComplete:
                break;
        }
    }

    /// <summary>
    /// Undoes BeginTouch: fades go on from the current alpha at AlphaSpeed, 1.2, and a dissolve
    /// goes back to speed 1.0.
    /// </summary>
    public override void EndTouch()
    {
        switch (_phase)
        {
            case Phase.Dissolve:
            case Phase.Dissolving:
                if (null != _uiDissolve)
                {
                    _uiDissolve.ChangeSpeed(1.0f);
                }
                break;
            case Phase.Appear:
                Singleton<UIAlphaProcessor>.Instance.Remove(_dialog.textureCutScene.gameObject);
                Singleton<UIAlphaProcessor>.Instance.AddUI(_dialog.textureCutScene, _dialog.textureCutScene.alpha, 1.0f, AlphaSpeed, AppearComplete);
                break;
            // A stay timer reads IsTouching in Update, so nothing changes here.
            case Phase.Waiting:
                break;
            case Phase.Disappear:
                Singleton<UIAlphaProcessor>.Instance.Remove(_dialog.textureCutScene.gameObject);
                Singleton<UIAlphaProcessor>.Instance.AddUI(_dialog.textureCutScene, _dialog.textureCutScene.alpha, 0.0f, -AlphaSpeed, DisappearComplete);
                break;
            case Phase.BeforeDelay:
            case Phase.AfterDelay:
            case Phase.CutSceneComplete:
                break;
        }
    }
}
