/*
 * Fades a target effect object by lowering the alpha of its particle start colors and renderer
 * tint colors over a set duration, then forces that alpha to zero. Each enable after Start
 * launches a new fade coroutine.
 */
using UnityEngine;
using System.Collections;

public class RemoveFxTrigger : TriggerBehaviour
{
    bool _init;

    public GameObject goFx;
    public float durationTime;

    public void Start()
    {
        _init = true;

        if (this.enabled) OnEnable();
    }

    public void OnEnable()
    {
        if (!_init) return;
        if (goFx == null) return;
        StartCoroutine(_OnEnable(durationTime, goFx));
    }

    System.Collections.IEnumerator _OnEnable(float durationTime, GameObject goFx)
    {
        if (goFx == null) yield break;

        var particleSystems = goFx.GetComponentsInChildren<ParticleSystem>();
        var renderers = goFx.GetComponentsInChildren<Renderer>();
        var elapsedTime = 0f;
        // The alpha is reduced by the growing factor every frame, so the loss adds up: with
        // factors 0, 0.25 and 0.5 on three frames, an alpha of 1 drops to 0.25.
        while (durationTime > elapsedTime)
        {
            var factor = elapsedTime / durationTime;

            foreach (var ps in particleSystems)
            {
                var color = ps.startColor;
                color.a -= factor;
                ps.startColor = color;
            }

            foreach (var rd in renderers)
            {
                // Reading Renderer.material gives each renderer its own material instance.
                rd.material.GetColor("_TintColor");
                var color = rd.material.GetColor("_TintColor");
                color.a -= factor;
                rd.material.SetColor("_TintColor", color);
            }

            elapsedTime += TimeManager.GetDeltaTime();


            yield return null;
        }

        // A duration of zero or less skips the loop and lands here at once.
        foreach (var ps in particleSystems)
        {
            var color = ps.startColor;
            color.a = 0;
            ps.startColor = color;
        }

        foreach (var rd in renderers)
        {
            rd.material.GetColor("_TintColor");
            var color = rd.material.GetColor("_TintColor");
            color.a = 0;
            rd.material.SetColor("_TintColor", color);
        }
    }
}
