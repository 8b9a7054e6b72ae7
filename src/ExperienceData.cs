/*
 * Parses experience rows, each pairing an experience type with a comparison, a reward and text
 * ids, and finds the row for a given type.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ExperienceData : BaseData
{
	public ExperienceType			type;
	public EAchieveComparisonType	comparisonType;
	public int						comparisonValue;
	public EAchieveRewardType		rewardType;
	public int						rewardValue1;
	public int						rewardValue2;
	public int						textID;
	public int						mailTileID;

	public override bool CSV_Parser(string[] headers, string[] inputData, int lineCount)
	{
		// Header names become lower-cased keys, so matching ignores case; a repeated header keeps
		// its last cell.
		Dictionary<string, string> data = new Dictionary<string, string>();
		for (int j = 0; j < headers.Length; j++)
			data[headers[j].ToLower()] = inputData[j];

		data.TryParse("id",						out id);
		data.TryParse("type",					out type);
		data.TryParse("comparisontype",			out comparisonType);
		data.TryParse("comparisonvalue",		out comparisonValue);
		data.TryParse("rewardtype",				out rewardType);
		data.TryParse("reward_val1",			out rewardValue1);
		data.TryParse("reward_val2",			out rewardValue2);
		data.TryParse("explanationid",			out textID);
		// The mailtitleid column fills mailTileID.
		data.TryParse("mailtitleid",			out mailTileID);

		return true;
	}
}

public static class ExperienceDataHandlerExtention
{
	/// <summary>
	/// Returns the first row in list order with the given type, or null if no row has it.
	/// </summary>
	public static ExperienceData Find_ExperienceData(this GenericDataHandler<ExperienceData> instance, ExperienceType type)
	{
		List<ExperienceData> dataList = instance.GetDataList();

		for (int i = 0; i < dataList.Count; i++)
			if (dataList[i].type == type)
				return dataList[i];

		return null;
	}
}
