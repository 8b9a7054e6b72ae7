/*
 * Fades a tutorial-tagged UI element from _From to _To alpha over _AlphaTime seconds. findUIObject
 * asks the UI manager for the object of the given tutorial type and takes its UIRect. If there is
 * none, nothing happens.
 */
using UnityEngine;

public class TutorialFunctionAlphaUI : TutorialFunction
{
    public ETutorialObjectType _AlphaObjectType;

    public float _From;

    public float _To;

    public float _AlphaTime = 1f;

    protected override void OnUpdateFunction()
    {
        UIRect uIRect = this.findUIObject(this._AlphaObjectType);
        if (uIRect != null)
        {
            // A new TweenAlpha component is added on every run, so running this repeatedly leaves
            // several tweens on the same object.
            TweenAlpha tweenAlpha = uIRect.gameObject.AddComponent<TweenAlpha>();
            tweenAlpha.enabled = true;
            tweenAlpha.duration = this._AlphaTime;
            tweenAlpha.from = this._From;
            tweenAlpha.to = this._To;
        }
    }

    private UIRect findUIObject(ETutorialObjectType type)
    {
        UIRect result = null;
        GameObject gameObject = Singleton<UIManager>.Instance.FindTutorialObject(type);
        if (gameObject != null)
        {
            result = gameObject.GetComponent<UIRect>();
        }
        return result;
    }
}
