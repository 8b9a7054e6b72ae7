using System.Collections.Generic;


//
// 버프를 걸기 위한 2차 조건 체크에 필요한 정보를 담고 있음
//
public class DefBuffSecondConditionParameter
{
	public DefUnitData appearUnitData;					// 버프 체크를 위해 등장한 유닛 또는 사라진 유닛
	public DefUnitData disAppearUnitData;				// 버프 체크를 위해 등장한 유닛 또는 사라진 유닛
	public List<DefUnitData> continueHeroes = new List<DefUnitData>();	// 버프 체크를 위해 계속 유지 되어야 할 유닛
	public int currentWaveIdx;
	public bool clearWave;
}

//
// 버프를 적용하기 위해 해당 영웅(unit)이 등장에 따른 디버프까지 필요한 조건 (ex. 마이카, 테디 계열)
//
public abstract class IBuffSecondConditionValueData
{
	public abstract void Parse(string value);
	public abstract bool Check(DefBuffSecondConditionParameter checkParameter);

	public virtual int[] GetHeroArray() { return null; }
	public virtual DefRaceType[] GetRaceArray() { return null; }
}

/// <summary>
/// Always passes, for buffs that have no second condition.
/// </summary>
public class DefBuffSecondConditionNone : IBuffSecondConditionValueData
{
	public override bool Check(DefBuffSecondConditionParameter checkParameter) { return true; }
	public override void Parse(string value) { }
}
