using UnityEngine;

/// <summary>
/// Members count up from zero; append new pin states only.
/// </summary>
public enum MapPinType
{
	Cleared,
	Enabled,
	Disabled,
	NewStageUnlocked,
	Closed,
	FirstClear,
	NewRecord,
}
