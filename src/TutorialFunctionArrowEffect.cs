/*
 * Spawns an arrow effect from prefabEffect, turns its sprite to point in the chosen direction,
 * places it, and registers it with TutorialManager under effectKey so a later step can remove it.
 * When attachGuideEffect is set and a TutorialFunctionGuideEffect on the same object has a focus
 * effect, the arrow goes to that focus position plus arrowOffset. Otherwise it goes to arrowOffset
 * alone. A None direction creates nothing.
 */
using System;
using UnityEngine;

public class TutorialFunctionArrowEffect : TutorialFunction
{
    public GameObject prefabEffect;

    public ETutorialArrowDirType eArrowDirType;

    public bool attachGuideEffect;

    public Vector3 arrowOffset = Vector2.zero;

    /// <summary>
    /// This key is shared with TutorialManager, and TutorialConditionStageEnterRegisterItem's
    /// removeEffectKey can name it to destroy the arrow.
    /// </summary>
    public int effectKey;

    /// <summary>
    /// Stays null when the direction is None, and that skips registration.
    /// </summary>
    private GameObject _effectObject;

    private UISprite _effectSprite;

    private Transform _effectTrans;

    protected override void OnUpdateFunction()
    {
        this.CreateEffect();
        if (null != this._effectObject)
        {
            UI_TutorialEffect component = this._effectObject.GetComponent<UI_TutorialEffect>();
            if (null != component)
            {
                component._effectKey = this.effectKey;
            }
            // Registration also runs when CreateEffect returned early for lack of a sprite,
            // because _effectObject was already assigned by then.
            Singleton<TutorialManager>.Instance.RegisterEffect(this.effectKey, this._effectObject);
        }
    }

    private void CreateEffect()
    {
        if (ETutorialArrowDirType.None == this.eArrowDirType)
        {
            return;
        }
        this._effectObject = UnityEngine.Object.Instantiate<GameObject>(this.prefabEffect);
        if (null == this._effectObject)
        {
            return;
        }
        UISprite componentInChildren = this._effectObject.GetComponentInChildren<UISprite>();
        if (null == componentInChildren)
        {
            return;
        }
        Transform transform = this._effectObject.transform;
        // The effect is parented to the UI manager with unit scale and zero position, so
        // arrowOffset is measured from that root.
        transform.parent = Singleton<UIManager>.Instance.transform;
        transform.localScale = Vector3.one;
        transform.localPosition = Vector3.zero;
        float angle = 0f;
        Vector3 axis = new Vector3(0f, 0f, 1f);
        // The rotation is about the z axis, and Left is the unrotated sprite. For example, Bottom
        // turns it 90°, Right 180° and Top -90°.
        switch (this.eArrowDirType)
        {
            case ETutorialArrowDirType.Bottom:
                angle = 90f;
                break;
            case ETutorialArrowDirType.Left:
                angle = 0f;
                break;
            case ETutorialArrowDirType.Right:
                angle = 180f;
                break;
            case ETutorialArrowDirType.Top:
                angle = -90f;
                break;
        }
        componentInChildren.cachedTransform.localRotation = Quaternion.AngleAxis(angle, axis);
        if (this.attachGuideEffect)
        {
            TutorialFunctionGuideEffect component = base.GetComponent<TutorialFunctionGuideEffect>();
            if (null != component && null != component._focusEffect)
            {
                componentInChildren.cachedTransform.localPosition = component._focusEffect.transform.localPosition + this.arrowOffset;
                return;
            }
        }
        componentInChildren.cachedTransform.localPosition = this.arrowOffset;
    }
}
