/*
 * Spawns count copies of a prefab; each is registered with the stage, parented under the
 * dynamic-unit root and placed at the anchor transform's position plus a random per-axis offset
 * within plus or minus randomPos.
 */
using UnityEngine;

public class TriggerFunction_UnitGeneratorByTransform : TriggerFunction {

	/// <summary>
	/// These fields hide the component's inherited gameObject and transform, so here they name the
	/// prefab and the spawn anchor.
	/// </summary>
	public GameObject gameObject;
	public Transform transform;

	public Vector3 randomPos;

	public int count;


	public override void UseTriggerFunction() {

		for(int i = 0; i < count; i++) {
			if(gameObject != null) {
				GameObject addGameObject = GameObject.Instantiate(gameObject) as GameObject;
				if(addGameObject != null) {
					UnitBase unit = addGameObject.GetComponent<UnitBase>();
					if(unit == null) {
						ProjectA.Util.Destroy(addGameObject);
						// A prefab without a UnitBase ends the whole loop, so no further copies
						// spawn and completion is not marked.
						return;
					}
					unit.Init();
					Singleton<StageManager>.Instance.AddObj(unit);

					addGameObject.transform.parent = Singleton<StageManager>.Instance.stage_UnitRoot_DynamicUnits.transform;
					Vector3 p = addGameObject.transform.position;
					// Without an anchor transform, the spawned object's own position is kept as
					// the base.
					if(transform != null) {
						p = transform.position;
					}
					p.x += Random.Range(-randomPos.x, randomPos.x);
					p.y += Random.Range(-randomPos.y, randomPos.y);
					p.z += Random.Range(-randomPos.z, randomPos.z);
					addGameObject.transform.position = p;
					
					if (!addGameObject.activeInHierarchy)
						addGameObject.SetActive(true);

					unit.enabled = true;
					unit.SetEnableObj(true);
				}
			}
		}
		_isComplete = true;
	}
}
