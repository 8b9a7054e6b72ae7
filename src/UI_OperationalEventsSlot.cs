/*
 * Base class for event panel slots. It exposes an end point position and a height for stacking
 * slots, plus an Initialize hook that subclasses fill from the parent panel.
 */
using UnityEngine;

public abstract class UI_OperationalEventsSlot : MonoBehaviour
{
	public Transform	_EndPoint;

	public	UI_OperationalEvents	_parentEventPanel {get; set;}
	
	public	virtual Vector3	EndPosition
	{
		get
		{
			// Falls back to the slot's own position when no end point is assigned.
			if(_EndPoint == null)
				return transform.position;
			return _EndPoint.position;
		}
	}
	public	virtual float SlotHeight
	{ 
		get 
		{
			// Height is the end point's distance below the slot; for example, a local y of -120
			// gives 120.
			return -_EndPoint.localPosition.y;
		}
	}
	public abstract void Initialize();

	public virtual void onReceiveEventItem(int eidx){}
}
