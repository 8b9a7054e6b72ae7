/*
 * Shakes a transform by re-randomising its local position offset every frame for a set duration,
 * scaled per axis by intensity and over time by shakeCurve, then puts it back at its starting
 * position. Shake starts the PlayShake coroutine, and PlayShake records the origin and sets
 * IsShaking, which Shake reads to restart cleanly. It can also destroy its GameObject when done.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Object shaker.
/// </summary>
public class ObjectShaker : MonoBehaviour
{
    public bool IsShaking { get; private set; }

    public float duration;
    public Vector3 intensity;
    public AnimationCurve shakeCurve;
    public Transform shakeTransform;
    public bool destroyAtEnd;

    private Vector3 _originalPos;
    
    public void Shake()
    {
        if (null == shakeTransform)
            return;

        if(IsShaking)
        {
            // Restoring the origin before restarting matters because PlayShake takes the current
            // local position as its origin, so a restart mid-shake would otherwise keep an offset
            // as the new rest position. StopAllCoroutines halts every coroutine on this component.
            StopAllCoroutines();
            shakeTransform.localPosition = _originalPos;
            IsShaking = false;
        }

        StartCoroutine(PlayShake());
    }

    IEnumerator PlayShake()
    {
        IsShaking = true;
        float elapsed = 0.0f;
        _originalPos = shakeTransform.localPosition;        
        while (elapsed < duration)
        {
            // Frames spent here do not advance elapsed.
            while (Singleton<PlayDataManager>.Instance.FreezeTimeScale)
            {
                yield return null;
            }
            elapsed += TimeManager.GetDeltaTime();
            // This can slightly exceed 1 on the last frame, because elapsed grows before the loop
            // test.
            float percentComplete = elapsed / duration;

            float x = Random.value * 2.0f - 1.0f;
            float y = Random.value * 2.0f - 1.0f;
            float z = Random.value * 2.0f - 1.0f;
            // Example: with intensity.x 0.5 and a curve value of 0.8, the x offset falls within
            // ±0.4.
            x *= intensity.x * shakeCurve.Evaluate(percentComplete);
            y *= intensity.y * shakeCurve.Evaluate(percentComplete);
            z *= intensity.z * shakeCurve.Evaluate(percentComplete);

            shakeTransform.localPosition = _originalPos + new Vector3(x, y, z);

            yield return null;
        }

        shakeTransform.localPosition = _originalPos;
        IsShaking = false;

        if (destroyAtEnd)
            Destroy( gameObject );
    }
}
