/*
 * Sorts registered units into six hash sets indexed by their EUnitType value, so GetUnitHashSet
 * can hand out one type's units directly. Only UnitBase objects of unit type are stored. Removing
 * a unit returns it to its pool manager when it has one and destroys its GameObject otherwise.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UnitList : ObjBaseList
{
	private HashSet<ObjBase>[] unitHashSetArray = new HashSet<ObjBase>[6];
	
	public UnitList() {
		for(int i=0; i<unitHashSetArray.Length; i++) {
			unitHashSetArray[i] = new HashSet<ObjBase>();
		}
	}

	private bool CheckParameter(ObjBase obj) {
		if(obj == null)
			return false;
		
		if(obj.GetType() != EObjType.Unit)
			return false;
		
		return true;
	}
	
	public override void AddObj(ObjBase obj)
	{
		HashSet<ObjBase> hashSet;
		
		if(IsContainObj(obj, out hashSet) == false) 
		{
			// The set is null when the object fails the unit checks or is not a UnitBase, and
			// nothing is added then.
			if(hashSet == null)
				return;
			hashSet.Add(obj);
		}
	}
	
	public override void DelObj(ObjBase obj)
	{
		HashSet<ObjBase> hashSet;
		
		if(IsContainObj(obj, out hashSet) == true) 
		{
			if(hashSet == null)
				return;
			hashSet.Remove(obj);

			GameObjectPoolManager poolManager = obj.GetGameObjectPoolManager();
			if(poolManager == null){
				ProjectA.Util.Destroy(obj.gameObject);
			}
			else{
				poolManager.ReturnPoolObject(obj);
			}
		}
	}
	
	public override bool IsContainObj(ObjBase obj)
	{
		HashSet<ObjBase> hashSet;
		return IsContainObj(obj, out hashSet);
	}
	
	private bool IsContainObj(ObjBase obj, out HashSet<ObjBase> containHashSet)
	{
		containHashSet = null;
		
		if(CheckParameter(obj) == false)
			return false;
		
		UnitBase unit = obj as UnitBase;
		if(unit != null)
		{
			// The unit type value must be 0 to 5 to index the array.
			HashSet<ObjBase> hashSet = unitHashSetArray[(int)unit.GetUnitType()];
			containHashSet = hashSet;
			
			if(hashSet.Contains(obj))
				return true;
		}
		
		return false;
	}

	public override void UpdateObj(float deltaTime)
	{
		// The loop starts at 1, so units in the set at index 0 are never ticked here.
		for(int i=1; i<unitHashSetArray.Length; i++) 
		{
			HashSet<ObjBase> hashSet = unitHashSetArray[i];
			HashSet<ObjBase>.Enumerator enumerator = hashSet.GetEnumerator();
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
	
	public override void Clear()
	{
		for(int i=0; i<unitHashSetArray.Length; i++) 
		{
			unitHashSetArray[i].Clear();
		}
	}
	
	public HashSet<ObjBase> GetUnitHashSet(EUnitType unitType)
	{
		// Returns the live set rather than a copy, so changing it changes the list.
		return unitHashSetArray[(int)unitType];
	}
}
