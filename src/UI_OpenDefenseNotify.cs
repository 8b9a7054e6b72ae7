/*
 * Destroys this notification through UIManager duration seconds after Start.
 */
using UnityEngine;

public class UI_OpenDefenseNotify : UIBase 
{
	public float duration = 2.0f;

	void Start()
	{
		Invoke("destroySelf", duration);
	}

	void destroySelf()
	{
		Singleton<UIManager>.Instance.DestroyUI("OpenDefenseNotify");
	}
}
