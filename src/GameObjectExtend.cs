/*
 * Base for poolable objects: holds the pool manager that cloned it, set on creation and null for
 * objects not made by a pool, plus a free userData slot.
 */
using UnityEngine;

/// <summary>
/// Game Object Extend
/// </summary>
[System.Serializable]
public class GameObjectExtend : MonoBehaviourExtend
{
    public MonoBehaviourExtend	userData;
	protected GameObjectPoolManager _gameObjectPoolManager;

	public void SetGameObjectPoolManager( GameObjectPoolManager gameObjectPoolManager )
	{
		_gameObjectPoolManager = gameObjectPoolManager;
	}

	public GameObjectPoolManager GetGameObjectPoolManager()
	{
		return _gameObjectPoolManager;
	}
}
