/*
 * Loads name-to-path pairs for UI textures from CSV, with CSV_Parser called once per row to append
 * one pair. Lookups scan the list in load order, compare names case-sensitively and take the first
 * match.
 */
using System;
using System.Collections.Generic;

public class UITexturePathData
{
	public string name;
	public string path;
}

public class UITexturePathDataHandler : DataHandlerBase
{
	List<UITexturePathData> texturePathDataArray = new List<UITexturePathData>();
	
	public UITexturePathDataHandler( EDataType dataType, string filePath)  : base(dataType, filePath, false)
	{
	}
	
	public override bool CSV_Parser(string[] headers, string[] inputData, int lineCount)
	{
		UITexturePathData texturePathData = new UITexturePathData();
		
		// For each wanted column the first header equal to it supplies the cell; the inner break
		// ignores later duplicates, and a missing column leaves the field null.
		string[] find = new string[]{
			"name",
			"path"};
		
		for(int i = 0; i < find.Length; ++i)
		{
			for(int j = 0; j < headers.Length; ++j)
			{
				if(find[i].Equals(headers[j]))
				{
					switch(find[i])
					{
					case "name":
						texturePathData.name = inputData[j];
						break;
					case "path":
						texturePathData.path = inputData[j];
						break;
					default:
						break;
					}
					
					break;
				}
			}
		}
		
		texturePathDataArray.Add(texturePathData);
		
		return true;
	}
	
	public int GetCount()
	{
		return texturePathDataArray.Count;
	}
	
	public UITexturePathData GetUITexturePathData(string textureName)
	{
		foreach(UITexturePathData utpd in texturePathDataArray)
		{
			if(utpd.name.Equals(textureName))
			{
				return utpd;
			}
		}
		return null;
	}
	
	public string GetPath(string textureName)
	{
		foreach(UITexturePathData utpd in texturePathDataArray)
		{
			if(utpd.name.Equals(textureName))
			{
				return utpd.path;
			}
		}
		// Returns an empty string when no name matches, where GetUITexturePathData returns null.
		return string.Empty;
	}
	
	public UITexturePathData GetUITexturePathDataByIndex(int index)
	{
		// An index outside 0..GetCount()-1 throws ArgumentOutOfRangeException.
		return texturePathDataArray[index];
	}
}
