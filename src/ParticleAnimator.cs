/*
 * Advances the attached particle system manually by unscaled real time each frame, so the advance
 * it applies does not depend on Time.timeScale.
 */
using UnityEngine;

public class ParticleAnimator : MonoBehaviour
{
    double lastTime;
    ParticleSystem particle;

    void Awake()
    {
        particle = GetComponent<ParticleSystem>();
    }

    void Start()
    {
        lastTime = Time.realtimeSinceStartup;
    }

    void Update()
    {
        var deltaTime = Time.realtimeSinceStartup - (float)lastTime;

        particle.Simulate(deltaTime, true, false);

        lastTime = Time.realtimeSinceStartup;
    }
}
