/*
 * Makes this object follow a target transform's rotation and position after each frame's updates,
 * with optional offsets, and drops the target once its owning unit is destroyed.
 */
using UnityEngine;

public class TransformCopier : MonoBehaviourExtend	{
	public Transform 	targetTrans = null;
	public bool 		noCopyPos	= false;
	public bool 		noCopyRot	= false;
	public Vector3 		posOffset	= Vector3.zero;
	public Vector3 		rotOffset	= Vector3.zero;

    public void Awake()
    {
		base.Awake();
		
		SetConnectedListener();
    }
	
	/// <summary>
	/// Registers only for a target set before this runs; a target assigned later needs another
	/// call.
	/// </summary>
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
		if(null != targetTrans)
		{
			if(false == noCopyRot)
			{
				trans.rotation = targetTrans.rotation;
				
				if(Vector3.zero != rotOffset)
				{
					trans.Rotate(rotOffset);
				}
			}
			
			if(false == noCopyPos)
			{
				// posOffset is turned by this object's rotation, copied just above unless
				// noCopyRot is set.
				trans.position = targetTrans.position + trans.TransformDirection(posOffset);	
			}
		}
	}
	
	void DestoyEvent()
	{
		targetTrans = null;
	}
}
