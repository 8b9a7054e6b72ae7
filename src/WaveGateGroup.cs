/*
 * Spawns the gate unit for a wave at one spawn point. SetWaveGate takes the first waveGates entry
 * whose charId matches the unit data and instantiates it through GenerateGate. The gate is
 * registered with StageManager and gets the level data with order 0. SetWaveGate returns null when
 * no entry matches or the prefab has no DynamicUnit.
 */
using System;
using ProjectA;
using UnityEngine;

public class WaveGateGroup : MonoBehaviour
{
    // Property
    [Serializable]
    public class WaveGate
    {
        public int charId; // 캐릭터 ID

        public GameObject gameObject;
    }

    public WaveGate[] waveGates;
    public Transform waveGatePosition;

    void SetWaveGateDefUnitData(GameObject go, DefUnitLevelData defUnitData)
    {
        if (go == null)
            return;

        DynamicUnit unit = go.GetComponent<DynamicUnit>();
        // Gates always use order 0.
        unit.SetDefUnitData(defUnitData, 0);
        unit.ResetStatus();
    }

    public GameObject SetWaveGate(DefUnitLevelData defUnitData)
    {
        for (int i = 0; i < waveGates.Length; ++i)
        {
            if (waveGates[i].charId == defUnitData.defUnitId)
            {
                GameObject go = GenerateGate(waveGatePosition, waveGates[i].gameObject);
                SetWaveGateDefUnitData(go, defUnitData);
                // Only the first matching entry is used.
                return go;
            }
        }
        return null;
    }

    private GameObject GenerateGate(Transform tr, GameObject gateObject)
    {
        GameObject go = Instantiate(gateObject) as GameObject;
        if (go != null)
        {
            DynamicUnit unit = go.GetComponent<DynamicUnit>();
            if (unit == null)
            {
                Util.Destroy(go);
                return null;
            }
            unit.Init();

            Singleton<StageManager>.Instance.AddObj(unit);


            // Position and rotation are world values from the spawn point, while the point's local
            // scale becomes the gate's scale relative to the unit root.
            go.transform.parent = Singleton<StageManager>.Instance.stage_UnitRoot_DynamicUnits.transform;
            go.transform.position = tr.position;
            go.transform.rotation = tr.rotation;
            go.transform.localScale = tr.localScale;
            go.SetActive(true);
            unit.SetEnableObj(true);
        }
        return go;
    }
}
