/// <summary>
/// Buff row for stages: the base BuffData parser runs first on the same columns, then this class
/// re-reads id and resolves nameid to text through the game text handler. Finally it sets the
/// container type to StageBuffContainer.
/// </summary>
public class StageBuffData : BuffData
{
	public string name;

	public override int GetId()
	{
		return this.id;
	}
	public override string GetName()
	{
		return name;
	}

	public override bool CSV_Parser(string[] headers, string[] inputData, int lineCount)
	{
		base.CSV_Parser(headers, inputData, lineCount);

		int headerLength = headers.Length;
		for (int i = 0; i < headerLength; i++)
		{
			switch (headers[i])
			{
				case "id": id = int.Parse(inputData[i]); break;
				case "namelink": break;
				case "nameid": name = Singleton<GameDataManager>.Instance.textDataHandler.GetText(int.Parse(inputData[i])); break;
			}
		}
		// Set after both parses, so it overrides any container type the base parser may have
		// written.
		buffConationerType = BuffContainerType.StageBuffContainer;

		return true;
	}
}
