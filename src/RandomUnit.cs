using UnityEngine;

/// <summary>
/// One weighted entry of TriggerFunction_RandomUnitGenerator: a unit prefab and its chance weight.
/// </summary>
[System.Serializable]
public class RandomUnit
{
	public GameObject gameObject;
	public int randomRate;
}
