/*
 * One combat level row per CSV line, plus handler extensions that look levels up by number.
 */
using System;
using System.Collections.Generic;

public class DefCombatLevelData : BaseData
{
	//
	// 전투력 레벨 정보 
	// 파일 이름 DefCombatLevel
	//
	public int				level;					// 현재 레벨 
	public int				exp;					// 다음 레벨에 필요한 경험치 
	public int				expSum;					// 기존 경험치 총량

	public DefCombatLevelData() { }

	public override bool CSV_Parser(string[] headers, string[] inputData, int lineCount)
	{
		Dictionary<string, string> tmp = new Dictionary<string, string>();
		for (int i = 0; i < headers.Length; ++i)
			tmp[headers[i].ToLower()] = inputData[i];

		// The lv column doubles as id, so the handler's dictionary is keyed by level and
		// GetData(level) works.
		tmp.TryParse("lv", ref id);
		tmp.TryParse("lv", ref level);
		tmp.TryParse("exp", ref exp);
		tmp.TryParse("exp_sum", ref expSum);
	
		return true;
	}
}

public static class DefCombatLevelDataExtention
{
	public static int FindExpMax(this GenericDataHandler<DefCombatLevelData> instance, int level)
	{
		var levelData = instance.GetData(level);

		if (levelData == null)
			return 0;

		return levelData.exp;
	}

	/// <summary>
	/// True only when this level exists and level + 1 does not: with levels 1 to 50, level 50 gives
	/// true and 51 gives false.
	/// </summary>
	public static bool IsMaxLevel(this GenericDataHandler<DefCombatLevelData> instance, int level)
	{
		var levelData = instance.GetData(level);

		if (levelData != null)
			if (instance.GetData(level + 1) == null)
				return true;

		return false;
	}
}
