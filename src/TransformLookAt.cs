/*
 * Turns this object within the XY plane toward a fixed position or a target transform after each
 * frame's updates, and drops the target once its owning unit is destroyed.
 */
using UnityEngine;

public class TransformLookAt : MonoBehaviourExtend
{
	public Transform 	targetTrans = null;	
	public bool			isPosition = false;
	public Vector3		position = Vector3.zero;

    public void Awake()
    {
		base.Awake();
		
		SetConnectedListener();
    }
	
	public void SetConnectedListener()
	{
		if(null != targetTrans)
		{
			DynamicUnit du = targetTrans.GetComponentInParent<DynamicUnit>();
			if(null != du)
			{
				du.destroyEventListener += DestoyEvent;
			}
		}		
	}

	void LateUpdate () 
	{
		// target this component to targetTrans position.
		bool lookObject = false;
		Vector3 dirVector = Vector3.zero;
		
		// check if position property of this script is set or targetTrans is set.
		if(true == isPosition)
		{
			lookObject = true;
			dirVector = position - transform.position;
		}
		else if(null != targetTrans)
		{
			lookObject = true;
			dirVector = targetTrans.position - transform.position;
		}
		
		if(true == lookObject)
		{
			dirVector.z = 0;

			// Depth is ignored, and only the z and w quaternion parts are kept, leaving a turn
			// about the z axis.
			Quaternion rot = Quaternion.LookRotation(dirVector, -Vector3.forward);
			rot.x = 0; rot.y = 0;

			transform.rotation = rot;
		}
	}
	
	void DestoyEvent()
	{
		targetTrans = null;
	}
}
