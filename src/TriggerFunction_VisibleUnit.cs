/*
 * Shows or hides each targeted object. Trigger objects are switched through their active state and
 * enable flag. Non-static units are faded by AlphaProcess, either along alphaCurve or at once.
 */
using UnityEngine;

public class TriggerFunction_VisibleUnit : TriggerFunction {

	public bool visible;

	public bool isAlpha;

	public AnimationCurve alphaCurve;

	public override void UseTriggerFunctionTarget(TriggerTarget target) {
		if(target == null) {
			return;
		}

		TargetObjectInfo[] targets = target.GetTargetObjects();
		if(targets == null) {
			return;
		}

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

			if(objBase.GetType() == EObjType.Trigger) {
				TriggerObj triggerObj = objBase as TriggerObj;
				// When showing, the object is activated before it is enabled; when hiding, it is
				// disabled before it is deactivated.
				if(visible == true) {
					if(triggerObj.gameObject.activeSelf == false) {
						triggerObj.gameObject.SetActive(visible);
					}
					triggerObj.SetEnableObj(visible);
				} else {
					triggerObj.SetEnableObj(visible);
					if(triggerObj.gameObject.activeSelf == true) {
						triggerObj.gameObject.SetActive(visible);
					}
				}
			} else if(objBase.GetType() == EObjType.Unit) {
				UnitBase triggerObj = objBase as UnitBase;
				if(triggerObj.GetUnitType() == EUnitType.Static) {
					continue;
				}

				DynamicUnit unit = triggerObj as DynamicUnit;
				if(isAlpha) {
					float duration = 0;
					// The fade length is the time of the curve's last key, e.g. keys at 0 and 1.5
					// give 1.5; an empty curve gives 0.
					if(alphaCurve.length > 0) {
						duration = alphaCurve[alphaCurve.length - 1].time;
					}
					unit.AlphaProcess(duration, alphaCurve, visible);
				} else {
					unit.AlphaProcess(0, null, visible);
				}
			}
		}
	}

}
