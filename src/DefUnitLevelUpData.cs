/*
 * Parses level-up cost rows (level, stone, ruby) keyed by lower-cased header name, and offers
 * lookups that scan the loaded list in order, returning -1 or null when nothing matches.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DefUnitLevelUpData : BaseData
{
	public int			level;
	public int			stone;
	public int			ruby;
	
	public override bool CSV_Parser(string[] headers, string[] inputData, int lineCount)
	{
		// Headers are lower-cased as keys, so column names match regardless of case; a repeated
		// header keeps its last cell.
		Dictionary<string, string> data = new Dictionary<string, string>();
		for (int j = 0; j < headers.Length; j++)
			data[headers[j].ToLower()] = inputData[j];

		data.TryParse("lv",		out level);
		data.TryParse("stone",	out stone);
		data.TryParse("ruby",	out ruby);
		if (!data.TryParse("id", out id)) id = level;	//4/12부로 테이블이 바뀌어서 id 컬럼이 생긴 관계로 이렇게 처리한다.
		return true;
	}
}

public static class DefUnitLevelUpDataExtention
{
	/// <summary>
	/// Returns the level of the first row, in list order, whose level is at least the given one.
	/// With rows 10, 20, 30, a query of 15 gives 20 and a query of 35 gives -1.
	/// </summary>
	public static int FindLevelLimit( this GenericDataHandler<DefUnitLevelUpData> instance, int level)
	{
		List<DefUnitLevelUpData> dataList = instance.GetDataList();
		for (int i = 0, count = dataList.Count; i < count; ++i)
		{
			DefUnitLevelUpData data = dataList[i];

			if (data == null)
				continue;

			if (data.level >= level)
			{
				return data.level;
			}
		}

		return -1;
	}

	/// <summary>
	/// -1 means no row has exactly this level.
	/// </summary>
	public static int FindCost_Stone( this GenericDataHandler<DefUnitLevelUpData> instance, int level )
	{
		DefUnitLevelUpData data = instance.FindDataByLevel( level );
		if(data == null)
			return -1;
		
		return data.stone;
	}

	public static int FindCost_Ruby( this GenericDataHandler<DefUnitLevelUpData> instance, int level )
	{
		DefUnitLevelUpData data = instance.FindDataByLevel( level );
		if(data == null)
			return -1;
		
		return data.ruby;
	}

	/// <summary>
	/// Exact-level linear search; the first matching row in list order wins.
	/// </summary>
	public static DefUnitLevelUpData FindDataByLevel( this GenericDataHandler<DefUnitLevelUpData> instance, int level )
	{
		List<DefUnitLevelUpData> dataList = instance.GetDataList();
		
		for ( int i = 0, count = dataList.Count; i < count; ++i )
		{
			DefUnitLevelUpData data = dataList[i];
			
			if ( data == null )
				continue;
			
			if ( data.level == level )
			{
				return data;
			}
		}
		
		return null;
	}
}
