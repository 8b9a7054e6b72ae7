/*
 * Instantiates one prefab as a unit, registers it with the stage, parents it under the
 * dynamic-unit root, and places it at centerPos plus a random offset per axis within plus or minus
 * randomPos.
 */
using UnityEngine;

public class TriggerFunction_UnitGenerator : TriggerFunction {

	/// <summary>
	/// This field hides the component's inherited gameObject, so gameObject in this class means the
	/// prefab.
	/// </summary>
	public GameObject gameObject;

	public Vector3 centerPos;
	public Vector3 randomPos;


	public override void UseTriggerFunction() {

		if (gameObject != null) {
			GameObject addGameObject = GameObject.Instantiate(gameObject) as GameObject;
			if(addGameObject != null) {
				UnitBase unit = addGameObject.GetComponent<UnitBase>();
				// A prefab without a UnitBase is destroyed, and the function returns before
				// marking completion.
				if(unit == null) {
					ProjectA.Util.Destroy(addGameObject);
					return;
				}
				unit.Init();
				Singleton<StageManager>.Instance.AddObj(unit);

				addGameObject.transform.parent = Singleton<StageManager>.Instance.stage_UnitRoot_DynamicUnits.transform;
				Vector3 p = addGameObject.transform.position;
				p = centerPos;
				p.x += Random.Range(-randomPos.x, randomPos.x);
				p.y += Random.Range(-randomPos.y, randomPos.y);
				p.z += Random.Range(-randomPos.z, randomPos.z);
				addGameObject.transform.position = p;
				
				if (!addGameObject.activeInHierarchy)
					addGameObject.SetActive(true);

				unit.SetEnableObj(true);
				unit.enabled = true;
			}
		}
		_isComplete = true;
	}

}
