/*
 * Parses a row of ';'-separated unit race names and icon names into two arrays.
 */
using UnityEngine;

public class DefWeeklyBuffRaceData : BaseData
{
	public EUnitRace[] races;
	public string[] icons;

	private static readonly string Header = "id	races	icons";
	private static readonly string[] Headers = Header.Split('\t');

	public override bool CSV_Parser(string[] headers, string[] inputData, int lineCount)
	{
		// Only the first three columns are read; any other name among them fails the row with
		// false.
		for (int k = 0; k < Headers.Length; k++)
		{
			switch (headers[k])
			{
				case "id": id = int.Parse(inputData[k]); break;
				case "races":
				{
					string[] splits = inputData[k].Split(';');
					races = new EUnitRace[splits.Length];
					for (int i = 0; i < races.Length; i++)
					{
						// Enum.Parse is case-sensitive here and throws on a name that is not an
						// EUnitRace member.
						races[i] = (EUnitRace)System.Enum.Parse(typeof(EUnitRace), splits[i]);
					}
				}
				break;
				case "icons":
				{
					string[] splits = inputData[k].Split(';');
					icons = new string[splits.Length];
					for (int i = 0; i < icons.Length; i++)
					{
						icons[i] = splits[i];
					}
				}
				break;
				default: return false;
			}
		}

		return true;
	}
}
