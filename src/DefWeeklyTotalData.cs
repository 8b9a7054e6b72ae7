/*
 * Parses weekly total reward rows, resolving the explanation text id to its string during loading,
 * and looks up a row by a reward item id.
 */
using UnityEngine;

public class DefWeeklyTotalData : BaseData
{
	public string desc;
	public int step;
	public int percent;
	public int[] rewardArray;
	public string icon;
	public Vector2 iconSize;

	private static readonly string Header = "id	step	percent	reward	icon	explanationid";
	private static readonly string[] Headers = Header.Split('\t');

	public override bool CSV_Parser(string[] headers, string[] inputData, int lineCount)
	{
		// Every column is read, and an unknown column name fails the row with false.
		for (int k = 0; k < headers.Length; k++)
		{
			switch (headers[k])
			{
			case "id": id = int.Parse(inputData[k]); break;
			case "step": step = int.Parse(inputData[k]); break;
			case "percent": percent = int.Parse(inputData[k]); break;
			case "reward":
				{
					// "a;b;c" becomes three ints; an empty cell makes int.Parse throw.
					string[] splits = inputData[k].Split(';');
					rewardArray = new int[splits.Length];
					for (int i = 0; i < splits.Length; i++)
					{
						rewardArray[i] = int.Parse(splits[i]);
					}
				}
				break;
			case "icon": icon = inputData[k]; break;
			case "iconsize":
				{
					string[] splits = inputData[k].Split(';');
					// Expects width and height as two integers, e.g. "64;32" gives (64, 32).
					iconSize = new Vector2(int.Parse(splits[0]), int.Parse(splits[1]));
				}
				break;
			// The text table must be loaded before this table, because the text is looked up
			// during parsing.
			case "explanationid": desc = Singleton<GameDataManager>.Instance.textDataHandler.GetText(int.Parse(inputData[k])); break;
			default: return false;
			}
		}

		return true;
	}
}

public static class DefWeeklyTotalDataHandlerExtention
{
	/// <summary>
	/// Linear search that returns the first row, by index, whose reward list contains the id, or
	/// null if none does.
	/// </summary>
	public static DefWeeklyTotalData GetDataByItemId(this GenericDataHandler<DefWeeklyTotalData> instance, int itemGuid)
	{
		for (int i = 0; i < instance.GetCount(); i++)
		{
			DefWeeklyTotalData data = instance.GetDataByIndex(i);
			for (int j = 0; j < data.rewardArray.Length; j++)
			{
				if (data.rewardArray[j] == itemGuid)
				{
					return data;
				}
			}
		}
		return null;
	}
}
