/*
 * Spawns a guide focus effect under the UI manager and copies the inspector's animation and shape
 * settings onto it. It then sizes and places the effect over a target and can cut a matching
 * spotlight in the tutorial background. The target is a custom rectangle, or a tutorial object
 * measured by its NGUI widget bounds or projected from the 3D stage camera. The effect is
 * registered under effectKey so later steps can play or destroy it.
 */
using UnityEngine;

public class TutorialFunctionGuideEffect : TutorialFunction
{
    /// <summary>
    /// Holds the instance made by the last run; UpdateTransform and SpotLight both read it, so it
    /// must be set first.
    /// </summary>
    public UI_TutorialGuideFocusEffect _focusEffect { get; private set; }
    public UI_TutorialGuideFocusEffect prefabEffect;
    public ETutorialObjectType targetType;
    public int effectKey;
    public bool useSpotLight = false;

    public ETutorialGuideTargetType eGuieTargetCameraType;

    public UISprite _imageEffect { get; private set; }

    public string desc;

    // Animation
    public bool playAnim_Appear = true;
    public bool playAnim_Idle = false;
    public bool playAnim_CustomGuideBox = false;
    public bool customAnimation = false;
    public TweenScaleParam appearTween;
    public TweenScaleParam idleTween;

    public ETutorialGuidType eGuidType = ETutorialGuidType.Box;

    /// <summary>
    /// addPos shifts the final position; a nonzero size overrides measured bounds, and addSize is
    /// added to whichever size is used.
    /// </summary>
    public Vector3 addPos = Vector2.zero;
    public Vector2 size = Vector2.zero;
    public Vector2 addSize = Vector2.zero;

    protected override void OnUpdateFunction()
    {
        if (null == prefabEffect)
            return;

        _focusEffect = GameObject.Instantiate(prefabEffect) as UI_TutorialGuideFocusEffect;
        if (null == _focusEffect)
            return;

        _focusEffect.transform.parent = Singleton<UIManager>.Instance.transform;
        _focusEffect.transform.localScale = Vector3.one;
        _focusEffect.transform.localPosition = Vector3.zero;

        _focusEffect.playAnim_Appear = playAnim_Appear;
        _focusEffect.playAnim_Idle = playAnim_Idle;
        _focusEffect.playAnim_CustomGuideBox = playAnim_CustomGuideBox;
        _focusEffect.SetFocusType(eGuidType);

        if (customAnimation)
        {
            _focusEffect.appearTween = appearTween;
            _focusEffect.idleTween = idleTween;
        }

        _imageEffect = _focusEffect.imageEffect;

        // SpotLight hands the image effect to the background, so it runs only after
        // UpdateTransform has sized and placed it.
        UpdateTransform();
        SpotLight();

        _focusEffect.effectKey = effectKey;

        // The same effectKey lets the hide, play-idle and play-custom steps find this instance
        // later.
        Singleton<TutorialManager>.Instance.RegisterEffect(effectKey, _focusEffect.gameObject);
    }

    private void UpdateTransform()
    {
        switch (targetType)
        {
            case ETutorialObjectType.Custom:
                CalcBound_Custom();
                break;

            default:
                CalcBound_Target();
                break;
        }
    }

    private void CalcBound_Custom()
    {
        _focusEffect.SetPosition(addPos);
        _focusEffect.SetSize(size.x + addSize.x, size.y + addSize.y);
    }

    private void CalcBound_Target()
    {
        GameObject target = Singleton<UIManager>.Instance.FindTutorialObject(targetType);
        if (null == target)
            return;

        Vector3 pos = Vector3.zero;
        UIWidget widget = target.GetComponentInChildren<UIWidget>();
        if (null == widget)
        {
            // Without a widget there are no bounds, so with size zero only addSize gives the
            // effect its extent.
            pos = _focusEffect.transform.InverseTransformVector( target.transform.position );
            if (size == Vector2.zero)
            {
                _focusEffect.SetSize(addSize.x, addSize.y);
            }
        }
        else
        {
            Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds(target.transform);

            // UI targets already sit in the UI camera's world. Other targets are projected through
            // the stage 3D camera to screen space and back out through the UI camera, so they line
            // up with their on-screen spot.
            if (eGuieTargetCameraType == ETutorialGuideTargetType.UI)
            {
                pos = target.transform.position;
            }
            else 
            {
                Camera ui3dCamera = Singleton<UIManager>.Instance.uiSelectStage3dCamera.GetComponent<Camera>();
                Vector3 screenPos = ui3dCamera.WorldToScreenPoint(target.transform.position);
                Camera uicamera = Singleton<UIManager>.Instance.GetUICamera().GetComponent<Camera>();
                pos = uicamera.ScreenToWorldPoint(screenPos);
            }
            // Converted into UI camera local space, then the bounds centre is added; for example,
            // a target at (100, 50) with bounds centred at (0, 20) gives (100, 70) before addPos.
            pos = Singleton<UIManager>.Instance.GetUICamera().transform.InverseTransformPoint(pos);
            pos += bounds.center;
            if (size == Vector2.zero)
            {
                _focusEffect.SetSize(bounds.size.x + addSize.x, bounds.size.y + addSize.y);
            }
        }

        if (size != Vector2.zero)
        {
            _focusEffect.SetSize(size.x + addSize.x, size.y + addSize.y);
        }
        _focusEffect.SetPosition(pos + addPos);
    }


    private void SpotLight()
    {
        if (useSpotLight == false || null == _focusEffect)
            return;

        ESpotLightType type = GetSpotLightType();
        UI_TutorialBG bg = Singleton<UIManager>.Instance.GetOrCreateUI<UI_TutorialBG>("TutorialBG", true, true, null, true);
        if (null != bg)
        {
            ClipRegion region = bg.SetSpotLight_Target(type, _focusEffect.imageEffect, -20.0f, -20.0f);
            _focusEffect.SetClip(region);
        }
    }

    private ESpotLightType GetSpotLightType()
    {
        switch (eGuidType)
        {
            case ETutorialGuidType.Box:
                return ESpotLightType.Box;
            case ETutorialGuidType.Round:
                return ESpotLightType.Round;
        }

        return ESpotLightType.None;
    }
}
