/*
 * Scales targetObj uniformly along the shared appear curve from UIManager, then sets its scale to
 * one and removes this component once scaled time passes the curve's last key.
 */
using UnityEngine;

public class UIAppearScale : MonoBehaviour
{

    public GameObject targetObj;
    private AnimationCurve _scaleCurve;
    private float _scaleTime;
    private float _duration;


    void Awake()
    {
        _scaleCurve = Singleton<UIManager>.Instance.ShareProperty.appearScaleData.scaleCurve;
        // Duration is the last key's time, for example 0.3 s; the curve must have at least one
        // key.
        _duration = _scaleCurve.keys[_scaleCurve.length - 1].time;
    }

    void Update()
    {
        float scale = _scaleCurve.Evaluate(_scaleTime);
        if (_duration <= _scaleTime)
        {
            targetObj.transform.localScale = Vector3.one;
            targetObj = null;
            Destroy(this);
            return;
        }

        targetObj.transform.localScale = new Vector3(scale, scale, scale);

        _scaleTime += Time.deltaTime;
    }
}
