/*
 * Extends the tutorial soldier with a second effect: a gauge effect parented under a given
 * transform. Attaching first detaches any previous gauge effect. Detaching either destroys the
 * effect at once or lets its FXAlphaDestroy run with a short duration, and both paths clear the
 * references. Clear and the soldier-destroy notice force-detach the gauge effect after their base
 * handling.
 */
using UnityEngine;

using ProjectA;


public class StageSoldier : TutorialSoldier
{
    public GameObject gaugefxObject = null;
    public FXAlphaDestroy gaugefxAlphaDestroy = null;

    public override void Clear()
    {
        base.Clear();
        DeatchGaugeEffect(true);
    }

    public void AttachGaugeEffect(Transform trans, GameObject fxEffectObject)
    {
        if (null == fxEffectObject)
            return;
        DeatchGaugeEffect(true);
        gaugefxObject = fxEffectObject;
        gaugefxObject.transform.SetParent(trans);
        gaugefxObject.transform.localScale = Vector3.one;
        gaugefxObject.transform.localPosition = Vector3.zero;

        gaugefxAlphaDestroy = gaugefxObject.GetComponent<FXAlphaDestroy>();
        // When the fade component finishes, OnNotify_DestroyGaugeEffect drops the references, so
        // later detaches return early.
        gaugefxAlphaDestroy.FinishEvent += OnNotify_DestroyGaugeEffect;
    }

    public void DeatchGaugeEffect(bool force)
    {
        if (gaugefxObject == null)
            return;
        
        gaugefxAlphaDestroy.FinishEvent -= OnNotify_DestroyEffect;
        if (force)
        {
            UnityEngine.Object.Destroy(gaugefxObject);
        }
        else
        {
            // The non-forced path sets zero delay and a 0.02 duration and leaves the object for
            // FXAlphaDestroy to handle.
            gaugefxAlphaDestroy.delay = 0.0f;
            gaugefxAlphaDestroy.duration = 0.02f;
            gaugefxAlphaDestroy.enabled = true;
        }
        gaugefxObject = null;
        gaugefxAlphaDestroy = null;
    }

    public override void OnNotify_DestroySoldier()
    {
        base.OnNotify_DestroySoldier();
        DeatchGaugeEffect(true);
    }

    public void OnNotify_DestroyGaugeEffect()
    {
        gaugefxObject = null;
        gaugefxAlphaDestroy = null;
    }

    public void Copy(StageSoldier src)
    {
        base.Copy(src);
        // The gauge effect object and its destroy component are shared with the source.
        this.gaugefxObject = src.gaugefxObject;
        this.gaugefxAlphaDestroy = src.gaugefxAlphaDestroy;
    }
}
