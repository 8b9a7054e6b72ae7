/*
 * Keeps unit prefab data in an XML-backed UnitPrefabDataHandler, keyed by GameObject name. Its
 * on-screen button loads every resource under prefabPath and instantiates each one. It copies any
 * saved action info into the instance's ActionProperty, passes the instance to the handler and
 * destroys it, then saves.
 */
using UnityEngine;

public class UnitPrefabDataMaker : MonoBehaviour {
	public string prefabPath;

	Object[]	gameObjects;

	UnitPrefabDataHandler _unitPrefabDataHandler;

	public void Awake()
	{
		// The handler exists only after Awake, so the other methods need Awake to have run.
		_unitPrefabDataHandler = new UnitPrefabDataHandler(EDataType.XML, "7.GameDatas/UnitPrefabData");
	}

	/// <summary>
	/// Adds data only when no entry with the object's name exists yet.
	/// </summary>
	public void NewUnitPrefabData(GameObject gameObject)
	{
		//기존 세이브된 파일이 있으면 패스
		UnitPrefabData unitPrefabData = _unitPrefabDataHandler.GetUnitPrefabData(gameObject.name);
		if(unitPrefabData != null)
			return;
		
		_unitPrefabDataHandler.SetUnitPrefabData(gameObject);
	}

	public UnitPrefabData GetUnitPrefabData(GameObject gameObject)
	{
		UnitPrefabData unitPrefabData = _unitPrefabDataHandler.GetUnitPrefabData(gameObject.name);

		if(unitPrefabData != null) {
			return unitPrefabData;
		}

		return null;
	}

	public void SaveUnitPrefabData()
	{
		_unitPrefabDataHandler.Save();
	}

	void OnGUI()
	{
		if (GUI.Button (new Rect (0, 100, 100, 100), "Make UnitPrefabData"))
		{
			if (string.IsNullOrEmpty (prefabPath)) return;

			Object[] loadedObjects = Resources.LoadAll(prefabPath);

			foreach (Object loadedObject in loadedObjects)
			{
				GameObject newObject = (GameObject) Instantiate(loadedObject);
				// Instantiate names the copy with a (Clone) suffix, so restoring the asset name
				// keeps the name-keyed lookup working.
				newObject.name = loadedObject.name;

				UnitPrefabData unitPrefabData = _unitPrefabDataHandler.GetUnitPrefabData(newObject.name);

				//저장된 파일 인스턴스에세팅
				if(unitPrefabData != null) {
					// Saved action info is applied to the instance before the instance is handed
					// to SetUnitPrefabData.
					ActionProperty actionProperty = newObject.GetComponentInChildren<ActionProperty>();

					if(actionProperty != null) {
						actionProperty._actionInfoList = unitPrefabData._actionInfoList;
					}
				}

				_unitPrefabDataHandler.SetUnitPrefabData(newObject);
				ProjectA.Util.Destroy(newObject);
			}

			SaveUnitPrefabData();
		}
	}
}
