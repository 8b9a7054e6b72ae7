/*
 * Holds one title row: its id, step, icon index and a localized name, filled from a CSV line.
 */
using System;
using System.Collections.Generic;

public class TitleData : BaseData
{
	public string name;
	public int step;
	public int iconIndex;

	public TitleData()
	{
	}

	// CSV Parser
	public override bool CSV_Parser(string[] headers, string[] inputData, int lineCount)
	{
		// Keys are lower-cased, so header case does not matter; a repeated header keeps its last
		// cell.
		Dictionary<string, string> data = new Dictionary<string, string>();
		
		for (int i = 0; i < headers.Length; ++i)
		{
			data[headers[i].ToLower()] = inputData[i];
		}

		// Columns read are "id", "step", "icon" and, through the localizing helper, "nameid".
		data.TryParse("id", ref this.id);
		data.TryParse("step", ref this.step);
		data.TryParse("icon", ref this.iconIndex);

		data.TryParse_Localize ("nameid", ref this.name);
		
		return true;
	}
}
