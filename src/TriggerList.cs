/*
 * Holds the stage's registered trigger objects in one hash set. It accepts only non-null objects
 * of trigger type that are also TriggerObj instances. Removing a trigger also destroys its
 * GameObject, and each update ticks the enabled triggers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TriggerList : ObjBaseList
{
	private HashSet<ObjBase> triggerHashSet = new HashSet<ObjBase>();
	
	private bool CheckParameter(ObjBase obj){
		if(obj == null)
			return false;
		
		if(obj.GetType() != EObjType.Trigger)
			return false;
		
		return true;
	}
	
	public override void AddObj(ObjBase obj)
	{
		if(CheckParameter(obj) == false)
			return;
	
		if(obj is TriggerObj) 
		{
			triggerHashSet.Add(obj);
		}
	}
	
	public override void DelObj(ObjBase obj)
	{
		if(IsContainObj(obj) == true)
		{
			triggerHashSet.Remove(obj);
			ProjectA.Util.Destroy(obj.gameObject);
		}
	}
	
	public override bool IsContainObj(ObjBase obj)
	{
		if(CheckParameter(obj) == false)
			return false;
		
		if(triggerHashSet.Contains(obj))
			return true;
	
		return false;
	}
	
	public override void Clear()
	{
		triggerHashSet.Clear();
	}

	public override void UpdateObj(float deltaTime)
	{
		// The set must not change while this enumerator runs, which is why StageObjSystem queues
		// adds and removes made during updates.
		HashSet<ObjBase>.Enumerator enumerator = triggerHashSet.GetEnumerator();
		while (enumerator.MoveNext()) 
		{
			ObjBase obj = enumerator.Current;
			
			if(obj == null)
				continue;

			if(obj.GetEnableObj() == false)
				continue;

			obj.UpdateObj(deltaTime);
		}		
	}
}
