/*
 * Holds one row of the theme table, filled column by column from CSV by CSV_Parser. Stages sit in
 * a fixed array of six slots where 0 marks an empty slot. A stage's order within the theme counts
 * only the non-zero slots up to it, and the last stage is the last non-zero slot. Reward ids are
 * appended to a list with zero ids skipped, and each stage slot has a matching flag set from its
 * seal direction column.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 테마 데이터.
/// </summary>
public class ThemeData : BaseData
{
	public const int STAGE_COUNT = 6;
	public const int REWARD_COUNT = 4;
	
	//이름
	public string name;
	
	// 나열순서
	public int themeOrder;
	
	// 책 색깔 = tr_문서.
	public int bookColor;
	
	// 키미 호감도? 진행도? 어레이
	public List<int> bookRewardDataIdList = new List<int>();
	
	//열리기 위한 조건 = -1이면 채울수 없음
	public int openCondition;
	
	//스프라이트 배경 = uiID, uiType
	public int background;
	
	//스테이지들= 숫자는 6, 나머지 
	public int[] stageArray;
	
	// stage별 left확인용
	public bool[] sealLeftArray;
	
	/// <summary>
	/// 테마에 해당 스테이지 아이디가 있는지 확인
	/// </summary>
	/// <param name="stageId"></param>
	public bool HasStageID( int stageId ) {
		foreach(int id in stageArray) {
			if(id == stageId)
				return true;
		}
		return false;
	}
	
	
	/// <summary>
	/// 스테이지 아이디로 테마 데이터에서 스테이지 순서 얻기
	/// </summary>
	/// <returns>The order by stage I.</returns>
	/// <param name="stageId">Stage identifier.</param>
	public int GetOrderByStageID( int stageId ) {		
		// Example: stageArray {101, 0, 103, 0, 0, 0} and stageId 103 gives 2, because the empty
		// slot is not counted; an id not in the array gives 0.
		int orderIndex = 0;
		for(int i = 0; i < stageArray.Length; ++i)
		{
			int currStageId = stageArray[i];
			if(currStageId != 0)
				orderIndex++;
			
			if(currStageId == stageId)
					return orderIndex;
		}
		return 0;
	}
	
	public override bool IsMyData(string name)
	{
		// The name match ignores case.
		return (string.Compare(this.name, name, true) == 0) ? true : false;
	}
	
	/// <summary>
	/// 마지막 스테이지 확인
	/// </summary>
	/// <returns><c>true</c>, if last stage was ised, <c>false</c> otherwise.</returns>
	/// <param name="stageId">Stage identifier.</param>
	public bool IsLastStage( int stageId ) {
		// Scans from the end, skips empty slots and compares only with the last filled one; an
		// array with no filled slot gives false.
		for( int i = stageArray.Length - 1; i >= 0; --i) {
			if(stageArray[i] == 0)
				continue;
			
			return ( stageId == stageArray[i]);
		}
		return false;
	}
	
	public override bool CSV_Parser(string[] headers, string[] inputData, int lineCount)
	{
		// Both arrays are rebuilt on each parse, so a stage or seal column missing from the sheet
		// leaves its slot 0 or false.
		stageArray = new int[STAGE_COUNT];
		sealLeftArray = new bool[STAGE_COUNT];
		
		for (int i = 0; i < headers.Length; i++)
		{
			// Header names must match these lower-case strings exactly; any other header is
			// ignored.
			switch (headers[i])
			{
			case "id":
				this.id = int.Parse(inputData[i]);
				break;
			case "name":
				this.name = inputData[i];
				break;
			case "themeorder":
				this.themeOrder = int.Parse(inputData[i]);
				break;
			case "bookcolor":
				this.bookColor = int.Parse(inputData[i]);
				break;
			case "opencondition":
				this.openCondition = int.Parse(inputData[i]);
				break;
			case "background":
				this.background = int.Parse(inputData[i]);
				break;
			case "stage1":
			case "stage2":
			case "stage3":
			case "stage4":
			case "stage5":
			case "stage6":
				// The slot comes from the header's digit, e.g. "stage3" gives index 2.
				SetStageData(GetStageIndex(headers[i]), inputData[i]);
				break;
			case "sealdirection1":
			case "sealdirection2":
			case "sealdirection3":
			case "sealdirection4":
			case "sealdirection5":
			case "sealdirection6":
				SetSealDirection(GetSealDirectionIndex(headers[i]), inputData[i]);
				break;
			case "sce_reward1":
				// Reward ids are appended in the order the columns appear in the header row.
				SetBookRewardDataId(inputData[i],0);
				break;
			case "sce_reward2":
				SetBookRewardDataId(inputData[i],1);
				break;
			case "sce_reward3":
				SetBookRewardDataId(inputData[i],2);
				break;
			case "sce_reward4":
				SetBookRewardDataId(inputData[i],3);
				break;
			}
		}

		return true;
	}

	private void SetBookRewardDataId(string inputData, int index) {
		// int.Parse throws on a blank or non-numeric cell; an id of 0 is not added, so the list
		// can hold fewer than REWARD_COUNT entries.
		int id = int.Parse (inputData);
		if (id == 0)
			return;
		bookRewardDataIdList.Add (id);
	}
	private int GetStageIndex( string header)
	{
		string stageIndex = header.Replace("stage", string.Empty);
		return int.Parse(stageIndex) - 1;
	}

	private int GetSealDirectionIndex( string header)
	{
		string direction = header.Replace("sealdirection", string.Empty);
		return int.Parse(direction) - 1;
	}

	private void SetStageData(int stageIndex, string inputData)
	{
		if(stageIndex >= 0 || stageIndex < STAGE_COUNT)
			stageArray[stageIndex] = int.Parse( inputData );
	}

	private void SetSealDirection(int stageIndex, string inputData)
	{
		if(stageIndex >= 0 || stageIndex < STAGE_COUNT)
			sealLeftArray[stageIndex] = (string.Compare(inputData, "Left", true) == 0) ? true : false;
	}
}
