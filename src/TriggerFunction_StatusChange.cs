/*
 * Applies the configured status variation to each targeted dynamic unit.
 */
using UnityEngine;

public class TriggerFunction_StatusChange : TriggerFunction {

	public UnitStatus changeStatus;

	public UnitStatusVariation unitStatusVariation = new UnitStatusVariation();

	/// <summary>
	/// Returns with no effect on a null target or a null target list.
	/// </summary>
	public override void UseTriggerFunctionTarget(TriggerTarget target) {
		if (target == null) {
			return;
		}

		TargetObjectInfo[] targets = target.GetTargetObjects();
		if(targets == null) {
			return;
		}

		// Skips null entries, removed objects, non-units and static units; only targets that cast
		// to DynamicUnit receive the variation.
		foreach(TargetObjectInfo targetObjectInfo in targets) {
			if(targetObjectInfo == null) {
				continue;
			}
			if(targetObjectInfo.isRemoveObj) {
				continue;
			}

			ObjBase objBase = targetObjectInfo.objBase;
			if(objBase == null) {
				continue;
			}

			if(objBase.GetType() != EObjType.Unit) {
				continue;
			}

			UnitBase triggerObj = objBase as UnitBase;
			if(triggerObj.GetUnitType() == EUnitType.Static) {
				continue;
			}

			DynamicUnit unit = triggerObj as DynamicUnit;
			if(unit != null) {
				unit.AddUnitStatusVariation(EUnitStatusVariationType.StatusChange, unitStatusVariation);
			}
		}
	}

}
