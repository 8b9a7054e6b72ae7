/*
 * Maps each configured unit event type to its trigger at Init and runs that trigger when the event
 * fires, skipping triggers that are inactive or already complete.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class UnitEvent
{
	public EUnitEventType	eventType;
	public TriggerObj		eventTrigger;
}

[System.Serializable]
public class EventProperty : ObjectProperty
{
	public UnitEvent[] _unitEvents;
    private Dictionary<EUnitEventType, UnitEvent> _dicUnitEvents = new Dictionary<EUnitEventType, UnitEvent>();
	
	public override void	Init(UnitBase unitBase)
	{
		base.Init(unitBase);
		
		// Entries without a trigger are skipped; two entries of one type that both have triggers
		// make Dictionary.Add throw.
		foreach(UnitEvent unitEvent in _unitEvents)
		{
			if (unitEvent.eventTrigger != null)
			{
				_dicUnitEvents.Add(unitEvent.eventType, unitEvent);
			}
		}
	}

	public void ExecuteEvent(EUnitEventType eventType)
	{
		if ( _dicUnitEvents.TryGetValue(eventType, out var _unitEvent))
		{
			if (_unitEvent.eventTrigger.gameObject.activeInHierarchy == false) return;
			if (_unitEvent.eventTrigger.isTriggerComplete == true) return;

			if (_unitEvent.eventTrigger.CheckTriggerConditions())
			{
				// Marked complete before its functions run, so a once-only trigger fires just
				// once.
				if (_unitEvent.eventTrigger.IsOnce())
				{
					_unitEvent.eventTrigger.isTriggerComplete = true;
				}
				
				_unitEvent.eventTrigger.UseTriggerFuctions();
			}
		}
	}
}
