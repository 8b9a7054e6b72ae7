/*
 * Tutorial step conditions are polled through UpdateCondition, which returns true once the step
 * may proceed, and Init prepares per-condition state. The alpha variant compares a UI element's
 * alpha against a threshold and looks the element up lazily through the UI manager. The click
 * variant waits for any one of a set of buttons to be clicked. It hooks their click events in Init
 * and unhooks them after the first click or when the component is destroyed.
 */
using UnityEngine;

public abstract class TutorialCondition : MonoBehaviour
{
    public abstract bool UpdateCondition();

    public virtual void Init()
    { }
}
public class TutorialConditionAlphaUI : TutorialCondition
{
    public ETutorialObjectType _AlphaObjectType;
    public float _Value = 1.0f;
    public bool _Greater = true;
    private UIRect _alphaUI;

    public override bool UpdateCondition()
    {
        // The lookup is retried on every call until an object is found, then the result is cached.
        if( _alphaUI == null )
            _alphaUI = findUIObject(_AlphaObjectType);

        // A missing target counts as a met condition.
        if( _alphaUI == null )
            return true;

        // With _Value 0.5 and _Greater true, alpha 0.6 passes and 0.4 fails; equality passes in
        // both modes.
        if( _Greater )
        {
            return _alphaUI.alpha >= _Value ? true : false;
        }
        else
        {
            return _alphaUI.alpha <= _Value ? true : false;
        }
    }
    private UIRect findUIObject(ETutorialObjectType type)
    {
        UIRect target = null;
        GameObject obj = Singleton<UIManager>.Instance.FindTutorialObject(type);
        if( obj != null )
            target = obj.GetComponent<UIRect>();

        return target;
    }
}
public class TutorialConditionButtonClick : TutorialCondition
{
    [SerializeField]
    private UIButton[] _TargetButton;
    private bool _click;
    private EventDelegate newEventDelegate;

    public override void Init()
    {
        base.Init();

        // Init must run first, or _click stays false and no button is hooked.
        _click = false;
        newEventDelegate = new EventDelegate(onClick);

        if( _TargetButton != null )
        {
            for( int i = 0; i < _TargetButton.Length; ++i )
            {
                EventDelegate.Add(_TargetButton[i].onClick, newEventDelegate);
            }
        }


    }
    public override bool UpdateCondition()
    {
        return _click;
    }
    private void onClick()
    {
        _click = true;
        removeEventDelegate();
    }
    private void removeEventDelegate()
    {
        if( _TargetButton != null )
        {
            for( int i = 0; i < _TargetButton.Length; ++i )
            {
                EventDelegate.Remove(_TargetButton[i].onClick, onClick);
            }
        }
    }
    private void OnDestroy()
    {
        removeEventDelegate();
    }
}
