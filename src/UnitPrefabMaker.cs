/*
 * Editor tool that turns every .fbx model in one Assets subfolder into a prefab in another. Awake
 * adds a UnitPrefabDataMaker, whose saved data supplies extra 2D colliders by bone name. The
 * on-screen button runs CreatePrefab. Each instance then gets an ActionProperty, a ModelProperty
 * holding its renderers and a Physics2DProperty holding its disabled 2D colliders. It is then
 * saved as a prefab and removed from the scene.
 */
using System.IO;
using UnityEngine;

using UnityEditor;

public class UnitPrefabMaker : MonoBehaviour														
{																		
	public string fbxFilePath;
	public string prefabFilePath;
	/// <summary>
	/// Inspector reminder text; this class never reads it.
	/// </summary>
	public string Warring = "Asset 폴더 이하의 경로를 설정하세요.";


	UnitPrefabDataMaker _unitPrefabDataMaker;
	public void Awake()
	{
		// AddComponent runs the data maker's Awake at once on an active object, so its handler
		// exists before CreatePrefab looks data up.
		_unitPrefabDataMaker = gameObject.AddComponent<UnitPrefabDataMaker>();
	}

    public void CreatePrefab()
    {
		// Each model under fbxFilePath becomes a prefab of its name under prefabFilePath (both below
		// the Assets folder), with the colliders of its saved data and its unit properties.
		foreach (string fbxFile in Directory.GetFiles(Application.dataPath + "/" + fbxFilePath, "*.fbx"))
		{
			// Directory.GetFiles needs the absolute path under Application.dataPath, while
			// AssetDatabase takes the project-relative path starting with Assets/.
			GameObject model = AssetDatabase.LoadAssetAtPath<GameObject>("Assets/" + fbxFilePath + "/" + Path.GetFileName(fbxFile));
			GameObject dstObject = (GameObject) Instantiate(model);
			// Drops the (Clone) suffix so that the saved-data lookup and the prefab file both use
			// the model's name.
			dstObject.name = model.name;

			UnitPrefabData unitPrefabData = _unitPrefabDataMaker.GetUnitPrefabData(dstObject);
			if (unitPrefabData != null)
				CreateUnitPrefabCollider(dstObject, unitPrefabData);

			ProjectA.Util.GetOrAddComponent<ActionProperty>(dstObject);
			// Colliders from saved data are added before SetPhysics2DProperty, so it collects and
			// disables them too.
			SetModelProperty(dstObject);
			SetPhysics2DProperty(dstObject);

			PrefabUtility.CreatePrefab("Assets/" + prefabFilePath + "/" + dstObject.name + ".prefab", dstObject);
			// The scene copy is removed once the prefab asset is written.
			DestroyImmediate(dstObject);
		}
    }

	/// <summary>
	/// Stores all child renderers both on the property and in a single part named Main at index 0.
	/// </summary>
	public void SetModelProperty(GameObject dstObject)
	{

		ModelProperty modelProperty = ProjectA.Util.GetOrAddComponent<ModelProperty>(dstObject);
		
		// Unity's object-to-bool conversion makes this true when the component is missing or
		// destroyed.
		if(modelProperty == false) return;

		if (modelProperty) {
			modelProperty.renderers = dstObject.GetComponentsInChildren<Renderer>();
		}

		ModelParts[] modelParts= new ModelParts[1];
		modelParts[0] = new ModelParts();
		modelParts[0].renderers = dstObject.GetComponentsInChildren<Renderer>();
		modelParts[0].modelPartsIdx = 0;
		modelParts[0].modelPartsName = "Main";
		
		modelProperty.modelParts = modelParts;

	}
	
	/// <summary>
	/// Wraps each child Collider2D twice, in the property's flat list and in a single Main part,
	/// each time in a separate Collider2DExtend. With 3 colliders, both arrays hold 3 entries, and
	/// every collider is left disabled.
	/// </summary>
	public void SetPhysics2DProperty(GameObject dstObject)
	{
		Physics2DProperty physics2dProperty = ProjectA.Util.GetOrAddComponent<Physics2DProperty>(dstObject);

		if(physics2dProperty == false) return;

		Collider2D[] curColliders = dstObject.GetComponentsInChildren<Collider2D>();
		physics2dProperty.collider2DExes = new Collider2DExtend[curColliders.Length];
		for(int i = 0 ; i < curColliders.Length ;i++)
		{
			physics2dProperty.collider2DExes[i] = new Collider2DExtend();
		    physics2dProperty.collider2DExes[i].collider2D = curColliders[i]; 
			
			//생성하면서 충돌 꺼줌
			curColliders[i].enabled = false;
		}

		Physics2DParts[] physics2dParts= new Physics2DParts[1];
		physics2dParts[0] = new Physics2DParts();
		physics2dParts[0].collider2DExtends = new Collider2DExtend[curColliders.Length];
		physics2dParts[0].physics2DPartsIdx = 0;
		physics2dParts[0].physics2DPartsName = "Main";

		for(int i = 0 ; i < curColliders.Length ;i++)
		{
			physics2dParts[0].collider2DExtends[i] = new Collider2DExtend();
			physics2dParts[0].collider2DExtends[i].collider2D = curColliders[i];
			
			//생성하면서 충돌 꺼줌
			curColliders[i].enabled = false;
		}
		
		physics2dProperty.physics2DParts = physics2dParts;
	}

	/// <summary>
	/// Adds one collider per saved entry to the hierarchy node that has the entry's name. Entries
	/// with no such node, or with an unlisted type, add nothing. The cast in each case relies on
	/// the type tag matching the data's class.
	/// </summary>
	public void CreateUnitPrefabCollider(GameObject dstObject, UnitPrefabData unitPrefabData)
	{
		foreach (Collider2DData colData in unitPrefabData._collider2DDataList)
		{
			switch(colData.collider2DType)
			{
				case EUnitCollider2DType.Box:
					Collider2DData_Box boxColData = (Collider2DData_Box) colData;
					Transform curBoneNode = ProjectA.Util.SearchHierarchyNode(dstObject.transform, colData.name);
					
					if(curBoneNode)
					{
						BoxCollider2D curBoxCollider2D = curBoneNode.gameObject.AddComponent<BoxCollider2D>();
						// The saved center becomes the collider's offset from its node.
						curBoxCollider2D.offset = boxColData.center;
						
						curBoxCollider2D.size = boxColData.size;
						
					}
					break;
				
				case EUnitCollider2DType.Circle:
					Collider2DData_Circle circleColData = (Collider2DData_Circle) colData;
					Transform curCircleBoneNode = ProjectA.Util.SearchHierarchyNode(dstObject.transform, colData.name);
					
					if(curCircleBoneNode)
					{
						CircleCollider2D curCircleCollider2D = curCircleBoneNode.gameObject.AddComponent<CircleCollider2D>();
						curCircleCollider2D.offset = circleColData.center;
						curCircleCollider2D.radius = circleColData.radius;
					}
					
					break;
					
				case EUnitCollider2DType.Edge:
					Collider2DData_Edge edgeColData = (Collider2DData_Edge) colData;
					Transform curEdgeBoneNode = ProjectA.Util.SearchHierarchyNode(dstObject.transform, colData.name);
					
					if(curEdgeBoneNode)
					{
						EdgeCollider2D curEdgeCollider2D = curEdgeBoneNode.gameObject.AddComponent<EdgeCollider2D>();
						curEdgeCollider2D.points = edgeColData.path;
					}
					break;
				
				case EUnitCollider2DType.Polygon:
					Collider2DData_Polygon polygonColData = (Collider2DData_Polygon) colData;
					Transform curPolygonBoneNode = ProjectA.Util.SearchHierarchyNode(dstObject.transform, colData.name);
					
					if(curPolygonBoneNode)
					{
						PolygonCollider2D curPolygonCollider2D = curPolygonBoneNode.gameObject.AddComponent<PolygonCollider2D>();
						// The path count is set first so that SetPath can fill indices 0 to
						// count-1 in list order.
						curPolygonCollider2D.pathCount = polygonColData.polygonPaths.Count;
						
						int  i = 0;
						foreach(Vector2[] path in polygonColData.polygonPaths)
						{
							curPolygonCollider2D.SetPath(i++, path);
						}
					}
					break;
				default:
					break;
			}
		}
	}

	void OnGUI()
	{
		if (GUI.Button (new Rect (0, 0, 100, 100), "Make Prefabs"))
		{
			CreatePrefab();			
		}
	}	
} 
