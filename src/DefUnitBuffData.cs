/*
 * Unit rune buff rows: the shared buff columns are parsed by BuffData, then the unit-specific ones
 * here.
 */
using System;

public class DefUnitBuffData : BuffData
{
	//
	// 유닛 룬을 위한 버프 정보 
	// 파일 이름 Def_UnitBuff
	//
	
	public string					name;					// 설명
	public string					lobbyicon;				// 대표 아이콘
	public int						level;					// 레벨
	public DefUnitBuffMethodType	method;					// 버프 적용 방법

	static readonly string Header = "id	namelink	nameid	method	level	sound	lobbyicon	explanationlink";
	static readonly string[] Headers = Header.Split('\t');

	/// <summary>
	/// Returns the localized name, so IsMyData and GenericDataHandler.GetDataByName match on that
	/// text.
	/// </summary>
	public override string GetName() { return name; }

	public override bool CSV_Parser(string[] headers, string[] inputData, int lineCount)
	{
		// Must run first so the shared fields are filled; both passes read the same header array,
		// each taking only the names it knows.
		base.CSV_Parser(headers, inputData, lineCount);

		for (int i = 0; i < headers.Length; i++)
		{
			switch (headers[i])
			{
				case "id":				id = int.Parse(inputData[i]);																	break;
				case "method":			method = (DefUnitBuffMethodType) Enum.Parse(typeof(DefUnitBuffMethodType), inputData[i]);		break;
				case "level":			level = int.Parse(inputData[i]);																break;
				case "namelink":																											break;
				case "nameid":			name = Singleton<GameDataManager>.Instance.textDataHandler.GetText(int.Parse(inputData[i]));	break;
				// A literal NONE means no sound and is stored as an empty string.
				case "sound":			sound = inputData[i]; if (sound.Equals("NONE")) sound = string.Empty;							break;
				case "explanationlink":																									break;
				case "lobbyicon":		lobbyicon = inputData[i];																		break;
			}
		}
		
		return true;
	}
}
