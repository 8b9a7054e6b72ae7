// Stand-in for LeanTween (tween engine): tweens move values over frames, driven by the Update of a hidden "~LeanTween" GameObject.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// This enum stops at the circ eases, unlike LeanTween, whose LeanTweenType also has back, bounce,
/// elastic, spring and punch types.
/// </summary>
public enum LeanTweenType
{
    notUsed, linear, easeOutQuad, easeInQuad, easeInOutQuad, easeInCubic, easeOutCubic, easeInOutCubic,
    easeInQuart, easeOutQuart, easeInOutQuart, easeInQuint, easeOutQuint, easeInOutQuint,
    easeInSine, easeOutSine, easeInOutSine, easeInExpo, easeOutExpo, easeInOutExpo, easeInCirc, easeOutCirc, easeInOutCirc
}

public class LeanTween : MonoBehaviour
{
    static readonly List<LTDescr> s_tweens = new List<LTDescr>();
    static LeanTween s_runner;

    public static void init()
    {
        if (s_runner != null) return;
        var go = new GameObject("~LeanTween");
        go.hideFlags = HideFlags.HideInHierarchy;
        DontDestroyOnLoad(go);
        s_runner = go.AddComponent<LeanTween>();
    }

    void Update()
    {
        foreach (var t in s_tweens.ToArray())
            if (!t.Step()) s_tweens.Remove(t);
    }

    static LTDescr Add(GameObject go, float time, Action start, Action<float> apply)
    {
        init();
        var d = new LTDescr(go, time, start, apply);
        s_tweens.Add(d);
        return d;
    }

    public static LTDescr value(GameObject gameObject, float from, float to, float time)
    {
        LTDescr d = null;
        d = Add(gameObject, time, null, e => d.onUpdate?.Invoke(from + (to - from) * e));
        return d;
    }

    public static LTDescr move(GameObject gameObject, Vector3 to, float time)
    {
        var tr = gameObject.transform; Vector3 from = default;
        return Add(gameObject, time, () => from = tr.position, e => tr.position = from + (to - from) * e);
    }

    public static LTDescr moveSpline(GameObject gameObject, Vector3[] path, float time)
    {
        var tr = gameObject.transform; var spline = new LTSpline(path);
        LTDescr d = null;
        d = Add(gameObject, time, null, e =>
        {
            var p = spline.point(e);
            if (d.orientToPath && (p - tr.position).sqrMagnitude > 0f) tr.LookAt(p);
            tr.position = p;
        });
        return d;
    }

    public static LTDescr rotate(GameObject gameObject, Vector3 to, float time)
    {
        var tr = gameObject.transform; Vector3 from = default;
        return Add(gameObject, time, () => from = tr.eulerAngles, e => tr.eulerAngles = from + (to - from) * e);
    }

    // Turns the object about its own axis by add degrees (rotateAroundLocal: the same, written to localRotation).
    public static LTDescr rotateAround(GameObject gameObject, Vector3 axis, float add, float time)
    {
        var tr = gameObject.transform; Quaternion from = default;
        return Add(gameObject, time, () => from = tr.rotation, e => tr.rotation = from * Quaternion.AngleAxis(add * e, axis));
    }

    public static LTDescr rotateAroundLocal(GameObject gameObject, Vector3 axis, float add, float time)
    {
        var tr = gameObject.transform; Quaternion from = default;
        return Add(gameObject, time, () => from = tr.localRotation, e => tr.localRotation = from * Quaternion.AngleAxis(add * e, axis));
    }

    public static LTDescr scale(GameObject gameObject, Vector3 to, float time)
    {
        var tr = gameObject.transform; Vector3 from = default;
        return Add(gameObject, time, () => from = tr.localScale, e => tr.localScale = from + (to - from) * e);
    }

    public static LTDescr delayedCall(GameObject gameObject, float delayTime, Action callback)
    {
        return Add(gameObject, delayTime, null, null).setOnComplete(callback);
    }

    public static float easeOutCirc(float start, float end, float val)
    {
        return start + (end - start) * Interpolate.Normalized(Interpolate.EaseType.EaseOutCirc, Mathf.Clamp01(val));
    }
}

public class LTDescr
{
    readonly GameObject _go;
    readonly float _time;
    readonly Action _start;
    readonly Action<float> _apply;
    float _delay, _passed;
    bool _started, _cancelled, _useEstimatedTime, _onCompleteOnStart;
    int _loops = 1;                      // -1 = forever
    LeanTweenType _ease = LeanTweenType.linear;
    AnimationCurve _curve;
    Action _onComplete;
    internal Action<float> onUpdate;
    internal bool orientToPath;

    internal LTDescr(GameObject go, float time, Action start, Action<float> apply) { _go = go; _time = time; _start = start; _apply = apply; }

    public LTDescr setEase(LeanTweenType easeType) { _ease = easeType; _curve = null; return this; }
    public LTDescr setEase(AnimationCurve easeCurve) { _curve = easeCurve; return this; }
    public LTDescr setUseEstimatedTime(bool useEstimatedTime) { _useEstimatedTime = useEstimatedTime; return this; }
    public LTDescr setOnComplete(Action onComplete) { _onComplete = onComplete; return this; }
    public LTDescr setOnUpdate(Action<float> onUpdate) { this.onUpdate = onUpdate; return this; }
    public LTDescr setOnCompleteOnStart(bool isOn) { _onCompleteOnStart = isOn; return this; }
    public LTDescr setRepeat(int repeat) { _loops = repeat; return this; }
    public LTDescr setDelay(float delay) { _delay = delay; return this; }
    public LTDescr setOrientToPath(bool doesOrient) { orientToPath = doesOrient; return this; }
    public void cancel() { _cancelled = true; }

    float Eased(float r)
    {
        if (_curve != null) return _curve.Evaluate(r);
        if (!Enum.TryParse(char.ToUpperInvariant(_ease.ToString()[0]) + _ease.ToString().Substring(1), out Interpolate.EaseType t)) t = Interpolate.EaseType.Linear;
        return Interpolate.Normalized(t, r);
    }

    // One frame; false when the tween is over (done, cancelled or its object destroyed).
    internal bool Step()
    {
        if (_cancelled || (!(_go is null) && _go == null)) return false;   // its object was destroyed
        float dt = _useEstimatedTime ? Time.unscaledDeltaTime : Time.deltaTime;
        if (_delay > 0f) { _delay -= dt; return true; }
        if (!_started)
        {
            _started = true;
            _start?.Invoke();
            if (_onCompleteOnStart) _onComplete?.Invoke();
            if (_cancelled) return false;
        }
        _passed += dt;
        float r = _time <= 0f ? 1f : Mathf.Clamp01(_passed / _time);
        _apply?.Invoke(Eased(r));
        if (r < 1f) return !_cancelled;
        if (_loops < 0 || --_loops > 0)
        {
            _passed = 0f;
            if (_onCompleteOnStart) _onComplete?.Invoke();
            return !_cancelled;
        }
        if (!_onCompleteOnStart) _onComplete?.Invoke();
        return false;
    }
}

// Catmull-Rom path through pts[1..n-2]; pts[0] and pts[n-1] only shape the ends. point() runs at even speed along the chords.
public class LTSpline
{
    readonly Vector3[] _pts;
    readonly float[] _cum;

    public LTSpline(params Vector3[] pts)
    {
        _pts = pts;
        int segs = Math.Max(pts.Length - 3, 0);
        _cum = new float[segs + 1];
        for (int i = 0; i < segs; i++) _cum[i + 1] = _cum[i] + (pts[i + 2] - pts[i + 1]).magnitude;
    }

    public Vector3 point(float ratio)
    {
        if (_pts.Length < 4) return _pts.Length == 0 ? Vector3.zero : Vector3.Lerp(_pts[0], _pts[_pts.Length - 1], ratio);
        int segs = _cum.Length - 1, i = 0;
        float total = _cum[segs], r = Mathf.Clamp01(ratio), t;
        if (total <= 0f) { i = Math.Min((int)(r * segs), segs - 1); t = r * segs - i; }
        else
        {
            float want = r * total;
            while (i < segs - 1 && _cum[i + 1] < want) i++;
            float len = _cum[i + 1] - _cum[i];
            t = len <= 0f ? 0f : (want - _cum[i]) / len;
        }
        Vector3 p0 = _pts[i], p1 = _pts[i + 1], p2 = _pts[i + 2], p3 = _pts[i + 3];
        return 0.5f * (2f * p1 + (p2 - p0) * t + (2f * p0 - 5f * p1 + 4f * p2 - p3) * (t * t) + (3f * p1 - p0 - 3f * p2 + p3) * (t * t * t));
    }

    public void gizmoDraw()
    {
        Vector3 prev = point(0f);
        for (int i = 1; i <= 50; i++) { var p = point(i / 50f); Gizmos.DrawLine(prev, p); prev = p; }
    }
}
