/*
 * Spawns archer units for a wave in pairs at fixed spawn points. SetWaveArcherOrder finds the
 * archer prefab whose charId matches the given unit data. For order 0, 1 or 2, it spawns two
 * copies at the matching pair of waveArcherPositions with that order's target list. GenerateArcher
 * instantiates each copy and registers it with StageManager, and SetWaveArcherDefUnitData then
 * applies the level data and resets its status.
 */
using System;
using ProjectA;
using UnityEngine;

public class WaveArcherGroup : MonoBehaviour
{
    // Property
    [Serializable]
    public class WaveArcher // 궁수
    {
        public int charId; // 캐릭터 ID

        public GameObject gameObject;
    }

    /// <summary>
    /// Six values in left/right pairs, front to back, numbered 0 to 5 like the waveArcherPositions
    /// indices used below.
    /// </summary>
    public enum eWaveArcherPosition
    {
        FrontLeft,
        FrontRight,

        MiddleLeft,
        MiddleRight,

        BackLeft,
        BackRight,
    }

    /// <summary>
    /// Three rows numbered 0 to 2, matching the order values and the targetPropertys indices.
    /// </summary>
    public enum eWaveArcherTarget
    {
        Front,
        Middle,
        Back,
    }

    public WaveArcher[] waveArchers;
    /// <summary>
    /// Order n uses spawn points 2n and 2n+1, so orders 0 to 2 reach index 5.
    /// </summary>
    public Transform[] waveArcherPositions;

    /// <summary>
    /// One entry per order; targetPropertys[order] supplies the target list of the spawned archers.
    /// </summary>
    public TargetProperty[] targetPropertys;

    /// <summary>
    /// Null from a failed spawn is skipped, and the order is passed on with the level data.
    /// </summary>
    void SetWaveArcherDefUnitData(GameObject go, int order, DefUnitLevelData defUnitData)
    {
        if (go == null)
            return;

        DynamicUnit unit = go.GetComponent<DynamicUnit>();
        unit.SetDefUnitData(defUnitData, order);
        unit.ResetStatus();
    }

    public void SetWaveArcherOrder(int order, DefUnitLevelData defUnitData)
    {
        // Every entry with a matching charId spawns a pair, so duplicate ids spawn extra archers.
        for (int i = 0; i < waveArchers.Length; ++i)
        {
            if (waveArchers[i].charId == defUnitData.defUnitId)
            {
                // Example: order 1 spawns at positions 2 and 3 with targetPropertys[1]; any order
                // outside 0 to 2 spawns nothing.
                if (order == 0)
                {
                    GameObject go = GenerateArcher(waveArcherPositions[0], waveArchers[i].gameObject, targetPropertys[order]);
                    SetWaveArcherDefUnitData(go, order, defUnitData);

                    GameObject go1 = GenerateArcher(waveArcherPositions[1], waveArchers[i].gameObject, targetPropertys[order]);
                    SetWaveArcherDefUnitData(go1, order, defUnitData);
                }
                else if (order == 1)
                {
                    GameObject go2 = GenerateArcher(waveArcherPositions[2], waveArchers[i].gameObject, targetPropertys[order]);
                    SetWaveArcherDefUnitData(go2, order, defUnitData);

                    GameObject go3= GenerateArcher(waveArcherPositions[3], waveArchers[i].gameObject, targetPropertys[order]);
                    SetWaveArcherDefUnitData(go3, order, defUnitData);
                }
                else if (order == 2)
                {
                    GameObject go4 = GenerateArcher(waveArcherPositions[4], waveArchers[i].gameObject, targetPropertys[order]);
                    SetWaveArcherDefUnitData(go4, order, defUnitData);

                    GameObject go5 = GenerateArcher(waveArcherPositions[5], waveArchers[i].gameObject, targetPropertys[order]);
                    SetWaveArcherDefUnitData(go5, order, defUnitData);
                }
            }
        }
    }
    private GameObject GenerateArcher(Transform tr, GameObject archerObject, TargetProperty targetProperty)
    {
        GameObject go = Instantiate(archerObject) as GameObject;
        if (go != null)
        {
            DynamicUnit unit = go.GetComponent<DynamicUnit>();
            // A prefab without a DynamicUnit is destroyed at once and null is returned.
            if (unit == null)
            {
                Util.Destroy(go);
                return null;
            }
            unit.Init();

            Singleton<StageManager>.Instance.AddObj(unit);

            // The target list comes from the order's TargetProperty.
            unit.targetProperty._targetList = targetProperty._targetList;
            // Parented under the stage's dynamic unit root, then placed at the spawn point's world
            // position and rotation.
            go.transform.parent = Singleton<StageManager>.Instance.stage_UnitRoot_DynamicUnits.transform;
            go.transform.position = tr.position;
            go.transform.rotation = tr.rotation;
            go.SetActive(true);
            unit.SetEnableObj(true);
        }
        return go;
    }
}
