/*
 * Holds one unit row, filling identity fields, combat stats in a BaseStatusData, effect infos and
 * resource absorption values from CSV columns. GetRaceName turns the race into localized text
 * through the global text handler. Clone builds a new UnitData whose status and effect objects are
 * new instances rather than shared ones. Name matching for IsMyData is case-sensitive.
 */
using System;
using UnityEngine;
using System.Globalization;

public class UnitData : BaseData
{
	static readonly string Header = "ID\tName\tRace\tCamp\tGrade\tHP\tATK\tCriticalRate\tMinCriticalDamage\tMaxCriticalDamage\tCriticalDamageRate\tMinNormalDamage\tMaxNormalDamage\tNormalDamageRate\tBlock\tDef\tChangeATK\tAliveTime\tRefreshAttackTime\tHitFX\tDeadFX\tDeadStateType\tAbsorption_Bomb\tAbsorption_Lightning\texplanation";
	static readonly string[] Headers = Header.Split('\t');

	public string name;
	public EUnitRace race;
	public int camp;
	public EUnitGrade grade;
	public string strPrefab;
	public BaseStatusData baseStatus = new BaseStatusData();
	public float bounciness;
	public FxInfo hitFx;
	public FxInfo DeadFx;
	public EDeadStateType deadStateType;
	public bool changeAttack;
	public int absorptionBomb;		// Absorption power of detonation.(Resource economy system)
	public int absorptionLightning;	// Absorption power of lightning.(Resource economy system)
	
	public UnitData()
	{
	}

	public override bool CSV_Parser(string[] headers, string[] inputData, int lineCount)
	{
		// Headers must match these lower-case names exactly; "explanation" and unknown headers are
		// skipped.
		for (int i = 0; i < headers.Length; i++)
		{
			switch (headers[i])
			{
			case "id":
				this.id = int.Parse(inputData[i]);
				break;
			case "name":
				this.name = inputData[i];
				break;
			case "race":
				// Enum.Parse is case-sensitive here and throws on a name the enum lacks, as it
				// does for grade and deadStateType.
				this.race = (EUnitRace)Enum.Parse(typeof(EUnitRace), inputData[i]);
				break;
			case "camp":
				this.camp = int.Parse(inputData[i]);
				break;
			case "grade":
				this.grade = (EUnitGrade)Enum.Parse(typeof(EUnitGrade), inputData[i]);
				break;
			case "hp":
				this.baseStatus.maxHp = int.Parse(inputData[i]);
				break;
			case "atk":
				this.baseStatus.power = int.Parse(inputData[i]);
				break;
			case "criticalrate":
				this.baseStatus.criticalRate = int.Parse(inputData[i]);
				break;
			case "mincriticaldamage":
				this.baseStatus.minCriticalDamage = int.Parse(inputData[i]);
				break;
			case "maxcriticaldamage":
				this.baseStatus.maxCriticalDamage = int.Parse(inputData[i]);
				break;
			case "criticaldamagerate":
				this.baseStatus.criticalDamageRate = int.Parse(inputData[i]);
				break;
			case "minnormaldamage":
				this.baseStatus.minNormalDamage = int.Parse(inputData[i]);
				break;
			case "maxnormaldamage":
				this.baseStatus.maxNormalDamage = int.Parse(inputData[i]);
				break;
			case "normaldamagerate":
				this.baseStatus.normalDamageRate = int.Parse(inputData[i]);
				break;
			case "block":
				this.baseStatus.block = int.Parse(inputData[i]);
				break;
			case "def":
				this.baseStatus.defence = int.Parse(inputData[i]);
				break;
			case "changeatk":
				// bool.Parse accepts "true" or "false" in any case and throws on anything else,
				// such as "1".
				this.changeAttack = bool.Parse(inputData[i]);
				break;
			case "alivetime":
				// float.Parse uses the invariant culture, so the decimal separator in the sheet must
				// be a point.
				this.baseStatus.aliveTime = float.Parse(inputData[i], CultureInfo.InvariantCulture);
				break;
			case "refreshattacktime":
				this.baseStatus.refreshAttackTime = float.Parse(inputData[i], CultureInfo.InvariantCulture);
				break;
			case "hitfx":
				this.hitFx = new FxInfo(inputData[i]);
				break;
			case "deadfx":
				this.DeadFx = new FxInfo(inputData[i]);
				break;
			case "deadstatetype":
				this.deadStateType = (EDeadStateType)Enum.Parse(typeof(EDeadStateType), inputData[i]);
				break;
			case "absorption_bomb":
				this.absorptionBomb = int.Parse(inputData[i]);
				break;
			case "absorption_lightning":
				this.absorptionLightning = int.Parse(inputData[i]);
				break;
			case "explanation":
				break;
			default:
				break;
			}
		}
	
		return true;
	}

	public string GetRaceName()
	{
		// Each listed race maps to a fixed text id; any other race value gives an empty string.
		switch (this.race)
		{
		case EUnitRace.Militia:
			return GameDataManager.Instance.textDataHandler.GetText(10011); //민간인
		case EUnitRace.Empire:
			return GameDataManager.Instance.textDataHandler.GetText(10012); //제국
		case EUnitRace.Goblin:
			return GameDataManager.Instance.textDataHandler.GetText(10013); //고블린
		case EUnitRace.Elf:
			return GameDataManager.Instance.textDataHandler.GetText(10014); //엘프
		case EUnitRace.Lycanthrope:
			return GameDataManager.Instance.textDataHandler.GetText(10015); //늑대인간
		}

		return string.Empty;
	}

	public override bool IsMyData(string name)
	{
		// Unlike ThemeData.IsMyData, the comparison is case-sensitive.
		return this.name.Equals(name);
	}

	public UnitData Clone()
	{
		// Fields not assigned below, such as id, name and the absorption values, keep their
		// defaults in the clone.
		UnitData unitData = new UnitData();
		unitData.race = this.race;
		unitData.camp = this.camp;
		unitData.grade = this.grade;
		unitData.strPrefab = this.strPrefab;
		// The status and both effect infos are rebuilt, so changes to the clone do not reach this
		// instance through them.
		unitData.baseStatus = new BaseStatusData(this.baseStatus);
		unitData.bounciness = this.bounciness;
		unitData.hitFx = new FxInfo(this.hitFx.name);
		unitData.DeadFx = new FxInfo(this.DeadFx.name);
		unitData.deadStateType = this.deadStateType;
		unitData.changeAttack = this.changeAttack;
		return unitData;
	}
}
