/*
 * Plain unit data: a wave-score range that Clear resets to zero, and per-unit defense info pairing
 * level data and an archer order with buff flags.
 */
using UnityEngine;

// ---------------------------------------------------------------------------
// Structs
// ---------------------------------------------------------------------------
public struct WaveScoreRange
{
	public int startWaveScore;
	public int endWaveScore;
	
	// ---------------------------------------------------------------------------
	///
	/// <summary>
	/// Clear
	/// </summary>
	///
	// ---------------------------------------------------------------------------
	public void Clear()
	{
		startWaveScore = endWaveScore = 0;
	}
}

public class DefUnitInfo
{
	public DefUnitLevelData defUnitLevelData;
	public int archerOrder;

	/// <summary>
	/// Both arrays start with four slots, all false.
	/// </summary>
	public bool[] enableBuff = new bool[4];
	public bool[] useBuff = new bool[4];
}
