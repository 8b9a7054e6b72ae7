/*
 * Loads one row per defence-unit level from a tab-separated table, including up to four buffs.
 * Each buff is gated by a first and a second condition, and its value text is parsed into a
 * condition object chosen by the condition type. The static extension Init then indexes the loaded
 * rows by unit id and by level, and attaches each unit's unit data and gaining-stage order ids.
 * Init also gives every level of a unit one shared DefUnitFinalBuffs built from that unit's level
 * 99 row. The lookup helpers read only those static dictionaries, so Init must run after the rows
 * are parsed and before any lookup, and it rebuilds both dictionaries from scratch.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DefUnitLevelData : BaseData
{
	/// <summary>
	/// Grouping key for Init and the charID used by every lookup helper below.
	/// </summary>
	public int defUnitId;
	public DefStateType stateType;
	public int level;
	public int exp;
	public int expSum;
	public int unitId;
	public int hp;
	public int atk;
	public int soldier;
	public int power;

	/// <summary>
	/// One buff slot: a buff id, where 0 marks the slot empty, plus its two conditions.
	/// </summary>
	public class BuffData
	{
		public int buffId;
		public FirstConditionData buffFirstConditionData = new FirstConditionData();
		public SecondConditionData buffSecondConditionData = new SecondConditionData();


		public class FirstConditionData
		{
			public DefBuffFirstConditionType conditionType;
			public IBuffConditionValueData conditionValueData;

			/// <summary>
			/// Builds a fresh condition object for the current conditionType and hands it the raw
			/// cell, so conditionType must already hold this row's value; in the table the type
			/// column must therefore come before its value column. A type with no case here leaves
			/// the previous object in place, which is null on the first parse.
			/// </summary>
			public void ParseValue( string value )
			{
				switch (conditionType)
				{
					case DefBuffFirstConditionType.None:             conditionValueData = new DefBuffFirstConditionNone(); break;
					case DefBuffFirstConditionType.TotalHeroRace:    conditionValueData = new DefBuffConditionTotalHeroRace(); break;
					case DefBuffFirstConditionType.AdjoinHero:       conditionValueData = new DefBuffConditionAdjoinHero(); break;
					case DefBuffFirstConditionType.AdjoinRace:       conditionValueData = new DefBuffConditionAdjoinRace(); break;
					case DefBuffFirstConditionType.NoOneHero:        conditionValueData = new DefBuffConditionNoOneHero(); break;
					case DefBuffFirstConditionType.NoOneHeroRace:    conditionValueData = new DefBuffConditionNoOneHeroRace(); break;
					case DefBuffFirstConditionType.TurnNumber:       conditionValueData = new DefBuffConditionTurnNumber(); break;
					case DefBuffFirstConditionType.SpraddleSpaceHero:conditionValueData = new DefBuffConditionSpraddleSpaceHero(); break;
					case DefBuffFirstConditionType.TotalArcherRace:	 conditionValueData = new DefBuffConditionTotalArcherRace();break;
				}

				conditionValueData.Parse( value );
			}
		}

		public class SecondConditionData
		{
			public DefBuffSecondConditionType conditionType;
			public IBuffSecondConditionValueData conditionValueData;

			/// <summary>
			/// Same scheme as the first condition, for the second-condition types; again the type
			/// column must come before the value column.
			/// </summary>
			public void ParseValue( string value )
			{
				switch (conditionType)
				{
				case DefBuffSecondConditionType.None:          conditionValueData = new DefBuffSecondConditionNone(); break;
				case DefBuffSecondConditionType.AppearHero:    conditionValueData = new DefBuffConditionAppearHero(); break;
				case DefBuffSecondConditionType.DisAppearHero: conditionValueData = new DefBuffConditionDisappearHero(); break;
				case DefBuffSecondConditionType.AppearHeroRace: conditionValueData = new DefBuffConditionAppearHeroRace(); break;
				case DefBuffSecondConditionType.DisAppearHeroRace: conditionValueData = new DefBuffConditionDisappearHeroRace(); break;
				case DefBuffSecondConditionType.ClearWave:conditionValueData = new DefBuffConditionClearWave(); break;
				case DefBuffSecondConditionType.ContinueHeroRace:conditionValueData = new DefBuffConditionContinueHeroRace(); break;
				case DefBuffSecondConditionType.AppearHeroNumber:conditionValueData = new DefBuffConditionAppearHeroNumber(); break;
				}

				conditionValueData.Parse( value );
			}
		}
	}

	/// <summary>
	/// Set only by Init, and only for units that have a level 99 row; all levels of such a unit
	/// share the same instance.
	/// </summary>
	public DefUnitFinalBuffs    finalBuffs;

	/// <summary>
	/// Fixed slots 1 to 4, filled column by column in CSV_Parser.
	/// </summary>
	public BuffData buffData1 = new BuffData();
	public BuffData buffData2 = new BuffData();
	public BuffData buffData3 = new BuffData();
	public BuffData buffData4 = new BuffData();

	/// <summary>
	/// Holds the same four slot objects in order 1 to 4, added on the first CSV_Parser call, so
	/// anything written through buffDataN shows through the list too.
	/// </summary>
	public List<BuffData> buffDataList = new List<BuffData>(4);

	/// <summary>
	/// Counts slots that have a buff id and no first condition. Example: ids 5, 0, 7, 9 with first
	/// conditions None, None, TurnNumber, None give 2, since slot 2 is empty and slot 3 has a
	/// condition.
	/// </summary>
	public int GetBuffActiveCount()
	{
		int count = 0;
		if (buffData1.buffId != 0 && buffData1.buffFirstConditionData.conditionType == DefBuffFirstConditionType.None)
		{
			++count;
		}
		if (buffData2.buffId != 0 && buffData2.buffFirstConditionData.conditionType == DefBuffFirstConditionType.None)
		{
			++count;
		}
		if (buffData3.buffId != 0 && buffData3.buffFirstConditionData.conditionType == DefBuffFirstConditionType.None)
		{
			++count;
		}
		if (buffData4.buffId != 0 && buffData4.buffFirstConditionData.conditionType == DefBuffFirstConditionType.None)
		{
			++count;
		}

		return count;
	}

	/// <summary>
	/// Set by Init to the same array for every level of a unit, from the stage-table lookup made on
	/// the unit's first row.
	/// </summary>
	public int[]                gainStageOderIDArray;

	/// <summary>
	/// Set by Init from the unitid of the unit's first row, and shared by its later rows.
	/// </summary>
	public UnitData unitData;

	/// <summary>
	/// Column names this class expects; only its length is used, to bound the parse loop to 31
	/// columns.
	/// </summary>
	private static readonly string Header = "id\tdefunitid\tstatetype\tlevel\texp\texp_sum\tunitid\thp\tatk\tsoldier\tpower\tbuff1_firstconditiontype\tbuff1_firstconditionvalue\tbuff1_secondconditiontype\tbuff1_secondconditionvalue\tbuff1_id\tbuff2_firstconditiontype\tbuff2_firstconditionvalue\tbuff2_secondconditiontype\tbuff2_secondconditionvalue\tbuff2_id\tbuff3_firstconditiontype\tbuff3_firstconditionvalue\tbuff3_secondconditiontype\tbuff3_secondconditionvalue\tbuff3_id\tbuff4_firstconditiontype\tbuff4_firstconditionvalue\tbuff4_secondconditiontype\tbuff4_secondconditionvalue\tbuff4_id";
	private static readonly string[] Headers = Header.Split('\t');

	public override bool CSV_Parser(string[] headers, string[] inputData, int lineCount)
	{
		// Fills the list once, so repeated parses of the same object do not add the slots again.
		if (buffDataList.IsNullOrEmpty())
		{
			buffDataList.Add(buffData1);
			buffDataList.Add(buffData2);
			buffDataList.Add(buffData3);
			buffDataList.Add(buffData4);
		}

		// Walks the first 31 columns by position and matches each incoming header by name, so the
		// row needs at least that many columns. Names not listed below are skipped, and int.Parse
		// throws on a non-numeric cell.
		for (int k = 0; k < Headers.Length; k++)
		{
			switch (headers[k])
			{
				case "id": id = int.Parse(inputData[k]); break;
				case "defunitid": defUnitId = int.Parse(inputData[k]); break;
				case "statetype": stateType = EnumHelpers<DefStateType>.Convert(inputData[k]); break;
				case "level": level = int.Parse(inputData[k]); break;
				case "exp": exp = int.Parse(inputData[k]); break;
				case "exp_sum": expSum = int.Parse(inputData[k]); break;
				case "unitid": unitId = int.Parse(inputData[k]); break;
				case "hp": hp = int.Parse(inputData[k]); break;
				case "atk": atk = int.Parse(inputData[k]); break;
				case "soldier": soldier = int.Parse(inputData[k]); break;
				case "power": power = int.Parse(inputData[k]); break;
				// Each buff's type column must be read before its value column, since ParseValue
				// switches on the stored type.
				case "buff1_firstconditiontype":	buffData1.buffFirstConditionData.conditionType = EnumHelpers<DefBuffFirstConditionType>.Convert(inputData[k]); break;
				case "buff1_firstconditionvalue":	buffData1.buffFirstConditionData.ParseValue(inputData[k]); break;
				case "buff1_secondconditiontype":	buffData1.buffSecondConditionData.conditionType = EnumHelpers<DefBuffSecondConditionType>.Convert(inputData[k]); break;
				case "buff1_secondconditionvalue":	buffData1.buffSecondConditionData.ParseValue(inputData[k]); break;
				case "buff1_id": buffData1.buffId = int.Parse(inputData[k]); break;
				case "buff2_firstconditiontype":	buffData2.buffFirstConditionData.conditionType = EnumHelpers<DefBuffFirstConditionType>.Convert(inputData[k]); break;
				case "buff2_firstconditionvalue":   buffData2.buffFirstConditionData.ParseValue(inputData[k]); break;
				case "buff2_secondconditiontype":	buffData2.buffSecondConditionData.conditionType = EnumHelpers<DefBuffSecondConditionType>.Convert(inputData[k]); break;
				case "buff2_secondconditionvalue":  buffData2.buffSecondConditionData.ParseValue(inputData[k]); break;
				case "buff2_id": buffData2.buffId = int.Parse(inputData[k]); break;
				case "buff3_firstconditiontype":	buffData3.buffFirstConditionData.conditionType = EnumHelpers<DefBuffFirstConditionType>.Convert(inputData[k]); break;
				case "buff3_firstconditionvalue":   buffData3.buffFirstConditionData.ParseValue(inputData[k]); break;
				case "buff3_secondconditiontype":	buffData3.buffSecondConditionData.conditionType = EnumHelpers<DefBuffSecondConditionType>.Convert(inputData[k]); break;
				case "buff3_secondconditionvalue":  buffData3.buffSecondConditionData.ParseValue(inputData[k]); break;
				case "buff3_id": buffData3.buffId = int.Parse(inputData[k]); break;
				case "buff4_firstconditiontype":	buffData4.buffFirstConditionData.conditionType = EnumHelpers<DefBuffFirstConditionType>.Convert(inputData[k]); break;
				case "buff4_firstconditionvalue":	buffData4.buffFirstConditionData.ParseValue(inputData[k]); break;
				case "buff4_secondconditiontype":	buffData4.buffSecondConditionData.conditionType = EnumHelpers<DefBuffSecondConditionType>.Convert(inputData[k]); break;
				case "buff4_secondconditionvalue":	buffData4.buffSecondConditionData.ParseValue(inputData[k]); break;
				case "buff4_id": buffData4.buffId = int.Parse(inputData[k]); break;
			}
		}

		return true;
	}
}

public class DefUnitFinalBuffs
{
	public int					charID;
	public bool					existBuff1;
	public bool					existBuff2;
	public bool					existBuff3;
	public bool					existBuff4;
	public List<bool>			existBuffList = new List<bool>(4); 
}

public static class DefUnitLevelDataHandlerExtention
{
	public static Dictionary<int, DefUnitLevelData>						unitCharIdDict		= new Dictionary<int, DefUnitLevelData>();
	public static Dictionary<int, Dictionary<int, DefUnitLevelData>>	unitCharIDLevelDict	= new Dictionary<int, Dictionary<int, DefUnitLevelData>>();

	/// <summary>
	/// Rows for one unit must be contiguous in the list. unitData, stageOrderIDArray and getTable
	/// are refreshed only on the first row of each defUnitId and carried into the following rows. A
	/// unit that reappears after another unit would therefore be filed in that other unit's level
	/// table.
	/// </summary>
	public static void Init(this GenericDataHandler<DefUnitLevelData> instance)
	{
		unitCharIdDict.Clear();
		unitCharIDLevelDict.Clear();

		UnitData 												unitData	= null;
		DefUnitGradeIconData 									defUnitGradeIconData = null;
		int[]													stageOrderIDArray = null;
		Dictionary<int, DefUnitLevelData>						getTable = null;

		List<DefUnitLevelData> dataList = instance.GetDataList();
		for (int i = 0, count = dataList.Count; i < count; ++i)
		{
			DefUnitLevelData 									data = dataList[i];
			DefUnitData											unitInfo = Singleton<GameDataManager>.Instance.DefUnitDataHandler.GetData(data.defUnitId);

			// The first row seen for a unit becomes its GetDataByCharId entry and triggers the
			// per-unit lookups.
			if (!unitCharIdDict.ContainsKey(data.defUnitId))
			{
				unitCharIdDict.Add(data.defUnitId, data);

				unitData = Singleton<GameDataManager>.Instance.unitDataHandler.GetData(data.unitId);
				defUnitGradeIconData = Singleton<GameDataManager>.Instance.DefUnitGradeIconDataHandler.GetData(unitInfo.cost);
				stageOrderIDArray = Singleton<GameDataManager>.Instance.StageTable.FindGainedHeroStageOrderID(data.defUnitId);

				// Both dictionaries were cleared together, so this always creates a new level
				// table for each new unit.
				if (!unitCharIDLevelDict.TryGetValue(data.defUnitId, out getTable))
				{
					getTable = new Dictionary<int, DefUnitLevelData>();
					unitCharIDLevelDict.Add(data.defUnitId, getTable);
				}
			}

			// Every row, including the unit's first, takes the values fetched for the most recent
			// new unit.
			data.unitData = unitData;
			data.gainStageOderIDArray = stageOrderIDArray;

			// The first row for a given level is kept; later rows with the same level stay out of
			// the table.
			if (!getTable.ContainsKey(data.level))
			{
				// LevelTable 중에 중복되는 키가 존재할 수 있으니 Exception 처리 하면 안된다.
				getTable.Add(data.level, data);
			}
		}

		// Second pass: builds the final-buff summary for each unit that has a level 99 row; units
		// without one keep finalBuffs unset.
		Dictionary<int, Dictionary<int, DefUnitLevelData>>.Enumerator	iter1 = unitCharIDLevelDict.GetEnumerator();
		while(iter1.MoveNext())
		{
			DefUnitLevelData getLevelData;

			if (!iter1.Current.Value.TryGetValue(99, out getLevelData))
			{
                continue;
			}

			DefUnitFinalBuffs		finalBuffs = new DefUnitFinalBuffs();

			finalBuffs.charID = iter1.Current.Key;
			// A slot counts as present when its level 99 buff id is nonzero; existBuffList repeats
			// the four flags in slot order.
			finalBuffs.existBuff1 = getLevelData.buffData1.buffId != 0;
			finalBuffs.existBuff2 = getLevelData.buffData2.buffId != 0;
			finalBuffs.existBuff3 = getLevelData.buffData3.buffId != 0;
			finalBuffs.existBuff4 = getLevelData.buffData4.buffId != 0;
			finalBuffs.existBuffList.Add(finalBuffs.existBuff1);
			finalBuffs.existBuffList.Add(finalBuffs.existBuff2);
			finalBuffs.existBuffList.Add(finalBuffs.existBuff3);
			finalBuffs.existBuffList.Add(finalBuffs.existBuff4);

			// Every level of the unit gets the same DefUnitFinalBuffs object, so a change to it is
			// seen from all levels.
			Dictionary<int, DefUnitLevelData>.Enumerator	iter2 = iter1.Current.Value.GetEnumerator();
			while(iter2.MoveNext())
			{
				iter2.Current.Value.finalBuffs = finalBuffs;
			}
		}
	}

	/// <summary>
	/// Uses unitNo as the unit key, the same key Init took from defUnitId.
	/// </summary>
	public static DefUnitLevelData GetDataByUnitInfo(this GenericDataHandler<DefUnitLevelData> instance, cCastleDefenseUnit unitInfo)
	{
		return instance.GetDataByCharIDLevel(unitInfo.unitNo, unitInfo.level);
	}

	/// <summary>
	/// Returns the first row Init saw for the unit, which is the lowest level only if the rows are
	/// ordered by level. Returns null before Init or for an unknown id.
	/// </summary>
	public static DefUnitLevelData GetDataByCharId(this GenericDataHandler<DefUnitLevelData> instance, int charId)
	{
		if (!unitCharIdDict.ContainsKey(charId))
		{
			return null;
		}

		return unitCharIdDict[charId];
	}

	/// <summary>
	/// Returns null when either the unit or the level is missing from the Init tables.
	/// </summary>
	public static DefUnitLevelData GetDataByCharIDLevel(this GenericDataHandler<DefUnitLevelData> instance, int charID, int level)
	{
		Dictionary<int, DefUnitLevelData>	tableData = null;
		
		if (!unitCharIDLevelDict.TryGetValue(charID, out tableData))
		{
			return null;
		}
		
		DefUnitLevelData					levelData = null;
		
		tableData.TryGetValue(level, out levelData);
		
		return levelData;
	}

	/// <summary>
	/// Sums exp over levels fromLevel through toLevel inclusive, skipping levels that have no row.
	/// Example: exp 10, 20, 30 at levels 1 to 3 gives 50 for fromLevel 2, toLevel 3; a fromLevel
	/// greater than toLevel gives 0.
	/// </summary>
	public static int CalcTotalExp(this GenericDataHandler<DefUnitLevelData> instance, int charID, int fromLevel, int toLevel)
	{
		int exp = 0;
		
		for (int lv = fromLevel; lv <= toLevel; lv++)
		{
			DefUnitLevelData data = instance.GetDataByCharIDLevel(charID, lv);
			
			if (data == null)
				continue;
			exp += data.exp;
		}
		
		return exp;
	}

	/// <summary>
	/// Returns 0 rather than null when the unit or level is not loaded, so a missing row reads as
	/// no experience.
	/// </summary>
	public static int GetExp(this GenericDataHandler<DefUnitLevelData> instance, int charID, int level)
	{
		DefUnitLevelData 			unitLevelData;
		
		unitLevelData = instance.GetDataByCharIDLevel(charID, level);
		
		if (unitLevelData == null)
		{
			return 0;
		}

		return unitLevelData.exp;
	}
}
