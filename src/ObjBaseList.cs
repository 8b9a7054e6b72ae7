/*
 * Base for per-type object lists; every member defaults to doing nothing or reporting absence.
 */
using UnityEngine;

public class ObjBaseList 
{
	public virtual bool IsContainObj(ObjBase obj)
	{
		return false;
	}
	
	public virtual void AddObj(ObjBase obj)
	{
	}
	
	public virtual void DelObj(ObjBase obj)
	{
	}
	
	public virtual void UpdateObj(float deltaTime)
	{
	}
	
	public virtual void Clear()
	{
	}
}
