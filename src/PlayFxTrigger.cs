/*
 * Plays the named effect through FxManager at the set position and Euler rotation each time the
 * component is enabled after Start.
 */
using UnityEngine;

public class PlayFxTrigger : TriggerBehaviour
{
    bool _init;
    public Vector3 pos;
    public Vector3 rot;
    public string fxName;
    FxInfo _fxInfo;

    public void Start()
    {
        _init = true;

        _fxInfo = new FxInfo(fxName);
        _fxInfo.GetID();

        if (this.enabled) OnEnable();
    }

	public void OnEnable()
	{
		if(!_init) return;
		Singleton<FxManager>.Instance.PlayFx(_fxInfo, pos, Quaternion.Euler(rot));
	}

}
