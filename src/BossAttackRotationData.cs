/*
 * Turns one CSV row into a boss rotation entry. The row is first keyed by lowercased header, then
 * each field is read from that map by name through the TryParse extensions, so column order in the
 * file does not matter and header case is ignored. The parser reports success for every row.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class BossAttackRotationData : BaseData
{
	public int	stageId;
	public int	nameId;
	public int	conditionStageId;
	public int	conditionTextId;
	public eBossModeType	bossType;
	public int	impossibleTime;
	public int	impossibleTimeEase;
	public int	recordTime1;
	public int	recordTime2;
	public int	rewardType1;
	public int	rewardId1;
	public int	rewardType2;
	public int	rewardId2;
	public int	rewardType3;
	public int	rewardId3;
	public int	rewardAmount1;
	public int	rewardAmount2;
	public int	rewardAmount3;
	public string	bossPageImage;

	public BossAttackRotationData() { }

	public override bool CSV_Parser(string[] headers, string[] inputData, int lineCount)
	{
		// When two headers lowercase to the same key, the later column wins. inputData must hold
		// at least as many cells as headers, or the indexing throws.
		Dictionary<string, string> row = new Dictionary<string, string>();
		for (int i = 0; i < headers.Length; ++i)
			row[headers[i].ToLower()] = inputData[i];

		row.TryParse("id", ref id);
		row.TryParse("stageid", ref stageId);
		row.TryParse("nameid", ref nameId);
		row.TryParse("conditionstageid", ref conditionStageId);
		row.TryParse("conditiontextid", ref conditionTextId);
		// The enum field passes explicit type arguments to the generic TryParse overload.
		row.TryParse<string, eBossModeType>("bosstype", ref bossType);
		row.TryParse("impossibletime", ref impossibleTime);
		row.TryParse("impossibletimeease", ref impossibleTimeEase);
		row.TryParse("recordtime1", ref recordTime1);
		row.TryParse("recordtime2", ref recordTime2);
		row.TryParse("rewardtype1", ref rewardType1);
		row.TryParse("rewardid1", ref rewardId1);
		row.TryParse("rewardtype2", ref rewardType2);
		row.TryParse("rewardid2", ref rewardId2);
		row.TryParse("rewardtype3", ref rewardType3);
		row.TryParse("rewardid3", ref rewardId3);
		row.TryParse("rewardamount1", ref rewardAmount1);
		row.TryParse("rewardamount2", ref rewardAmount2);
		row.TryParse("rewardamount3", ref rewardAmount3);
		row.TryParse("bosspageimage", ref bossPageImage);

		return true;
	}
}
