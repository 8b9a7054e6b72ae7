/*
 * Caches map spot prefabs for the scenario lobby by name, loading each one from the MapIcons
 * resource folder on its first request. It also holds a flag for whether the map can be selected,
 * and Clear empties the cache.
 */
using System.Collections.Generic;
using UnityEngine;
using ProjectA;

public class ScenarioLobbyManager : Singleton<ScenarioLobbyManager>
{
    private Dictionary<string, GameObject> _mapSpotDict = new Dictionary<string, GameObject>();

    public bool MapSelectable { get; set; }

    public void Init()
    {
    }

    public void Clear()
    {
        _mapSpotDict.Clear();
    }

    public GameObject GetMapSpotPrefab(string prefabName)
    {
        if (_mapSpotDict.ContainsKey(prefabName))
            return _mapSpotDict[prefabName];

        GameObject mapSpotPrefab = ProjectA.Util.ResourceLoad<GameObject>(Singleton<GameFramework>.Instance.GetResourceType(), string.Format("{0}/{1}", "1.Prefabs/5.UI/ScenarioLobby/MapIcons", prefabName));
        // A failed load is not cached, so later calls try loading again.
        if (null == mapSpotPrefab)
        {
            return null;
        }
        _mapSpotDict.Add(prefabName, mapSpotPrefab);

        return mapSpotPrefab;
    }
    /// <summary>
    /// Both message box callbacks just destroy the box's GameObject.
    /// </summary>
    private void OnBuyContractPoint(UI_MessageBox msgBox)
    {
        GameObject.Destroy(msgBox.gameObject);
    }

    private void OnCancel(UI_MessageBox msgBox)
    {
        GameObject.Destroy(msgBox.gameObject);
    }
}
