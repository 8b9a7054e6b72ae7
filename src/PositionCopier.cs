/*
 * Each LateUpdate moves this object to the target's world position; when the target's parent
 * DynamicUnit fires its destroy event, the target is cleared and following stops.
 */
using UnityEngine;

public class PositionCopier : MonoBehaviourExtend
{
	public Transform targetTrans;

	public new void Awake()
	{
		base.Awake();

		SetConnectedListener();
	}

	public void SetConnectedListener()
	{
		if( targetTrans )
		{
			DynamicUnit dynamicUnit = targetTrans.GetComponentInParent<DynamicUnit>();
			if( dynamicUnit )
				dynamicUnit.destroyEventListener += new DynamicUnit.DestoryEvent(DestoyEvent);
		}
	}

	void LateUpdate()
	{
		if( targetTrans )
			trans.position = targetTrans.position;
	}

	void DestoyEvent() {
		targetTrans = null;
	}
}
