/*
 * Removes itself through UIManager, by its object name, lifeTime seconds after Start.
 */
using UnityEngine;

public class UI_NotifyOpenMode : UIBase
{
	public float	lifeTime = 2.0f;

	void Start()
	{
		Invoke("SelfDestroy", lifeTime);
	}

	void SelfDestroy()
	{
		Singleton<UIManager>.Instance.DestroyUI( name );
	}
}
