/*
 * Prologue is 1 in the play enum but 0 in the seen enum, so casting between the two shifts the
 * values.
 */
#region Definitions

public enum ScenarioPlayType
{
	None,
	Prologue,
	Epilogue,
}

public enum ScenarioSeenType
{
	Prologue,
	Epilogue,
}

#endregion
