/*
 * Extends the base buff row with a name text id and an icon name, read by matching header names at
 * any column position after the base class has parsed the row.
 */
using UnityEngine;

public class DefWeeklyBuffData : BuffData
{
	public int nameid;
	public string icon;

	private static readonly string Header = "id	nameid	icon";
	private static readonly string[] Headers = Header.Split('\t');

	public override bool CSV_Parser(string[] headers, string[] inputData, int lineCount)
	{
		base.CSV_Parser(headers, inputData, lineCount);

		for (int k = 0; k < Headers.Length; k++)
		{
			for (int j = 0; j < headers.Length; j++)
			{
				if (0 == string.Compare(Headers[k], headers[j]))
				{
					switch (headers[j])
					{
					// Runs after base.CSV_Parser, so this id is the one kept.
					case "id": id = int.Parse(inputData[j]); break;
					case "nameid": nameid = int.Parse(inputData[j]); break;
					case "icon": icon = inputData[j]; break;
					}
				}
			}
		}

		return true;
	}
}
