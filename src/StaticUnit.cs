/*
 * Marks a unit as static, takes its elapsed time from the stage clock, and on its first Init
 * strips components it does not need.
 */
using UnityEngine;

[System.Serializable]
public class StaticUnit : UnitBase
{
	public override EUnitType GetUnitType() { return EUnitType.StaticUnit; }

	public override void UpdateObj(float deltaTime)
	{
		base.UpdateObj(deltaTime);
	}	

	public override float GetObjectElaspedTime()
	{
		return Singleton<StageManager>.Instance.GetStageTime();
	}

	public override void Init()
	{		
		if(_init) return;
		
		base.Init();
				
		SetLayer(13);
		
		_init = true;
				
		// Only units without a Physics2DProperty are trimmed; Destroy takes effect at the end of
		// the frame, so the calls below complete before any of it is removed.
		if(false == GetPhysics2DProperty())
		{
			Collider2D[] c2d = GetComponentsInChildren<Collider2D>();
			
			// remove unnecessary component
			if(0 >= c2d.Length)
			{
				ModelProperty[] mp = GetComponentsInChildren<ModelProperty>();
				for(int i=0; i<mp.Length; i++)
				{
					Destroy(mp[i]);
				}

                Physics2DProperty[] pp = GetComponentsInChildren<Physics2DProperty>();
				for(int i = 0; i < pp.Length; i++)
				{
					Destroy(pp[i]);
				}
				
				// remove this script
				Destroy(this);
			}
			// remove unnecessary collider component for performance
			else
			{
				for(int i=0; i<c2d.Length; i++)
				{
					if(false == c2d[i].enabled)	Destroy(c2d[i]);
				}
			}
		}			
	}
}
