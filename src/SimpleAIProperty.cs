/*
 * Once the unit has existed for delay seconds, spawns pfSimpleAI under this property and starts
 * its LTweenMotion on the unit's game object. It plays startAction at once and plays endAction
 * when the motion controller reports arrival. Actions sent to a group unit go to each of its child
 * units.
 */
using UnityEngine;

[System.Serializable]
public class SimpleAIProperty : AIProperty {
	public float 	delay = 0;
	public GameObject pfSimpleAI;
	private LTweenMotion			 	_lTweenMotion;
	private LTweenMotionController _lTweenMotionController = new LTweenMotionController();
	
	public string 						startAction;
	public string						endAction;
	
	private bool            start = false;
	public override void StartAI() {
		if(start)	return;
		// start is set before the checks, so the body of StartAI runs at most once, even when it
		// returns early.
		start = true;
		if(_unitBase == null) {
			return;	
		}
		if(pfSimpleAI == null) return;
		
		GameObject obj = (GameObject)GameObject.Instantiate(pfSimpleAI);
		obj.transform.parent = this.transform;
		
		_lTweenMotion = obj.GetComponent<LTweenMotion>();
		if(_lTweenMotion != null) _lTweenMotion.Init();
		_lTweenMotionController.StartMotion(_lTweenMotion,_unitBase.gameObject);
		
		if(!string.IsNullOrEmpty(startAction)) PlayAction(startAction, DynamicUnit.CheckMovingAction(startAction));
		// The arrival handler is attached only when there is an endAction to play.
		if(!string.IsNullOrEmpty(endAction)) _lTweenMotionController.OnDelegateArrive += CompleteLTweenMotion;
	}
	
	public override void UpdateAI(float deltaTime) {
		if(!start && _unitBase.GetObjectElaspedTime() >= delay) StartAI();
	}

	public void CompleteLTweenMotion() {
		PlayAction(endAction, DynamicUnit.CheckMovingAction(endAction));
	}

	public void PlayAction(string action, int moving) {
		// A unit of type None receives no action.
		if(_unitBase != null && _unitBase.GetUnitType() != EUnitType.None) {
			if(_unitBase.GetUnitType() == EUnitType.GroupUnit) {
				DynamicUnit[] childUnit = ((GroupUnit)(object)_unitBase).GetChildDynamicUnits();
				if(childUnit != null) {
					for(int i=0;i<childUnit.Length;i++){
						childUnit[i].PlayAction(action,moving);
					}
				}
			} else {
				((DynamicUnit)(object)_unitBase).PlayAction(action,moving);
			}
		}
	}
}
