/*
 * Owns the stage's per-type object lists, indexed by the EObjType value, and routes each add,
 * remove and update to the list that matches the object's type. Init rebuilds the lists and a
 * fresh GameObjectPoolManager, then registers the ObjBase components found under the stage. While
 * UpdateObjSystem is ticking the lists, AddObj and DelObj only queue the object. The queues are
 * applied at the start of the next update, so the lists are not changed through this class
 * mid-iteration.
 */
using UnityEngine;
using System.Collections.Generic;

public class StageObjSystem : MonoBehaviourExtend 
{
	// 스테이지에 각종 오브젝트(Unit/Trigger/Cinematic) 관리
	// 1. TriggerSystem
	// 2. UnitSystem
	// 3. CinematicSystem

	public int 			_generateId = 0;
	
	/// <summary>
	/// Four slots, one per EObjType value cast to int; Init fills them.
	/// </summary>
	private ObjBaseList[] 	_allObjLists = new ObjBaseList[4];
	private StageManager	_stageManager;
	private bool 			_isInit = false;
	private bool 			_isUpdating = false;
	private GameObjectPoolManager _dynamicUnitPoolManager;
	
	/// <summary>
	/// Objects added or removed during a list update, applied by the next UpdateObjSystem.
	/// </summary>
	private List<ObjBase> _addObjs = new List<ObjBase>();
	private List<ObjBase> _delObjs = new List<ObjBase>();
	
	public int GetGenerateObjId() {
		// Pre-increment: after Init resets the counter to 0, the first id handed out is 1.
		return ++_generateId;
	}

	public void Clear() {
		for(int i=0; i<_allObjLists.Length; i++) {
			// Expects Init to have run, since the slots are null until then.
			_allObjLists[i].Clear();
		}
		
		_addObjs.Clear();
		_delObjs.Clear();
		
		DestoryGameObjectPool();
	}

	public GameObjectExtend GetDynamicUnitInPoolManager(GameObjectExtend goExtend) {
		return _dynamicUnitPoolManager.GetGameObject(goExtend, true);
	}

	public void PrepareAvaliableGameObjects(GameObjectExtend gameObjectExtend, int count) {
		_dynamicUnitPoolManager.PrepareAvaliableGameObjects(gameObjectExtend, count);
	}

	public void Init(){
		_generateId = 0;
		
		_addObjs.Clear();
		
		// The old pool component is removed before a new one is added, so the GetComponent lookup
		// in DestoryGameObjectPool finds the previous one.
		DestoryGameObjectPool();
		
		_dynamicUnitPoolManager = gameObject.AddComponent<GameObjectPoolManager>();
		_dynamicUnitPoolManager.Init();
		
		_allObjLists[(int)EObjType.None] = new ObjBaseList();
		_allObjLists[(int)EObjType.Unit] = new UnitList();
		_allObjLists[(int)EObjType.Trigger] = new TriggerList(); 
		_allObjLists[(int)EObjType.Cinematic] = new CinematicList(); 

		_stageManager = Singleton<StageManager>.Instance;

		// Without a stage, _isInit stays false and UpdateObjSystem does nothing, though the lists
		// already exist for Clear.
		if(_stageManager.stage == null)
			return;
		
		SoldierLauncher soldierLauncher = _stageManager.GetSoldierLauncher();
		if(soldierLauncher != null)
		{
			soldierLauncher.PrepareSoldiers(soldierLauncher.pfPlayer_N, soldierLauncher.pfPlayer_S);
		}

		// Passing true includes inactive objects; those are still registered, but they skip Init
		// and are marked disabled.
		ObjBase[] objs = _stageManager.stage.GetComponentsInChildren<ObjBase>(true);

		foreach(ObjBase obj in objs) 
		{
			var initEnable = obj.gameObject.activeInHierarchy;
			if(initEnable)
			    obj.Init();
			
			if(obj.GetType() == EObjType.Unit)
			{
				if (obj is UnitBase)
				{
					// Units of type None are skipped entirely: they are neither enabled nor
					// registered.
					if (((UnitBase) obj).GetUnitType() == EUnitType.None)
						continue;
					if (((UnitBase) obj).GetUnitType() == EUnitType.RandomBox)
					{
						if (obj.gameObject.activeSelf)
							obj.gameObject.SetActive(false);
					}
				}
			}
			
			obj.enabled = true;

			if(initEnable == false)
				obj.SetEnableObj(false);

			AddObj(obj);
		}
				
		_isInit = true;
	}
	
	public void UpdateObjSystem(float deltaTime) {
		if(_isInit == false)
			return;

		// Adds are applied before deletes. A duplicate queued add finds the object already
		// contained and is ignored, and the same holds for a duplicate delete.
		if(_addObjs.Count > 0)
		{
			for(int i=0; i<_addObjs.Count; i++) {
				AddObj(_addObjs[i]);
			}
			_addObjs.Clear();
		}
	
		if(_delObjs.Count > 0) 
		{
			for(int i=0; i<_delObjs.Count; i++) {
				DelObj(_delObjs[i]);
			}
			_delObjs.Clear();
		}
		
		_isUpdating = true;
		for(int i=0; i<_allObjLists.Length; i++) {
			ObjBaseList objList = _allObjLists[i];
			objList.UpdateObj(deltaTime);
		}
		_isUpdating = false;
	}
	
	public bool IsContainObj(ObjBase obj)
	{
		ObjBaseList containObjBaseList;
		return IsContainObj(obj, out containObjBaseList);
	}
	
	public bool IsContainObj(ObjBase obj, out ObjBaseList containObjBaseList)
	{
		containObjBaseList = null;
		
		if(obj == null)
			return false;
		
		int index = (int)obj.GetType();
		ObjBaseList objBaseList = _allObjLists[index];
		containObjBaseList = objBaseList;
	
		return objBaseList.IsContainObj(obj);
	}
	
	public void AddObj(ObjBase obj)
	{
		ObjBaseList objBaseList;
		if(IsContainObj(obj, out objBaseList) == false)
		{
			if(_isUpdating) 
			{ 
				_addObjs.Add(obj);
			}
			else 
			{
				if(objBaseList != null)
					objBaseList.AddObj(obj);
			}
		}
	}
	
	public void DelObj(ObjBase obj)
	{
		ObjBaseList objBaseList;
		if(IsContainObj(obj, out objBaseList) == true)
		{
			if(_isUpdating) 
			{ 
				_delObjs.Add(obj);
			}
			else 
			{ 
				if(objBaseList != null)
					objBaseList.DelObj(obj);
			}
		}
	}
	
	public ObjBaseList GetObjListOfType(EObjType objType) {
		if((int)objType < _allObjLists.Length) {
			return _allObjLists[(int)objType];
		}
		return null;
	}
	
	public void DestoryGameObjectPool() {
		GameObjectPoolManager poolManager = gameObject.GetComponent<GameObjectPoolManager>();
		if(poolManager != null)
		{
			poolManager.RemoveAllGameObjectPool();
			Destroy(poolManager);
		}
	}
} 
