/*
 * Plays the named sound effect via SoundManager once from Start and again whenever the component
 * is re-enabled later.
 */
using UnityEngine;

public class PlaySoundTrigger : TriggerBehaviour
{
    bool _init;
    public string soundName;
    SoundInfo _soundInfo;

    public void Start()
    {
		_soundInfo = new SoundInfo(soundName);
        _init = true;
        
        if (this.enabled) OnEnable();
    }

	public void OnEnable()
	{
		if(!_init) return;

		Singleton<SoundManager>.Instance.PlaySE( _soundInfo.GetID() );
	}

}
