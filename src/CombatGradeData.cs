using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

/// <summary>
/// One league grade row. combatLevel is the minimum level for that grade.
/// </summary>
public class CombatGradeData : BaseData
{
	public int combatLevel;		// 전투 레벨
	public string name;			// 리그의 설명 (티어별 색상으로 지정해주셔야 함)
	public string icon;			// 리그의 아이콘 (UI 리스팅)
	public string coverIcon;	// 리그의 아이콘 (UI 팝업)
	
	public CombatGradeData() { }

	public override bool CSV_Parser(string[] headers, string[] inputData, int lineCount)
	{
		Dictionary<string, string> tmp = new Dictionary<string, string>();
		for (int i = 0; i < headers.Length; ++i)
			tmp[headers[i].ToLower()] = inputData[i];

		tmp.TryParse("id", ref id);
		tmp.TryParse("combatlv", ref combatLevel);
		// nameid is a text id that gets localized into name.
		tmp.TryParse_Localize("nameid", ref name);
		tmp.TryParse("leagueicon", ref icon);
		tmp.TryParse("leaguecovericon", ref coverIcon);

		return true;
	}


}


public static class CombatGradeExtention
{
	/// <summary>
	/// 전투력을 주면 리그 정보를 뽑아내 준다 
	/// </summary>
	/// <returns>The league grade.</returns>
	/// <param name="instance.">Instance.</param>
	/// <param name="level">Level.</param>
	public static CombatGradeData FIndLeagueGrade(this GenericDataHandler<CombatGradeData> instance, int level)
	{

		var list = instance.GetDataList();

		// Example: thresholds 0, 100 and 200 with level 150 give the 100 grade.
		for (int i = list.Count - 1; i >= 0 ; i--) 
		{
			if (list[i].combatLevel <= level)
				return list[i];
		}

		// Used when level is below every threshold. An empty table makes First() throw.
		return list.First();
	}
}
