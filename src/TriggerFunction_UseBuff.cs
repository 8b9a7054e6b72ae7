/*
 * Looks up stage buff buffId and adds it to each targeted unit that is not static.
 */
using UnityEngine;

public class TriggerFunction_UseBuff : TriggerFunction {

	public int buffId;

	public override void UseTriggerFunctionTarget(TriggerTarget target) {
		if(target == null) {
			return;
		}

		TargetObjectInfo[] targets = target.GetTargetObjects();
		if(targets == null) {
			return;
		}

		// Skips null entries, removed objects, non-units and static units.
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

			// The buff data is looked up again for each target, and AddBuff is given the unit cast
			// to DynamicUnit.
			StageBuffData stageBuffData = Singleton<GameDataManager>.Instance.stageBuffDataHandler.GetStageBuffData(buffId);
			Singleton<StageManager>.Instance.AddBuff(stageBuffData, unit, 0);
		}
	}

}
