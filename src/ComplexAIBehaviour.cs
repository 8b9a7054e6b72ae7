/*
 * Picks and runs AI behaviours for a DynamicUnit. Init copies the serialized decision groups into
 * a working list and initializes every group and reaction behaviour with the unit. UpdateComplexAI
 * lets the selected behaviour run while it plays. Otherwise, once checkRepeatTime has passed,
 * SelectAIBehaviour sorts the groups by desicionValue and takes the first whose condition holds
 * and whose choice is not null; that behaviour is played, and the group is parked for its
 * executeDelay. ReactionAI interrupts whatever is playing with the behaviour of a matching
 * reaction entry.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Result of the latest pick: the group whose condition passed and the behaviour it chose.
/// Reactions set only the behaviour.
/// </summary>
public class SelectedAI
{
	public AIBehaviourGroup selectedAIBehaviourGroup;
	public AIBehaviour selectedAIBehaviour;
	
	public void Clear() {
		selectedAIBehaviourGroup = null;
		selectedAIBehaviour = null;
	}
}

[System.Serializable]
public class DesicionAIBehaviourGroup
{
	public int desicionValue;
	public AIBehaviourGroup aiBehaviourGroup;
}

public class DesicionAIBehaviourGroupComparer : IComparer<DesicionAIBehaviourGroup> 
{
	/// <summary>
	/// Sorts by desicionValue in descending order, so values 1, 5, 3 become 5, 3, 1 and higher
	/// values are tried first. List.Sort is unstable, so groups with equal values may swap places
	/// between sorts.
	/// </summary>
	public int Compare(DesicionAIBehaviourGroup x, DesicionAIBehaviourGroup y)
	{
		if(x.desicionValue == y.desicionValue)
			return 0;
		
		if(x.desicionValue < y.desicionValue)
			return 1;
		
		return -1;
	}
}

[System.Serializable]
public class Reaction
{
	public ReactionType reactionType;
	public string reactionMain;
	public string reactionSub;
	public AIBehaviour aiBehaviour;
}

public class ComplexAI : MonoBehaviourExtend{
	/// <summary>
	/// Seconds since the last selection attempt; UpdateComplexAI compares it with checkRepeatTime.
	/// </summary>
	private float _currentCheckRepeatTime = 0;
	public float checkRepeatTime = 0.3f;
	
	public  DesicionAIBehaviourGroup[] aiBehaviourGroups;
	/// <summary>
	/// Working copies of aiBehaviourGroups. A group on cooldown moves to _waitAIBehaviourGroup and
	/// is not a candidate until it returns.
	/// </summary>
	private List<DesicionAIBehaviourGroup> _listAIBehaviourGroup    = new List<DesicionAIBehaviourGroup>();
	private List<DesicionAIBehaviourGroup> _waitAIBehaviourGroup    = new List<DesicionAIBehaviourGroup>();
	private SelectedAI _selectedAI = new SelectedAI();
	
	public Reaction[] reactions;
	
	public DynamicUnit _dynamicUnit;
	
	/// <summary>
	/// aiBehaviourGroups and reactions must be non-null, and every reaction must have a behaviour,
	/// because each one is dereferenced here.
	/// </summary>
	public void Init(DynamicUnit dynamicUnit) {
		InitAIBehaviourGroup();
		
		foreach(DesicionAIBehaviourGroup behaviourGroup in _listAIBehaviourGroup){
			behaviourGroup.aiBehaviourGroup.Init(dynamicUnit);
		}
		
		foreach(Reaction reaction in reactions) {
			reaction.aiBehaviour.Init(dynamicUnit);
		}
		
		_dynamicUnit = dynamicUnit;
	}
	
	public SelectedAI GetSelectedAI() {
		return _selectedAI;
	}
	
	public void StopAI() {
		if(_selectedAI.selectedAIBehaviour) _selectedAI.selectedAIBehaviour.StopAIBehaviour();
		_selectedAI.Clear();
	}
	
	public void InitAIBehaviourGroup() {
		_listAIBehaviourGroup.Clear();
		foreach(DesicionAIBehaviourGroup desicionGroup in aiBehaviourGroups){
			// New wrappers are made so that sorting and cooldown moves act on this list rather
			// than on the serialized array. The group objects themselves are shared.
			DesicionAIBehaviourGroup newDesicionGroup = new DesicionAIBehaviourGroup();
			newDesicionGroup.desicionValue   = desicionGroup.desicionValue;
			newDesicionGroup.aiBehaviourGroup= desicionGroup.aiBehaviourGroup;
			
			_listAIBehaviourGroup.Add(newDesicionGroup);
		}
	}
	
	public void SelectAIBehaviour() {
		_selectedAI.Clear();
		
		if(_listAIBehaviourGroup.Count == 0) return; 
		_listAIBehaviourGroup.Sort(new DesicionAIBehaviourGroupComparer());
		
		foreach(DesicionAIBehaviourGroup behaviourGroup in _listAIBehaviourGroup){
			// A group whose condition holds but which returns no behaviour does not end the
			// search. selectedAIBehaviourGroup still points at that group unless a later group
			// passes.
			if(behaviourGroup.aiBehaviourGroup.CheckAIBehaviourGroupCondition()) {
				_selectedAI.selectedAIBehaviourGroup = behaviourGroup.aiBehaviourGroup;
				_selectedAI.selectedAIBehaviour = behaviourGroup.aiBehaviourGroup.SelectAIBehavour();
			}
			
			if(_selectedAI.selectedAIBehaviour != default(AIBehaviour)){
				// The break is required. StartCoroutine runs the coroutine up to its first yield
				// at once, which removes this group from the list being enumerated, so one more
				// loop step would throw.
				StartCoroutine(ExecuteDelayAIBehavourGroup(behaviourGroup,behaviourGroup.aiBehaviourGroup.executeDelay));
				break;
			}
		}
	}
	
	public void UpdateComplexAI(float deltaTime) {
		// The timer keeps running while a behaviour plays. Example with checkRepeatTime 0.3 and
		// deltaTime 0.25: a pick leaves the timer at 0.25, the next idle update raises it to 0.5,
		// and the update after that picks again.
		if(_selectedAI.selectedAIBehaviour != default(AIBehaviour) && _selectedAI.selectedAIBehaviour.IsPlaying()) {
			_selectedAI.selectedAIBehaviour.UpdateAI(deltaTime);
			_currentCheckRepeatTime += deltaTime;
			return;
		} else if(_currentCheckRepeatTime > checkRepeatTime) {
			// A dead unit gets no new pick, and its timer stops advancing.
			if(_dynamicUnit != null && _dynamicUnit.IsDead()) return;
			
			SelectAIBehaviour();
			if(_selectedAI.selectedAIBehaviour != default(AIBehaviour)) _selectedAI.selectedAIBehaviour.PlayAIBehaviour();
			// The timer resets even when nothing was found, so a failed search waits another
			// checkRepeatTime before it retries.
			_currentCheckRepeatTime = 0;
		}
		
		_currentCheckRepeatTime += deltaTime;
	}
	
	public IEnumerator ExecuteDelayAIBehavourGroup(DesicionAIBehaviourGroup desicionAIBehaviouGroup,float delay){
		// A zero or negative delay puts no cooldown on the group.
		if(delay <= 0)
			yield break;

		// While parked, the group cannot be picked. After delay seconds it returns at the end of
		// the list, and the next sort restores its place.
		_listAIBehaviourGroup.Remove(desicionAIBehaviouGroup);
		_waitAIBehaviourGroup.Add(desicionAIBehaviouGroup);
		
		yield return new WaitForSeconds(delay);
		
		_listAIBehaviourGroup.Add(desicionAIBehaviouGroup);
		_waitAIBehaviourGroup.Remove(desicionAIBehaviouGroup);
	}
	
	public void  ReactionAI(ReactionType reactionType,string reactionMain,string reactionSub){
		// Parts reactions are ignored for a dead unit. This check reads _dynamicUnit, so Init must
		// have run first.
		if(reactionType == ReactionType.Parts && _dynamicUnit.IsDead())
			return;
		
		foreach(Reaction reaction in reactions){
			if(reactionType == reaction.reactionType && reaction.reactionMain == reactionMain){
				// An entry with a null or empty reactionSub matches any incoming sub value.
				if(!string.IsNullOrEmpty(reaction.reactionSub) && reaction.reactionSub != reactionSub) {
					continue;
				}
				// A matching entry with no behaviour ends the scan, so later entries are not
				// tried.
				if(reaction.aiBehaviour == null) return;
				// The loop does not stop at a match. When several entries match, each one stops
				// the one before it, and the last one is left playing.
				if(_selectedAI.selectedAIBehaviour && _selectedAI.selectedAIBehaviour.IsPlaying())
					_selectedAI.selectedAIBehaviour.StopAIBehaviour();
				// Clear also leaves selectedAIBehaviourGroup null, so a reaction runs without a
				// group.
				_selectedAI.Clear();
				
				_selectedAI.selectedAIBehaviour = reaction.aiBehaviour;
				
				if(_selectedAI.selectedAIBehaviour != default(AIBehaviour)) _selectedAI.selectedAIBehaviour.PlayAIBehaviour();
			}
		}
	}
}
