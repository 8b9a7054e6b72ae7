/*
 * Serialises each unit prefab's action list and 2D collider shapes to and from XML. The base
 * collider class writes and reads the Name and Collider2DType attributes, and each shape subclass
 * calls it first before adding its own geometry. UnitPrefabData.Load reads Collider2DType before
 * construction to choose the subclass, then lets that instance read the rest. The handler keeps
 * prefabs in a dictionary keyed by name, filled from XML, from given arrays, or from the collider
 * components found under a GameObject, and SaveXml writes the whole dictionary back under the
 * Resources folder.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using UnityEngine;

public class Collider2DData
{
	public string name;

	public EUnitCollider2DType collider2DType;
	
	/// <summary>
	/// Subclasses call this first, so every collider element carries Name and Collider2DType, which
	/// UnitPrefabData.Load relies on to pick the type.
	/// </summary>
	public virtual void Save(XmlDocument xmlDoc, XmlElement element)
	{
		element.SetAttribute("Name", this.name);
		element.SetAttribute("Collider2DType", this.collider2DType.ToString());
	}

	public virtual void Load(XmlNode collider2DDataNode, int version)
	{
		this.name = collider2DDataNode.Attributes["Name"].Value;
		// Enum.Parse throws when the attribute names no EUnitCollider2DType member; a missing
		// attribute throws before that.
		this.collider2DType = (EUnitCollider2DType)Enum.Parse(typeof(EUnitCollider2DType), collider2DDataNode.Attributes["Collider2DType"].Value); 
	}
}

public class Collider2DData_Box : Collider2DData
{
	public Vector2 size = Vector2.zero;

	public Vector2 center = Vector2.zero;

	public Collider2DData_Box()
	{
		this.collider2DType = EUnitCollider2DType.Box;
	}


	
	public override void Save(XmlDocument xmlDoc, XmlElement element)
	{
		base.Save(xmlDoc, element);
		
		// ToString here and Single.Parse in Load both use the current culture, so a file reads
		// back with the same decimal separator it was written with.
		element.SetAttribute("SizeX", this.size.x.ToString());
		element.SetAttribute("SizeY", this.size.y.ToString());
		element.SetAttribute("CenterX", this.center.x.ToString());
		element.SetAttribute("CenterY", this.center.y.ToString());
	}
	
	public override void Load(XmlNode collider2DDataNode, int version)
	{
		base.Load(collider2DDataNode, version);
		
		this.size.x = Single.Parse(collider2DDataNode.Attributes["SizeX"].Value); 
		this.size.y = Single.Parse(collider2DDataNode.Attributes["SizeY"].Value); 
		this.center.x = Single.Parse(collider2DDataNode.Attributes["CenterX"].Value); 
		this.center.y = Single.Parse(collider2DDataNode.Attributes["CenterY"].Value); 
	}
}

public class Collider2DData_Circle : Collider2DData
{
	public float radius;
	
	public Vector2 center = Vector2.zero;
	
	public Collider2DData_Circle()
	{
		this.collider2DType = EUnitCollider2DType.Circle;
	}

	public override void Save(XmlDocument xmlDoc, XmlElement element)
	{
		base.Save(xmlDoc, element);
		
		// The attribute is spelled "radius" in lower case, and Load must read the same spelling.
		element.SetAttribute("radius", this.radius.ToString());
		element.SetAttribute("CenterX", this.center.x.ToString());
		element.SetAttribute("CenterY", this.center.y.ToString());
	}
	
	public override void Load(XmlNode collider2DDataNode, int version)
	{
		base.Load(collider2DDataNode, version);
		
		this.radius = Single.Parse(collider2DDataNode.Attributes["radius"].Value); 
		this.center.x = Single.Parse(collider2DDataNode.Attributes["CenterX"].Value); 
		this.center.y = Single.Parse(collider2DDataNode.Attributes["CenterY"].Value); 
	}
}

public class Collider2DData_Polygon : Collider2DData
{
	public List<Vector2[]> polygonPaths = new List<Vector2[]>();
	
	public Collider2DData_Polygon()
	{
		this.collider2DType = EUnitCollider2DType.Polygon;
	}
	
	public override void Save(XmlDocument xmlDoc, XmlElement element)
	{
		base.Save(xmlDoc, element);
		
		// Each path becomes its own PathList element with one Point child per vertex, in order.
		foreach (Vector2[] points in polygonPaths)
		{
			XmlElement xmlElement = xmlDoc.CreateElement("PathList");
			element.AppendChild(xmlElement);
			
			foreach (Vector2 point in points)
			{
				XmlElement pathElement = xmlDoc.CreateElement("Point");
				pathElement.SetAttribute("X", point.x.ToString());
				pathElement.SetAttribute("Y", point.y.ToString());
				xmlElement.AppendChild(pathElement);
			}
		}
	}

	public override void Load(XmlNode collider2DDataNode, int version)
	{
		base.Load(collider2DDataNode, version);

		// Every PathList child becomes one path and other children are ignored; paths are
		// appended, so loading twice into one instance doubles them.
		foreach (XmlNode childNode in collider2DDataNode.ChildNodes)
		{
			if (childNode.Name.Equals("PathList"))
			{
				List<Vector2> pl = new List<Vector2>();

				foreach (XmlNode pointNode in childNode.ChildNodes)
				{
					Vector2 point;
					point = new Vector2();

					point.x = Single.Parse(pointNode.Attributes["X"].Value); 
					point.y = Single.Parse(pointNode.Attributes["Y"].Value);

					pl.Add(point);
				}

				this.polygonPaths.Add(pl.ToArray());
			}
		}
	}
}

public class Collider2DData_Edge : Collider2DData
{
	public Vector2[] path = new Vector2[0];

	public Collider2DData_Edge()
	{
		this.collider2DType = EUnitCollider2DType.Edge;
	}

	public override void Save(XmlDocument xmlDoc, XmlElement element)
	{
		base.Save(xmlDoc, element);
		
		// An edge has a single path, written as one PathList.
		XmlElement xmlElement = xmlDoc.CreateElement("PathList");
		element.AppendChild(xmlElement);
		
		foreach (Vector2 point in this.path)
		{
			XmlElement pathElement = xmlDoc.CreateElement("Point");
			pathElement.SetAttribute("X", point.x.ToString());
			pathElement.SetAttribute("Y", point.y.ToString());
			xmlElement.AppendChild(pathElement);
		}
	}

	public override void Load(XmlNode collider2DDataNode, int version)
	{
		base.Load(collider2DDataNode, version);

		foreach (XmlNode childNode in collider2DDataNode.ChildNodes)
		{
			if (childNode.Name.Equals("PathList"))
			{
				List<Vector2> pl = new List<Vector2>();

				foreach (XmlNode pointNode in childNode.ChildNodes)
				{
					Vector2 point;
					point = new Vector2();

					point.x = Single.Parse(pointNode.Attributes["X"].Value); 
					point.y = Single.Parse(pointNode.Attributes["Y"].Value);

					pl.Add(point);
				}

				// Only the first PathList is taken; the break skips any later ones.
				this.path = pl.ToArray();
				break;
			}
		}
	}
}

public class UnitPrefabData
{
	public int id;

	public string name;

	public List<ActionInfo> _actionInfoList = new List<ActionInfo>();

	public List<Collider2DData> _collider2DDataList = new List<Collider2DData>();

	public UnitPrefabData()
	{
	}
	
	public void Load(XmlNode unitPrefabNode, int version)
	{
		this.id = Int32.Parse(unitPrefabNode.Attributes["Id"].Value);

		this.name = unitPrefabNode.Attributes["Name"].Value;
		
		// Only ActionList and Collider2DList children are read; others are skipped.
		foreach (XmlNode subNode in unitPrefabNode)
		{
			if (subNode.Name.Equals("ActionList"))
			{
				foreach (XmlNode actionNode in subNode.ChildNodes)
				{
					ActionInfo ai = new ActionInfo();
					ai.Load(actionNode, version);
					this._actionInfoList.Add(ai);
				}
			}

			if (subNode.Name.Equals("Collider2DList"))
			{
				foreach (XmlNode collider2dNode in subNode.ChildNodes)
				{
					Collider2DData c = null;
					
					// The type attribute is read before construction, so the matching subclass
					// parses its own attributes; an enum value without a subclass falls back to
					// the base class.
					EUnitCollider2DType ct = (EUnitCollider2DType)Enum.Parse(typeof(EUnitCollider2DType), collider2dNode.Attributes["Collider2DType"].Value);
					switch (ct)
					{
					case EUnitCollider2DType.Box:
						c = new Collider2DData_Box();
						break;
					case EUnitCollider2DType.Circle:
						c = new Collider2DData_Circle();
						break;
					case EUnitCollider2DType.Edge:
						c = new Collider2DData_Edge();
						break;
					case EUnitCollider2DType.Polygon:
						c = new Collider2DData_Polygon();
						break;
					default:
						c = new Collider2DData();
						break;
					}
					c.Load(collider2dNode, version);
					this._collider2DDataList.Add(c);
				}
			}
		}
	}

	public void Save(XmlDocument xmlDoc, XmlElement element)
	{
		// Writes ActionList before Collider2DList, the element names Load looks for.
		element.SetAttribute("Id", this.id.ToString());
		element.SetAttribute("Name", this.name);
		
		XmlElement actionList = xmlDoc.CreateElement("ActionList");
		element.AppendChild(actionList);
		foreach (ActionInfo ai in this._actionInfoList)
		{
			XmlElement xmlElement = xmlDoc.CreateElement("Action");
			ai.Save(xmlDoc, xmlElement);
			
			actionList.AppendChild(xmlElement);
		}

		XmlElement collider2DList = xmlDoc.CreateElement("Collider2DList");
		element.AppendChild(collider2DList);
		foreach (Collider2DData c in this._collider2DDataList)
		{
			XmlElement xmlElement = xmlDoc.CreateElement("Collider2D");
			c.Save(xmlDoc, xmlElement);

			collider2DList.AppendChild(xmlElement);
		}
	}

}

public class UnitPrefabDataHandler : DataHandlerBase
{
	public const int DataVersion = 1;
	
	/// <summary>
	/// Keyed by prefab name, which also matches UnitPrefabData.name for entries added through these
	/// methods.
	/// </summary>
	private Dictionary<string, UnitPrefabData> _unitPrefabDataDic = new Dictionary<string, UnitPrefabData>();
	
	public UnitPrefabDataHandler( EDataType dataType, string filePath)  : base(dataType, filePath, true)
	{
	}
	
	private void LoadXml(XmlNode rootNode, int version)
	{
		foreach (XmlNode node in rootNode.ChildNodes)
		{
			if (!node.Name.Equals("UnitPrefab")) 
				continue;
			
			UnitPrefabData data = new UnitPrefabData();
			data.Load(node, version);
			// Dictionary.Add throws ArgumentException when two UnitPrefab nodes share a name.
			this._unitPrefabDataDic.Add(data.name, data);
		}
	}
	
	private void SaveXml(string fileName)
	{
		XmlDocument xmlDoc = new XmlDocument();
		// Root is UnitPrefabList with a Version attribute, and each dictionary entry becomes one
		// UnitPrefab child.
		xmlDoc.AppendChild(xmlDoc.CreateXmlDeclaration("1.0", "utf-8", null));

		XmlElement rootElement = xmlDoc.CreateElement("UnitPrefabList");
		rootElement.SetAttribute("Version", UnitPrefabDataHandler.DataVersion.ToString());
		xmlDoc.AppendChild(rootElement);

		foreach (UnitPrefabData data in this._unitPrefabDataDic.Values)
		{
			XmlElement element = xmlDoc.CreateElement("UnitPrefab");
			data.Save(xmlDoc, element);
			rootElement.AppendChild(element);
		}

		// UTF-8 without a byte order mark, which XmlDocument.LoadXml would not take from the text.
		using (var writer = new System.IO.StreamWriter(Application.dataPath + "/Resources/" + fileName + ".xml", false, new System.Text.UTF8Encoding(false)))
			xmlDoc.Save(writer);
	}
	
	public override bool XML_Parser(XmlNode rootNode)
	{
		if (rootNode == null)
			return false;
		
		// Loaders receive the DataVersion constant, not a value read from the file's Version
		// attribute.
		LoadXml(rootNode, UnitPrefabDataHandler.DataVersion);
		
		return true;
	}
	
	public override void Save ()
	{
		// GetFilePath's value becomes the file name inside Application.dataPath/Resources, with
		// ".xml" appended.
		SaveXml(GetFilePath());
	}

	public UnitPrefabData GetUnitPrefabData( string unitPrefabName)
	{
		
		// Returns null for an unknown name; a null name makes ContainsKey throw
		// ArgumentNullException.
		if (this._unitPrefabDataDic.ContainsKey(unitPrefabName))
			return this._unitPrefabDataDic[unitPrefabName];

		return null;
	}

	public void SetUnitPrefabData( string unitPrefabName, UnitPrefabData unitPrefabData)
	{
		// Replaces the entry for an existing name and adds one otherwise.
		if (this._unitPrefabDataDic.ContainsKey(unitPrefabName))
			this._unitPrefabDataDic[unitPrefabName] = unitPrefabData;
		else this._unitPrefabDataDic.Add(unitPrefabName, unitPrefabData);
	}

	public void SetUnitPrefabData( string unitPrefabName, ActionInfo[] actionInfos, Collider2DData[] collider2DDatas)
	{
		UnitPrefabData unitPrefabData = null;

		// An existing entry is reused and its lists are cleared in place, so anyone holding that
		// object sees the new contents.
		if (this._unitPrefabDataDic.ContainsKey(unitPrefabName))
			unitPrefabData = this._unitPrefabDataDic[unitPrefabName];

		if (unitPrefabData == null)
		{
			unitPrefabData = new UnitPrefabData();
			this._unitPrefabDataDic.Add(unitPrefabName, unitPrefabData);
		}

		unitPrefabData._actionInfoList.Clear();
		unitPrefabData._collider2DDataList.Clear();

		// The stored name is set to the key, keeping the two equal.
		unitPrefabData.name = unitPrefabName;
		
		foreach (ActionInfo ai in actionInfos)
		{
			unitPrefabData._actionInfoList.Add(ai);
		}

		foreach (Collider2DData c in collider2DDatas)
		{
			unitPrefabData._collider2DDataList.Add(c);
		}
	}
	
	public void SetUnitPrefabData(GameObject gameObject)
	{
		UnitPrefabData unitPrefabData = GetUnitPrefabData(gameObject.name);
		if (unitPrefabData == null)
			unitPrefabData = new UnitPrefabData();

		unitPrefabData.name = gameObject.name;

		ActionProperty action = gameObject.GetComponentInChildren<ActionProperty>();
		if (action != null)
			unitPrefabData._actionInfoList = action._actionInfoList;

		// Colliders are rebuilt in the order box, circle, edge, polygon; passing true to
		// GetComponentsInChildren includes inactive children.
		unitPrefabData._collider2DDataList.Clear();

		BoxCollider2D[] boxCollider2DList = gameObject.GetComponentsInChildren<BoxCollider2D>(true);
		foreach (BoxCollider2D boxCollider2D in boxCollider2DList)
		{
			Collider2DData_Box c = new Collider2DData_Box();
			c.name = boxCollider2D.gameObject.name;
			c.size = boxCollider2D.size;
			// The collider's offset is stored as the center.
			c.center = boxCollider2D.offset;

			unitPrefabData._collider2DDataList.Add(c);
		}

		CircleCollider2D[] circleCollider2DList = gameObject.GetComponentsInChildren<CircleCollider2D>(true);
		foreach (CircleCollider2D circleCollider2D in circleCollider2DList)
		{
			Collider2DData_Circle c = new Collider2DData_Circle();
			c.name = circleCollider2D.gameObject.name;
			c.radius = circleCollider2D.radius;
			c.center = circleCollider2D.offset;

			unitPrefabData._collider2DDataList.Add(c);
		}

		EdgeCollider2D[] edgeCollider2DList = gameObject.GetComponentsInChildren<EdgeCollider2D>(true);
		foreach (EdgeCollider2D edgeCollider2D in edgeCollider2DList)
		{
			Collider2DData_Edge c = new Collider2DData_Edge();
			c.name = edgeCollider2D.gameObject.name;
			c.path = edgeCollider2D.points;

			unitPrefabData._collider2DDataList.Add(c);
		}

		PolygonCollider2D[] polygonCollider2DList = gameObject.GetComponentsInChildren<PolygonCollider2D>(true);
		foreach (PolygonCollider2D polygonCollider2D in polygonCollider2DList)
		{
			Collider2DData_Polygon c = new Collider2DData_Polygon();
			c.name = polygonCollider2D.gameObject.name;

			// Each polygon path becomes one array in polygonPaths, in path index order.
			for (int i = 0; i < polygonCollider2D.pathCount; ++i)
				c.polygonPaths.Add(polygonCollider2D.GetPath(i));

			unitPrefabData._collider2DDataList.Add(c);
		}

		// Stores the result under the GameObject's name, adding it when no entry existed.
		this.SetUnitPrefabData(unitPrefabData.name, unitPrefabData);
	}
}
