/*
 * Conditions that decide whether a unit buff applies, judged over the units placed in castle
 * defence. Parse loads the condition from a cell of text, and Check evaluates it against the unit
 * array. DefBuffFirstConditionNone always passes; DefBuffConditionTotalHeroRace counts units of
 * the listed races.
 */
using System;


public abstract class IBuffConditionValueData
{
	public abstract void Parse(string value);	
	public abstract bool Check(int mySlot, cCastleDefenseUnit[] unitArray);

	public virtual int[] GetHeroArray() { return null; }
	public virtual DefRaceType[] GetRaceArray() { return null; }
}

public class DefBuffFirstConditionNone : IBuffConditionValueData
{
	public override bool Check(int mySlot, cCastleDefenseUnit[] unitArray) { return true; }
	public override void Parse(string value) { }
}

public class DefBuffConditionTotalHeroRace : IBuffConditionValueData
{
	public int count;
	public DefBuffOperatorType operatorType;
	public DefRaceType[] raceTypeArray;

	public override void Parse(string value)
	{
		// Expected text is count;operator;race;race..., so four entries yield two races; fewer
		// than two entries throws on the index.
		string[] valueArray = value.Split(';');

		count = int.Parse(valueArray[0]);
		operatorType = EnumHelpers<DefBuffOperatorType>.Convert(valueArray[1]);
		raceTypeArray = new DefRaceType[valueArray.Length - 2];

		for (int i = 0; i < raceTypeArray.Length; ++i)
			raceTypeArray[i] = EnumHelpers<DefRaceType>.Convert(valueArray[i + 2]);
	}

	public override bool Check(int mySlot, cCastleDefenseUnit[] heroArray)
	{
		int matchCount = 0;
		
		// 파티에 편성된 병력을 체크하며, 설정된 종족의 수가 조건(count)을 만족하면 버프가 활성화됨 (파티에서 배치된 위치는 관계없음)
		for (int i = 0; i < heroArray.Length; ++i)
		{
			var unitInfo = heroArray[i];
			
			// Each unit is resolved through two tables: its defence unit entry, then the UnitData
			// row named by unitId, whose race is compared.
			var defUnitData = Singleton<GameDataManager>.Instance.DefUnitDataHandler.GetData(unitInfo.unitNo);
			var unitData = Singleton<GameDataManager>.Instance.unitDataHandler.GetData(defUnitData.unitId);
			
			bool match = false;
			// 현재 설치 되어있는 유닛은 같은 종족... 같은거 있으면 break!
			for (int j = 0; j < raceTypeArray.Length; ++j)
			{
				match = false;
				switch (unitData.race)
				{
					case EUnitRace.Militia:		match = raceTypeArray[j] == DefRaceType.HUMAN;			break;
					case EUnitRace.Empire:		match = raceTypeArray[j] == DefRaceType.EMPIRE;			break;
					case EUnitRace.Goblin:		match = raceTypeArray[j] == DefRaceType.GOBLIN;			break;
					case EUnitRace.Lycanthrope:	match = raceTypeArray[j] == DefRaceType.LYCANTHROPE;	break;
					case EUnitRace.Elf:			match = raceTypeArray[j] == DefRaceType.ELF;			break;
				}
				
				if (match)
				{
					matchCount++;
					// A unit counts at most once, and races outside the five cases never match.
					break;
				}
			}
		}
		
		// Both bounds are inclusive: with count 2 and two matches, Over and Less each return true;
		// any other operator fails.
		switch (operatorType)
		{
			case DefBuffOperatorType.Over: return matchCount >= count;
			case DefBuffOperatorType.Less: return matchCount <= count;
			default: return false;
		}
	}

	public override DefRaceType[] GetRaceArray() { return raceTypeArray; }
}
