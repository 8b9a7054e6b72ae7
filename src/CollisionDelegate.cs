/*
 * Passes the 2D collision and trigger enter and exit messages that Unity sends to this object on
 * to the ObjBase set with SetObj. Until an owner is set, these messages are dropped.
 */
using UnityEngine;

public class CollisionDelegate : MonoBehaviourExtend {
	
	protected ObjBase _objBase;
	public void SetObj( ObjBase objBase )
	{
		_objBase = objBase;
	}
	
	public ObjBase GetObj()
	{
		return _objBase;
	}
	
	/// <summary>
	/// Forwarding lets the owning object handle contacts made by a collider on this object.
	/// </summary>
	protected void OnCollisionEnter2D(Collision2D coll)
	{
		if( _objBase != null )
		{
			_objBase.CollisionEnter2DEvent(coll);
		}
	}
	
	protected void OnCollisionExit2D(Collision2D coll)
	{
		if( _objBase != null )
		{
			_objBase.CollisionExit2DEvent(coll);
		}
	}
	
	protected void OnTriggerEnter2D(Collider2D collider)
	{
		if( _objBase != null )
		{
			_objBase.TriggerEnter2DEvent( collider );
		}
	}
	
	protected void OnTriggerExit2D(Collider2D collider)
	{
		if( _objBase != null )
		{
			_objBase.TriggerExit2DEvent( collider );
		}
	}
}
