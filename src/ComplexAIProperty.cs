/*
 * Spawns a ComplexAI from its prefab under the owning unit, instantiates the AI target prefabs
 * under this property, and forwards updates, reactions and stops to the spawned AI. UpdateAI and
 * ReactionAI call StartAI until a run of it completes.
 */
using UnityEngine;

[System.Serializable]
public class ComplexAIProperty : AIProperty {
	public ComplexAI pfComplexAI;
	private ComplexAI complexAI;
	private bool _start = false;
	public AITargetPrefabData[] _aiTargets;
	
	public override void StartAI() {
		if(pfComplexAI == null) {
			return;	
		}
		// If any of these checks fails, _start stays false, so every later UpdateAI or ReactionAI
		// call tries again.
		if(_unitBase == null) {
			return;	
		}
		
		complexAI = (ComplexAI)GameObject.Instantiate(pfComplexAI);
		if(complexAI == null) {
			return;	
		}
		
		complexAI.transform.parent        = _unitBase.transform;
		complexAI.transform.localPosition = Vector3.zero;
		complexAI.transform.localRotation = Quaternion.identity;
		
		for(int i=0;i<_aiTargets.Length;i++){
			if(_aiTargets[i] != null){
				// Each prefab entry is replaced in place by its instance, so GetAITargetData
				// returns the spawned objects. Null entries stay null.
				_aiTargets[i] = (AITargetPrefabData)GameObject.Instantiate(_aiTargets[i]);
				_aiTargets[i].transform.parent = this.transform;
				_aiTargets[i].transform.localPosition = Vector3.zero;
				_aiTargets[i].transform.localRotation = Quaternion.identity;
			}
		}
		
		if(complexAI != null)
			complexAI.Init((DynamicUnit)(object)_unitBase);
		
		_start = true;
	}
	
	public override void UpdateAI(float deltaTime) {
		if(!_start) StartAI();
		// A zero time step skips the update entirely.
		if(deltaTime == 0) return;
		
		if(complexAI) complexAI.UpdateComplexAI(deltaTime);
	}
	
	public override AITargetPrefabData GetAITargetData(int idx){
		// An index at or past the end yields null; idx must not be negative.
		if(idx < _aiTargets.Length) return _aiTargets[idx];
		else							  return null;
	}
	
	public override void ReactionAI(ReactionType reactionType,string reactionMain,string reactionSub){
		if(!_start) StartAI();
		if(complexAI) complexAI.ReactionAI(reactionType,reactionMain,reactionSub);
	}
	
	public override void StopAI() {
		if(complexAI) complexAI.StopAI();
	}
	
	public SelectedAI GetSelectedAI() {
		if(complexAI) return complexAI.GetSelectedAI();
		return null;
	}
}
