/*
 * Parses wave rows (clear score, score, attack and HP multipliers, stone, item and per-grade
 * values), and finds the end of the run of wave ids that starts at 1.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Globalization;

public class DefWaveData : BaseData
{
	public int clearScore;
	public float scoreBuff;
	public float atkBuff;
	public float hpBuff;
	public int stone;
	public int item;

	public float perfect;
	public float exellent;
	public float great;
	public float good;

	/// <summary>
	/// Only its length, 11, is used, to bound the parse loop.
	/// </summary>
	private static readonly string Header = "waveid	clearscore	scorebuff	atkbuff	hpbuff	gold	item	perfect	exellent	great	good";
	private static readonly string[] Headers = Header.Split('\t');

	public override bool CSV_Parser(string[] headers, string[] inputData, int lineCount)
	{
		// Any column among the first 11 whose name has no case below makes the row fail with
		// false. Floats use the invariant culture, so "1.5" parses the same under every device
		// locale.
		for (int k = 0; k < Headers.Length; k++)
		{
			switch (headers[k])
			{
				case "waveid": id = int.Parse(inputData[k]); break;
				case "clearscore": clearScore = int.Parse(inputData[k]); break;
				case "scorebuff": scoreBuff = float.Parse(inputData[k], CultureInfo.InvariantCulture); break;
				case "atkbuff": atkBuff = float.Parse(inputData[k], CultureInfo.InvariantCulture); break;
				case "hpbuff": hpBuff = float.Parse(inputData[k], CultureInfo.InvariantCulture); break;
				case "stone": stone = int.Parse(inputData[k]); break;
				case "item": item = int.Parse(inputData[k]); break;
				case "perfect": perfect = float.Parse(inputData[k], CultureInfo.InvariantCulture); break;
				case "exellent": exellent = float.Parse(inputData[k], CultureInfo.InvariantCulture); break;
				case "great": great = float.Parse(inputData[k], CultureInfo.InvariantCulture); break;
				case "good": good = float.Parse(inputData[k], CultureInfo.InvariantCulture); break;
				default: return false;
			}
		}

		return true;
	}
}

public static class DefWaveDataHandlerExtention
{
	/// <summary>
	/// 1부터 끊기지 않고 이어지는 웨이브ID 중 가장 마지막 웨이브ID를 가져온다.
	/// </summary>
	public static int FindLastWaveID_Cheat( this GenericDataHandler<DefWaveData> instance )
	{
		int waveID = 0;
		List<DefWaveData> list = instance.GetDataList();
		
		for(int i = 0; i < list.Count; i++)
		{
			DefWaveData data = list[i];
			
			if(data == null)
				continue;
			
			// The list must be in ascending id order, and the walk stops at the first gap. Ids 1,
			// 2, 3, 5 give 3, a list starting at 2 gives 0, and null entries are skipped without
			// ending the run.
			if(waveID + 1 == data.id)
			{
				waveID = data.id;
			}
			else
			{
				break;
			}
		}
		
		return waveID;
	}
}
