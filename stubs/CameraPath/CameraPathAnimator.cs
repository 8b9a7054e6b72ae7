// Stand-in for Camera Path 3's CameraPathAnimator: moves its animation object (default: the main camera) along the CameraPath over pathTime seconds, then fires AnimationFinishedEvent.
using UnityEngine;

public class CameraPathAnimator : MonoBehaviour
{
    public enum animationModes { forward, reverse }
    public delegate void AnimationFinishedEventHandler();
    public event AnimationFinishedEventHandler AnimationFinishedEvent;

    public animationModes animationMode = animationModes.forward;
    public float pathTime = 3f;
    public CameraPath cameraPath;
    public Transform animationObject;
    float m_percent;
    bool m_playing;

    public bool isPlaying => m_playing;

    public void SetAnimationObject(Transform target) { animationObject = target; }

    public void Reverse() { animationMode = animationMode == animationModes.forward ? animationModes.reverse : animationModes.forward; }

    public void Play()
    {
        m_percent = animationMode == animationModes.forward ? 0f : 1f;
        m_playing = true;
        Apply();
    }

    // Puts the object at a path percentage at once; landing on the end of the current direction counts as finishing.
    public void MoveCameraPoint(float percent)
    {
        m_playing = false;
        m_percent = Mathf.Clamp01(percent);
        Apply();
        if (AtEnd()) AnimationFinishedEvent?.Invoke();
    }

    void Update()
    {
        if (!m_playing) return;
        float step = pathTime <= 0f ? 1f : Time.deltaTime / pathTime;
        m_percent = Mathf.Clamp01(m_percent + (animationMode == animationModes.forward ? step : -step));
        Apply();
        if (!AtEnd()) return;
        m_playing = false;
        AnimationFinishedEvent?.Invoke();
    }

    bool AtEnd() => animationMode == animationModes.forward ? m_percent >= 1f : m_percent <= 0f;

    void Apply()
    {
        var path = cameraPath != null ? cameraPath : GetComponent<CameraPath>();
        var target = animationObject != null ? animationObject : Camera.main != null ? Camera.main.transform : null;
        if (path == null || target == null) return;
        target.position = path.GetPathPosition(m_percent);
        target.rotation = path.GetPathRotation(m_percent);
        var cam = target.GetComponent<Camera>();
        if (cam != null && path.fovs.Length > 0) cam.fieldOfView = path.GetPathFOV(m_percent);
    }
}
