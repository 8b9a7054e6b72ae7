/*
 * One pool: the prefab key, its prewarm count, and idle clones ready to hand out.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class GameObjectPoolInfo
{
	public GameObjectExtend gameObjectExtend;
	public int initCapacity;
	
	[HideInInspector]
	public List<GameObjectExtend> availableGameObjects = new List<GameObjectExtend>();
}
