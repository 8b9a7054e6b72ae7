/*
 * Loads the client constants JSON and then derives the stage-enter item ids from it.
 */
using System;
using JsonFx.Json;

/// <summary>
/// Client constant Json Load
/// </summary>
public class ClientConstantHandler : DataHandlerBase
{
	public ClientConstantData constantData;
	/// <summary>
	/// The base constructor runs Load, which calls Json_Parser and sets constantData, before this
	/// body; the split below relies on that order.
	/// </summary>
	public ClientConstantHandler(EDataType dataType, string filePath) : base(dataType, filePath, false)
	{
		// Example: "10;20" gives {10, 20}. Empty entries, as in "10;;20", are skipped.
		string[] itemArray = constantData.Scenario.StageEnterItem.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
		constantData.Scenario.stageEnterItemArray = new int[itemArray.Length];
		for(int i = 0; i < itemArray.Length; ++i)
			constantData.Scenario.stageEnterItemArray[i] = int.Parse(itemArray[i]);
	}

	public override bool Json_Parser( string jsonString)
	{
		constantData = JsonReader.Deserialize<ClientConstantData>(jsonString);
		return true;
	}
}
