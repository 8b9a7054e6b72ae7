/*
 * Spawns one unit picked at random by weight and places it at a random offset around centerPos.
 * Start sums the weights and caches each prefab's DynamicUnit. UseTriggerFunction draws a number
 * and walks the weights to pick an entry. In castle defense mode, plain units come from the pool
 * and are reset; otherwise the unit is instantiated. The unit is then registered with the stage
 * and placed.
 */
using UnityEngine;

public class TriggerFunction_RandomUnitGenerator : TriggerFunction {

	public Vector3 centerPos;
	public Vector3 randomPos;

	public RandomUnit[] randomUnits;

	private DynamicUnit[] randomDynamicUnits;

	private int _totalRandomRate = 0;

	public void Start() {
		randomDynamicUnits = new DynamicUnit[randomUnits.Length];
		for(int i = 0; i < randomUnits.Length; i++) {
			_totalRandomRate += randomUnits[i].randomRate;
			if(randomUnits[i].gameObject != null) {
				randomDynamicUnits[i] = randomUnits[i].gameObject.GetComponent<DynamicUnit>();
			} else {
				randomDynamicUnits[i] = null;
			}
		}
	}

	public override void UseTriggerFunction() {
		if (this.gameObject != null) {
			// Weighted pick: with rates 3 and 1 the total is 4, so a draw of 0 to 2 selects the
			// first entry and 3 selects the second; with a zero total no entry matches and nothing
			// spawns.
			int randomNum = Random.Range(0, _totalRandomRate);
			GameObject randomGameObject = null;
			DynamicUnit dynamicUnit = null;
			for(int i = 0; i < randomUnits.Length; i++) {
				if(randomNum < randomUnits[i].randomRate) {
					randomGameObject = randomUnits[i].gameObject;
					dynamicUnit = randomDynamicUnits[i];
					break;
				}
				randomNum -= randomUnits[i].randomRate;
			}
			if(randomGameObject == null) {
				return;
			}

			GameObject addGameObject = null;
			if(Singleton<StageManager>.Instance.stageMode == StageMode.CastleDefense) {
				//軍隊ユニットで、UIProperty構造ならInstantiateする
				if(dynamicUnit is GroupUnit || dynamicUnit.uiProperty) {
					addGameObject = GameObject.Instantiate(randomGameObject) as GameObject;
				}
				//兵隊ユニットのオブジェクト生成
				else {
					GameObjectExtend ge = Singleton<StageManager>.Instance.GetDynamicUnitInPoolManager(dynamicUnit);
					addGameObject = ge.gameObject;
				}
			} else {
				addGameObject = GameObject.Instantiate(randomGameObject) as GameObject;
			}
			if(addGameObject != null) {
				DynamicUnit unit = addGameObject.GetComponent<DynamicUnit>();
				if(unit == null) {
					// A spawned object without a DynamicUnit is destroyed and the function returns
					// before marking completion.
					ProjectA.Util.Destroy(addGameObject);
					return;
				}
				unit.Init();

				if(Singleton<StageManager>.Instance.stageMode == StageMode.CastleDefense) {
					//リセット
					unit.ResetShader();
					unit.ResetStatus();
					ModelProperty modelProperty = unit.GetModelProperty();
					if(modelProperty != null) {
						modelProperty.SetVisible(true);
					}
					Physics2DProperty physics2DProperty = unit.GetPhysics2DProperty();
					if(physics2DProperty != null) {
						physics2DProperty.SetEnablePhysics(true);
					}
					ActionProperty actionProperty = unit.GetActionProperty();
					if(actionProperty != null) {
						actionProperty.ResetAction();
					}
				}

				Singleton<StageManager>.Instance.AddObj(unit);

				addGameObject.transform.parent = Singleton<StageManager>.Instance.stage_UnitRoot_DynamicUnits.transform;
				Vector3 p = addGameObject.transform.position;
				// The position is replaced by centerPos, and each axis then gets a uniform offset
				// within plus or minus randomPos.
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
