/*
 * One combat unit definition per CSV row, with helpers that classify the unit type and give a
 * localized grade label. The nameid and explanationid cells are replaced at parse time by text
 * from the game's text table, so that table must already be loaded.
 */
using System;

public class DefUnitData : BaseData
{
	//
	// 유닛 종류
	// CSV 파일 이름 Def_UnitInfo
	//

	public DefUnitType					unitType;				// 유닛 타입(영웅/용병/관문)
	public string						icon;					// 아이콘(버튼)
	public string						name;					// 전투원이름
	public DefUnitGradeType				unitGrade;				// 전투원 등급 (1회용인지 재사용인지)
	public int							cost;					// 생성비용 
	public int							unitId;					// UnitData에서 갖고 있는 표 번호

	public string						gradeIcon;				// 전투원 등급 아이콘
	public int[]						gainStageOderIDArray;	// 획득할 수 있는 스테이지
	public string						explanation;			// 설명
	public string[]						voiceEquipFileNameArray;// 선택 단계에서 사용될 보이스 사운드 파일 이름 리스트
	public string[]						voiceAppearFileNameArray;// 출격 이후 나오는 보이스 사운드 파일 이름 리스트
	public bool							activation;				// 게임 지원 설정 - true 활성화
	public string						infoImage;				// 그림파일 이름

	static readonly string Header = "id	unittype	icon	namelink	nameid	grade	cost	unitid	explanationlink	explanationid	voiceequip	voiceparticipate	activation	infoimage";
	static readonly string[] Headers = Header.Split('\t');

	public override bool CSV_Parser(string[] headers, string[] inputData, int lineCount)
	{
		// The loop runs for the 14 names in Headers but indexes the incoming headers by position,
		// so a row needs at least 14 headers and columns past the fourteenth are never read;
		// unknown names in range are skipped.
		for (int i = 0; i < Headers.Length; i++)
		{
			switch (headers[i])
			{
				case "id":					id = int.Parse(inputData[i]);												break;
				case "unittype":			unitType = EnumHelpers<DefUnitType>.Convert(inputData[i]);					break;
				case "icon":				icon = inputData[i];														break;
				case "namelink":			break;
				case "nameid":				name = Singleton<GameDataManager>.Instance.textDataHandler.GetText(int.Parse(inputData[i]));	break;
				case "grade":				unitGrade = EnumHelpers<DefUnitGradeType>.Convert(inputData[i]);			break;
				case "cost":				cost = int.Parse(inputData[i]);												break;
				case "unitid":				unitId = int.Parse(inputData[i]);											break;
				case "explanationlink":		break;
				case "explanationid":		explanation = Singleton<GameDataManager>.Instance.textDataHandler.GetText(int.Parse(inputData[i]));	break;
				// Cells are split on ';', so "a;b" gives two file names, and an empty cell gives a
				// single empty string.
				case "voiceequip":			voiceEquipFileNameArray = inputData[i].Split(';');							break;
				case "voiceparticipate":	voiceAppearFileNameArray = inputData[i].Split(';');							break;
				// The comparison is case-sensitive: only TRUE enables the unit, while "true" or
				// "1" leave it false.
				case "activation":			activation = string.Equals(inputData[i], "TRUE");							break;
				case "infoimage":			infoImage = inputData[i];													break;
			}
		}
		
		return true;
	}

	public bool IsHeroUnit()
	{
		return ( unitType == DefUnitType.Hero );
	}
	
	public bool IsArcher()
	{
		return ( unitType == DefUnitType.Archer );
	}
	
	public bool IsGateUnit()
	{
		return ( unitType == DefUnitType.Gate );
	}

	/// <summary>
	/// Normal, Rare and Legend map to fixed text ids; any other grade gives an empty string.
	/// </summary>
	public string GradeName()
	{
		switch (unitGrade)
		{
			case DefUnitGradeType.Normal: return Singleton<GameDataManager>.Instance.textDataHandler.GetText(7031);
			case DefUnitGradeType.Rare: return Singleton<GameDataManager>.Instance.textDataHandler.GetText(7032);
			case DefUnitGradeType.Legend: return Singleton<GameDataManager>.Instance.textDataHandler.GetText(7033);
			default: return string.Empty;
		}
	}
}
