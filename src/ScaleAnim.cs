/*
 * Plays per-axis scale curves over time on the transform, using TimeManager's delta time.
 * StartScaleAnim resets the clock and records the current scale. Each Update then evaluates the
 * three curves at the elapsed time. It either multiplies them into the recorded scale or, with
 * OriginScale set, uses the curve values directly.
 */
using UnityEngine;

public class ScaleAnim : MonoBehaviourExtend
{
    public bool startOnAwake;
    public bool loop;
    public AnimationCurve x = new AnimationCurve(new Keyframe(0, 1), new Keyframe(1, 1));
    public AnimationCurve y = new AnimationCurve(new Keyframe(0, 1), new Keyframe(1, 1));
    public AnimationCurve z = new AnimationCurve(new Keyframe(0, 1), new Keyframe(1, 1));
    public float duration = 1f;

    public bool OriginScale;

    float _elapsedTime;
    private bool _isPlay;
    private Vector3 _updateScale;
    private Vector3 _originScale;

    private void Awake()
    {
        base.Awake();

        if (startOnAwake)
        {
            StartScaleAnim();
        }
    }

    void Init()
    {
        this._elapsedTime = 0;
        this._isPlay = false;
    }

    public void StartScaleAnim()
    {
        Init();
        this._isPlay = true;
        // The scale is recorded at each start, so a restart scales from whatever the scale is at
        // that moment.
        _originScale = trans.localScale;
    }

    void UpdateScale(float deltaTime)
    {
        if (!_isPlay)
        {
            return;
        }

        // Play stops only after the time passes duration, so that frame still applies the curves.
        // With loop set, the time keeps growing and the curves' wrap modes decide the values past
        // their last key.
        if (!loop && _elapsedTime > duration)
        {
            _isPlay = false;
        }

        if (!OriginScale)
        {
            _updateScale.x = _originScale.x * x.Evaluate(_elapsedTime);
            _updateScale.y = _originScale.y * y.Evaluate(_elapsedTime);
            _updateScale.z = _originScale.z * z.Evaluate(_elapsedTime);
        }
        else
        {
            _updateScale.x = x.Evaluate(_elapsedTime);
            _updateScale.y = y.Evaluate(_elapsedTime);
            _updateScale.z = z.Evaluate(_elapsedTime);
        }
        

        trans.localScale = this._updateScale;
        this._elapsedTime += deltaTime;
    }

    void Update()
    {
        float deltaTime = TimeManager.GetDeltaTime();
        this.UpdateScale(deltaTime);
    }
}
