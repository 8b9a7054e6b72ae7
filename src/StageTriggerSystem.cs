/*
 * Runs the stage's trigger tree. Top-level triggers under Stage/TriggerRoot that the stage manager
 * already holds are taken in Init. When one finishes, its direct child triggers are enabled, moved
 * up to the root and tracked. The finished trigger is dropped from tracking and handed to the
 * stage manager's DelObj.
 */
using System.Collections.Generic;
using UnityEngine;

public class StageTriggerSystem : MonoBehaviourExtend {
	private GameObject 				_stageTrigger;
	private StageManager			_stageManager;
	private List<TriggerObj>		_triggers 			= new List<TriggerObj>();
	private List<TriggerObj>		_addTriggers	 	= new List<TriggerObj>();
	private List<TriggerObj>		_removeTriggers	 	= new List<TriggerObj>();

	public void Clear() {
		_stageTrigger = null;
		_triggers.Clear();
		_addTriggers.Clear();
		_removeTriggers.Clear();
	}

	public void Init(){
		_stageManager = Singleton<StageManager>.Instance;
		_stageTrigger = GameObject.Find("Stage/TriggerRoot");

		_triggers.Clear();
		if (_stageTrigger != null){
			int childCount = _stageTrigger.transform.childCount;
			
			for (int i=0; i<childCount; i++){
				Transform child = _stageTrigger.transform.GetChild(i);
				TriggerObj trigger = child.GetComponent<TriggerObj>();

				if (_stageManager.IsContainObj(trigger) == false) {
					continue;
				}

				// GetComponentsInChildren includes the trigger itself and skips inactive objects.
				// All of those are disabled, and then only an active top-level trigger is enabled
				// again.
				TriggerObj[] triggerObjs = trigger.GetComponentsInChildren<TriggerObj>();
				foreach(TriggerObj obj in triggerObjs)
					obj.SetEnableObj(false);
				
				if(trigger.gameObject.activeInHierarchy)
					trigger.SetEnableObj(true);
				
				trigger.Init();
				_triggers.Add(trigger);
			}
		}
	}
	
	public void UpdateTriggerSystem(float deltaTime) {
		_removeTriggers.Clear();
		_addTriggers.Clear();
		
		// check condition
		for(int i=0; i<_triggers.Count; i++) {
			TriggerObj trigger = _triggers[i];
			
			if((trigger.GetEnableObj() == true) && trigger.IsFinishTrigger()) {
				_removeTriggers.Add(trigger);
			
				int childCountCount = trigger.transform.childCount;
				for (int j=0; j<childCountCount; j++)
				{
					TriggerObj childTrigger = trigger.transform.GetChild(j).GetComponent<TriggerObj>();
					if(childTrigger != null)
					{
						_addTriggers.Add(childTrigger);
						childTrigger.SetEnableObj (true);
					}
				}
			}
		}
		
		// add~
		for(int i=0; i<_addTriggers.Count; i++) {
			// Children are reparented to the root before their parent is removed, so they leave
			// its hierarchy first; their own conditions are checked from the next update on.
			TriggerObj trigger = _addTriggers[i];
			_triggers.Add(trigger);
			trigger.transform.parent = _stageTrigger.transform; 
		}
		
		// remove~
		for(int i=0; i<_removeTriggers.Count; i++) {
			TriggerObj trigger = _removeTriggers[i];
			_triggers.Remove(trigger);
			_stageManager.DelObj(trigger);
		}
	}
}
