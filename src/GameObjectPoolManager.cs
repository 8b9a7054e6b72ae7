/*
 * Pools clones of GameObjectExtend prefabs, keyed by the prefab. Init or
 * PrepareAvaliableGameObjects registers a prefab and prewarms inactive clones under this object.
 * GetGameObject hands out the front idle clone and records it in the busy table with its pool, and
 * ReturnPoolObject puts a busy clone back and deactivates it. With extend set, unknown prefabs and
 * empty pools grow by one clone on demand.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class GameObjectPoolManager : MonoBehaviourExtend 
{
	bool _init;
	
	public List<GameObjectPoolInfo> _gameObjectPoolInfos = new List<GameObjectPoolInfo>();
	private Dictionary<GameObjectExtend, GameObjectPoolInfo> _dicGameObjectPoolInfos = new Dictionary<GameObjectExtend, GameObjectPoolInfo>();
	/// <summary>
	/// Maps each handed-out clone to its pool so it returns to the right list; objects not in this
	/// table are ignored on return.
	/// </summary>
	private Dictionary<GameObjectExtend, GameObjectPoolInfo> _dicBusyGameObjects = new Dictionary<GameObjectExtend, GameObjectPoolInfo>();

	public int GetBusyGameObjectCount()
	{
		return _dicBusyGameObjects.Count;
	}
	
	public void Init()
	{
		if( _init )
			return;

		_dicGameObjectPoolInfos.Clear();
		foreach( GameObjectPoolInfo gameObjectPoolInfo in _gameObjectPoolInfos )
		{
			// A prefab listed twice keeps only its first entry and capacity.
			if( _dicGameObjectPoolInfos.ContainsKey( gameObjectPoolInfo.gameObjectExtend ) )
				continue;

			gameObjectPoolInfo.availableGameObjects.Clear();
			_dicGameObjectPoolInfos.Add( gameObjectPoolInfo.gameObjectExtend, gameObjectPoolInfo );

			for( int i = 0; i < gameObjectPoolInfo.initCapacity; i++ )
				AddAvaliableGameObject( gameObjectPoolInfo.gameObjectExtend, false );
		}

		_dicBusyGameObjects.Clear();

		_init = true;
	}
	
	public void PrepareAvaliableGameObjects(GameObjectExtend gameObjectExtend, int capacity)
	{
		// A prefab already registered is left as it is, even if the capacity differs.
		if (_dicGameObjectPoolInfos.ContainsKey(gameObjectExtend))
			return;
		
		GameObjectPoolInfo gameObjectPoolInfo = new GameObjectPoolInfo();
		gameObjectPoolInfo.gameObjectExtend = gameObjectExtend;
		gameObjectPoolInfo.initCapacity = capacity;

		gameObjectPoolInfo.availableGameObjects.Clear();
		_dicGameObjectPoolInfos.Add( gameObjectPoolInfo.gameObjectExtend, gameObjectPoolInfo );

		for( int i = 0; i < gameObjectPoolInfo.initCapacity; i++ )
			AddAvaliableGameObject( gameObjectPoolInfo.gameObjectExtend, false );
	}
	
	public void AddAvaliableGameObject(GameObjectExtend gameObjectExtend, bool extend)
	{
		if (_dicGameObjectPoolInfos.ContainsKey(gameObjectExtend))
		{
			// Each clone gets this manager as its back-reference, which FxBehaviour uses to return
			// itself.
			GameObject gameObject = GameObject.Instantiate( gameObjectExtend.gameObject ) as GameObject;
			gameObject.transform.parent = this.transform;
			gameObject.SetActive( false );

			GameObjectExtend newGameObjectExtend = gameObject.GetComponent<GameObjectExtend>();
			newGameObjectExtend.SetGameObjectPoolManager( this );

			_dicGameObjectPoolInfos[gameObjectExtend].availableGameObjects.Add(newGameObjectExtend);
		}
		else if (extend)
		{
			// A new pool starts at capacity zero; the recursive call now finds the key and adds
			// exactly one clone.
			GameObjectPoolInfo gameObjectPoolInfo = new GameObjectPoolInfo();
			gameObjectPoolInfo.gameObjectExtend = gameObjectExtend;

			_dicGameObjectPoolInfos.Add(gameObjectPoolInfo.gameObjectExtend, gameObjectPoolInfo);
			AddAvaliableGameObject(gameObjectExtend, extend);
		}
	}
	
	public GameObjectExtend GetGameObject(GameObjectExtend gameObjectExtend, bool extend)
	{
		if (_dicGameObjectPoolInfos.ContainsKey(gameObjectExtend))
		{
			if (_dicGameObjectPoolInfos[gameObjectExtend].availableGameObjects.Count > 0)
			{
				// Takes from the front of the idle list; returned clones go to the back and are
				// reused last.
				GameObjectExtend newGameObjectExtend = _dicGameObjectPoolInfos[gameObjectExtend].availableGameObjects[0];
				_dicGameObjectPoolInfos[gameObjectExtend].availableGameObjects.RemoveAt(0);
				_dicBusyGameObjects.Add( newGameObjectExtend, _dicGameObjectPoolInfos[gameObjectExtend] );

				// The clone leaves the manager's hierarchy and becomes active for the caller.
				newGameObjectExtend.transform.parent = null;
				newGameObjectExtend.gameObject.SetActive(true);
				return newGameObjectExtend;
			}
			else if (extend)
			{
				AddAvaliableGameObject(gameObjectExtend, extend);
				// Grows by one and retries; the retry finds the new clone, so the recursion ends
				// after one level.
				return GetGameObject(gameObjectExtend, extend);
			}
		}
		else if (extend)
		{
			AddAvaliableGameObject(gameObjectExtend, extend);
			return GetGameObject(gameObjectExtend, extend);
		}

		// Without extend, an unknown prefab or an empty pool yields null.
		return null;
	}

	public void ReturnPoolObject(GameObjectExtend gameObjectExtend)
	{
		GameObjectPoolInfo gameObjectPoolInfo = null;
		if( _dicBusyGameObjects.TryGetValue( gameObjectExtend, out gameObjectPoolInfo ) == true )
		{
			gameObjectPoolInfo.availableGameObjects.Add( gameObjectExtend );
			// The clone goes back under trans with a reset local pose and inactive, ready for the
			// next GetGameObject.
			gameObjectExtend.transform.parent = trans;
			gameObjectExtend.transform.localPosition = Vector3.zero;
			gameObjectExtend.transform.localRotation = Quaternion.identity;
			gameObjectExtend.gameObject.SetActive( false );

			_dicBusyGameObjects.Remove( gameObjectExtend );
		}
	}

	public void RemovePoolObject(GameObjectExtend gameObjectExtend)
	{
		GameObjectPoolInfo gameObjectPoolInfo = null;
		// Forgets a busy clone without pooling it, as when it is being destroyed.
		if( _dicBusyGameObjects.TryGetValue( gameObjectExtend, out gameObjectPoolInfo ) == true )
		{
			_dicBusyGameObjects.Remove( gameObjectExtend );
		}
	}

	public void RemoveAllGameObjectPool()
	{
		// Destroys lent clones, then idle ones; the null checks skip clones already destroyed.
		// Init returns early afterward because _init stays set.
		foreach (KeyValuePair<GameObjectExtend, GameObjectPoolInfo> keyValuePair in _dicBusyGameObjects)
		{
			if( keyValuePair.Key != null )
				ProjectA.Util.Destroy( keyValuePair.Key.gameObject );
		}

		_dicBusyGameObjects.Clear();

		foreach( KeyValuePair<GameObjectExtend, GameObjectPoolInfo> keyValuePair in _dicGameObjectPoolInfos )
		{
			foreach (GameObjectExtend gameObjectExtend in keyValuePair.Value.availableGameObjects)
			{
				if( gameObjectExtend != null )
					ProjectA.Util.Destroy( gameObjectExtend.gameObject );
			}

			keyValuePair.Value.availableGameObjects.Clear();
		}

		_dicGameObjectPoolInfos.Clear();
	}
}
