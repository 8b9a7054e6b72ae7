/*
 * Configures the tutorial background overlay, fetching or creating it as needed. Box and Round cut
 * a spotlight over a custom rectangle or a tutorial object, while the None variants only set the
 * background type. Object targets are sized from their NGUI widget bounds or an explicit size,
 * plus addSize.
 */
using UnityEngine;
using ProjectA;

public class TutorialFunctionSpotlightBG : TutorialFunction
{
    public ETutorialObjectType targetType;

    public ESpotLightType spotLightType = ESpotLightType.Box;

    public Vector3 addPos = Vector2.zero;
    public Vector2 size = Vector2.zero;
    public Vector2 addSize = Vector2.zero;

    protected override void OnUpdateFunction()
    {
        // Spot types not listed here match no case and leave the background untouched.
        switch (spotLightType)
        {
            case ESpotLightType.Box:
            case ESpotLightType.Round:
                SpotLight();
                break;

            case ESpotLightType.NoneBlack:
            case ESpotLightType.NoneWhite:
            case ESpotLightType.NoneBlack7:
            case ESpotLightType.NoneBlack9:
                UI_TutorialBG bg = Singleton<UIManager>.Instance.GetOrCreateUI<UI_TutorialBG>("TutorialBG", true, true, null, true);
                if (null != bg)
                {
                    bg.SetType(spotLightType);
                }
                break;
        }
    }

    public void SpotLight()
    {
        switch (targetType)
        {
            case ETutorialObjectType.Custom:
                SpotLight_Custom();
                break;

            default:
                SpotLight_Target();
                break;
        }
    }

    public void SpotLight_Custom()
    {
        UI_TutorialBG bg = Singleton<UIManager>.Instance.GetOrCreateUI<UI_TutorialBG>("TutorialBG", true,true, null, true);
        if(null != bg)
        {
            // Custom spots use addPos as the position and size plus addSize as the extent, with no
            // target object.
            bg.SetSpotLight_Target(spotLightType, addPos, size + addSize);
        }
    }

    public void SpotLight_Target()
    {
        GameObject target = Singleton<UIManager>.Instance.FindTutorialObject(targetType);
        if (null == target)
        {
            return;
        }

        UI_TutorialBG bg = Singleton<UIManager>.Instance.GetOrCreateUI<UI_TutorialBG>("TutorialBG", true, true, null, true);
        if (null == bg)
        {
            return;
        }

        // With no sprite under the target, the raw size fields are passed and the background works
        // from the target itself.
        if (null == target.GetComponentInChildren<UISprite>()) // widget null, use size
        {
            bg.SetSpotLight_Target(spotLightType, target, addPos, size + addSize);
        }
        else
        {
            Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds(target.transform);

            Vector2 calced = Vector2.zero;
            // Sizes are truncated to whole units; for example, bounds 120.6 wide plus addSize.x 10
            // gives 130.
            if (size == Vector2.zero)
            {
                calced.x = (int)(bounds.size.x + addSize.x);
                calced.y = (int)(bounds.size.y + addSize.y);
            }
            else
            {
                calced.x = (int)(size.x + addSize.x);
                calced.y = (int)(size.y + addSize.y);
            }

            bg.SetSpotLight_Target(spotLightType, target, addPos, calced);
        }
    }
}
