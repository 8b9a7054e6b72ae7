/*
 * Stores shake duration and intensity; once the Start guard is set, its OnEnable returns without
 * doing anything.
 */
using UnityEngine;

public class PlayShakeTrigger : TriggerBehaviour
{
    bool _init;

    public float duration = 1f;
    public float intensity = 0.3f;

    public void Start()
    {
        _init = true;

        if (this.enabled) OnEnable();
    }

	public void OnEnable()
	{
        if (!_init) return;
	}
}
