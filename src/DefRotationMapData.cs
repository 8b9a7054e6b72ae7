/*
 * Reads a rotating defence stage row holding an id and a stage id.
 */
using System;

public class DefRotationMapData : BaseData 
{
	//
	// 한주 간격으로 변경되는 방어 스테이지 
	// 파일 이름 DefRotationMapData
	//
	public int				stageId;			// 방어 스테이지 아이디
	
	static readonly string Header = "id	stageid";
	static readonly string[] Headers = Header.Split('\t');
	
	public override bool CSV_Parser(string[] headers, string[] inputData, int lineCount)
	{
		// Only the first two incoming headers are read, by position; any other name there fails
		// the row, so GenericDataHandler drops it.
		for (int i = 0; i < Headers.Length; i++)
		{
			switch (headers[i])
			{
				case "id":					id = int.Parse(inputData[i]);				break;
				case "stageid":				stageId = int.Parse(inputData[i]);			break;
				default:
					return false;
			}
		}
		
		return true;
	}
}
