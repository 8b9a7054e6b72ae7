/*
 * Compares a stage's new clear record with its stored one.
 */
using UnityEngine;

public class MultipleClearStageData
{
	public bool IsNewRecord()
	{
		// Strictly greater, so a tie is not new.
		return clearRecordNew > clearRecord;
	}

	public int stageId;
	public int clearRecord;
	public int clearRecordNew;
}
