using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// League rewards by rank. The id is the grade.
/// </summary>
public class DefLeagueData : BaseData
{
	//
	//리그의 정보들
	//파일 이름 DefLeague
	//

	public string	name;						// 설명
	public int		reward_Rank1;				// 1 순위 보상		// 수치는 계속 수정이 될 수 있습니다. 1, 2, 3등은 더욱 기획적인 의도가 필요할 듯 보입니다.
	public int		reward_Rank2;				// 2 순위 보상
	public int		reward_Rank3;				// 3 순위 보상
	public int		reward_Rank4;				// 4 순위 보상
	public int		reward_Rank5;				// 5 순위 보상
	public int		reward_Rank6;				// 6 순위 보상
	public int		reward_Rank7;				// 7 순위 보상
	public int		reward_Rank8;				// 8 순위 보상

	public string	leagueIcon;					// 리그 아이콘 
	public string	rewardIcon;					// 리그 보상 아이콘 

	public DefLeagueData() { }

	public override bool CSV_Parser(string[] headers, string[] inputData, int lineCount)
	{
		Dictionary<string, string> tmp = new Dictionary<string, string>();
		for (int i = 0; i < headers.Length; ++i)
			tmp[headers[i].ToLower()] = inputData[i];

		tmp.TryParse("id", ref id);
		tmp.TryParse("r1", ref reward_Rank1);
		tmp.TryParse("r2", ref reward_Rank2);
		tmp.TryParse("r3", ref reward_Rank3);
		tmp.TryParse("r4", ref reward_Rank4);
		tmp.TryParse("r5", ref reward_Rank5);
		tmp.TryParse("r6", ref reward_Rank6);
		tmp.TryParse("r7", ref reward_Rank7);
		tmp.TryParse("r8", ref reward_Rank8);
		tmp.TryParse_Localize("nameid", ref name);

		return true;
	}

	/// <summary>
	/// Ranks above 8 and ranks of 0 or below fall back to the rank 8 reward.
	/// </summary>
	public int GetRewardValue(long ranking)
	{
		switch(ranking)
		{
		case 1:	return reward_Rank1;
		case 2:	return reward_Rank2;
		case 3:	return reward_Rank3;
		case 4:	return reward_Rank4;
		case 5:	return reward_Rank5;
		case 6:	return reward_Rank6;
		case 7:	return reward_Rank7;
		case 8:	return reward_Rank8;

		default:
			return reward_Rank8;
		}
	}
}

public static class DefLeagueDataHandlerExtiontion
{	
	/// <summary>
	/// 그래디와 랭킹을 주면 보상 골드를 줌
	/// </summary>
	/// <returns>The league reward.</returns>
	/// <param name="instance.">Instance.</param>
	/// <param name="grade">Grade.</param>
	/// <param name="ranking">Ranking.</param>
	public static int FindLeagueReward(this GenericDataHandler<DefLeagueData> instance, int grade, long ranking)
	{
		var data = instance.GetData(grade);
		
		if (data == null)
			return 0;

		return data.GetRewardValue(ranking);
	}

	/// <summary>
	/// An unknown id falls back to the first league. An empty table makes First() throw before the
	/// "unknown" check.
	/// </summary>
	public static string GetLeagueName(this GenericDataHandler<DefLeagueData> instance, int leagueGuid)
	{
		var data = instance.GetData(leagueGuid) ?? instance.GetDataList().First();
			
		if (data == null)
			return "unknown";
		
		return data.name;
	}
}
