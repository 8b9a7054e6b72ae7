/*
 * Plays an action and, within a timed window, switches physics parts on or off at scheduled
 * delays. Each Physics2DChange entry names a parts group, a delay and an on/off value. UpdateAI
 * applies each entry whose delay has passed, leaves the switch alone for parts that are already
 * dead, and completes after duration.
 */
using UnityEngine;

[System.Serializable]
public class Physics2DChange {
	public float delay;
	public string physics2DPartsName;
	public int physics2DIdx;
	public bool enable;
}

public class AI_Physics2DChange : AI_Base {
	public float duration;
	public string action;
	public Physics2DChange[] physics2Dchanges;
	
	private int rendererChangeNum;
	private int physics2DChangeNum;
	
	public override void PlayAI () {
		_unit.PlayAction(action);
		physics2DChangeNum = 0;
		rendererChangeNum = 0;
		base.PlayAI();
	}
	
	public override void UpdateAI(float deltaTime)
	{
		if(!IsPlayAI())
		{
			return;
		}
		
		if(physics2Dchanges != null)
		{
			// Starts at physics2DChangeNum, which counts the entries handled so far; when delays
			// are listed in rising order, this is the first pending entry.
			for(int i = physics2DChangeNum; i < physics2Dchanges.Length; ++i)
			{
				if(_elpasedTime > physics2Dchanges[i].delay)
				{
					Physics2DProperty physics2DProperty = _unit.GetPhysics2DProperty();
					if(physics2DProperty != null && !string.IsNullOrEmpty(physics2Dchanges[i].physics2DPartsName))
					{
						Physics2DParts physics2DParts = physics2DProperty.GetPhysics2DPartsByPhysics2DPartsName(physics2Dchanges[i].physics2DPartsName);
						if(physics2DParts != null && physics2DParts.collider2DExtends.Length > 0)
						{
							
							// Only the first collider is used to find the unit part. A dead part
							// blocks the switch, while a collider that maps to no part still gets
							// switched.
							Parts parts = _unit.unitStatusProperty.GetParts(physics2DParts.collider2DExtends[0].collider2D);
							if(parts != null)
							{
								if(!parts.IsDead())
								{
									physics2DProperty.SetEnablePhysics(physics2DParts.physics2DPartsIdx, physics2Dchanges[i].enable);
								}
							}
							else
							{
								physics2DProperty.SetEnablePhysics(physics2DParts.physics2DPartsIdx, physics2Dchanges[i].enable);
							}
						}
					}

					// The counter advances even when nothing was switched, such as for a missing
					// group or a dead part.
					physics2DChangeNum++;
				}
			}
		}
		
		if(_elpasedTime > duration)
		{
			SetCompleteAI();
		}
		_elpasedTime += deltaTime;
	}
}
